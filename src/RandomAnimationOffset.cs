using UnityEngine;

public class RandomAnimationOffset : MonoBehaviour
{
    Animator m_Animator;
    // Start is called before the first frame update
    void Start()
    {
        m_Animator = GetComponent<Animator>();
        if (m_Animator != null) {
            float normalizedTime = Random.Range(0, 1f);
            m_Animator.Play(0, -1, normalizedTime);
        }
    }
}
