/*
 * Drives a car along its lane at a lane-dependent speed once an optional wait has run out; Respawn
 * resets speed, facing, depth, skin and engine pitch and sets that wait.
 */
using UnityEngine;

public class Car : MonoBehaviour
{
    public AudioSource m_AudioDrive;
    public SpriteRenderer m_Sprite;
    public bool m_TopLane = false;

    const float c_DriveSpeedMin = 150;
    const float c_DriveSpeedMax = 180;

    public float m_DriveSpeed = 80;
    
    float m_WaitTimer = 0;

	void Start () {
        Respawn(0);
    }

    void Update()
    {
        if (m_WaitTimer > 0) {
            m_WaitTimer -= Time.deltaTime;
            return;
        }

        transform.Translate(m_DriveSpeed * Time.deltaTime, 0, 0);
    }
    
    public void Respawn(float waitTime) {
        // Top lane drives at 150 and bottom lane at 180 units per second, both negative so the car
        // moves toward negative x; the serialized default of 80 is replaced on the first Respawn
        // from Start.
        m_DriveSpeed = -(m_TopLane ? c_DriveSpeedMin : c_DriveSpeedMax);
        transform.localScale = new Vector3(-1, transform.localScale.y, transform.localScale.z);

        GetComponent<UpdateDepth>().updateDepth();
        m_Sprite.sprite = Game.Instance.m_CarSkins.randomItem();

        m_AudioDrive.pitch = Random.Range(1.3f, 1.7f);

        m_WaitTimer = waitTime;
    }

}
