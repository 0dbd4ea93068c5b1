using UnityEngine;

/// <summary>
/// Follows the camera a little so the background seems farther away.
/// </summary>
public class ParallaxScroll : MonoBehaviour {

    private Vector3 m_Origin;
    private float m_ParallaxRatio = 0.2f;
    
    void Awake()
    {
        m_Origin = transform.position;
    }
	
	// Update is called once per frame
	void Update() {
        float delta = Game.Instance.m_MainCamera.transform.position.x - m_Origin.x;

        // At a ratio of 0.2, a camera 10 units right of the origin shifts this layer 2 units right;
        // y and z stay fixed.
        transform.position = new Vector3(
            m_Origin.x + delta*m_ParallaxRatio,
            m_Origin.y,
            m_Origin.z);
	}

}
