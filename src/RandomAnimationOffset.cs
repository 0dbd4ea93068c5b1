using UnityEngine;

public class RandomAnimationOffset : MonoBehaviour
{
    Animator m_Animator;
    // Start is called before the first frame update
    void Start()
    {
        m_Animator = GetComponent<Animator>();
        if (m_Animator != null) {
            // The random value is computed but never applied to the animator.
            float randomIndex = Random.Range(0, 1f);
        }
    }
}
