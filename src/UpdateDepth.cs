/*
 * Sets a sprite's sorting order from its y position so that lower objects draw in front; for
 * example, y = 12.4 gives order -12 and y = -3 gives 3.
 */
using UnityEngine;

public class UpdateDepth : MonoBehaviour
{
    public SpriteRenderer m_SpriteRenderer;
    private void Awake() {
        if(m_SpriteRenderer == null) {
            m_SpriteRenderer = GetComponent<SpriteRenderer>();
        }
    }
    // Start is called before the first frame update
    void Start()
    {
        updateDepth();
    }

    public void updateDepth()
    {
        if(m_SpriteRenderer != null) {
            int depth = -Mathf.RoundToInt(transform.position.y);
            m_SpriteRenderer.sortingOrder = depth;

        }
    }
}
