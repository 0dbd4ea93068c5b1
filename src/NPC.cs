/*
 * Walks a pedestrian horizontally, switching to idle while its dialogue plays and pausing after
 * spawns or flips. Spawn sets a random speed and direction and builds the walk animation from two
 * or three frames. Flip reverses it at a slower speed after a pause. The sign of the walk speed
 * sets direction and facing, and NPCDespawner uses it to pick the side that removes the NPC.
 */
using System.Collections.Generic;
using UnityEngine;

public class NPC : MonoBehaviour
{
    public AnimatedSprite m_Animation;
    public AudioSource m_WalkSound;
    public Sprite[] m_Frames;

    public float m_WalkSpeed = 50;
    float m_WaitTimer = 0;

    /// <summary>
    /// Last facing applied, so scale is only rewritten when the speed's sign changes.
    /// </summary>
    float m_Direction = 1;

    float m_WalkSoundTimer = 0;

    Dialogue m_Dialogue;

    bool m_Talking = false;

    void Start() {
        m_Animation.GetComponent<SpriteRenderer>().color = Color.white;

        m_Dialogue = GetComponent<Dialogue>();
        m_Animation.Play("walk");
    }

    void Update()
    {
        // While waiting the NPC neither moves nor reacts to dialogue.
        if (m_WaitTimer > 0) {
            m_WaitTimer -= Time.deltaTime;
            return;
        }

        // Compared with the previous state so the animation switches only on a change, not every
        // frame.
        bool talking = m_Dialogue != null && m_Dialogue.isPlaying;
        if (m_Talking != talking) {
            m_Talking = talking;
            if (m_Talking) {
                m_Animation.Play("idle");
            }
            else {
                m_Animation.Play("walk");
            }
        }

        if (talking) {
            return;
        }

        transform.Translate(m_WalkSpeed * Time.deltaTime, 0, 0);
        if (m_Direction > 0 != m_WalkSpeed > 0) {
            m_Direction = m_WalkSpeed > 0 ? 1 : -1;
            transform.localScale = new Vector3(m_Direction, transform.localScale.y, transform.localScale.z);
        }

        // Animation rate scales with speed: 70 units per second gives 8 fps, 35 gives 4.
        m_Animation.currentAnimation.m_FPS = 8 * (Mathf.Abs(m_WalkSpeed) / 70f);

        //Play WalkSound
        m_WalkSoundTimer -= Time.deltaTime;
        if(m_WalkSoundTimer <= 0)
        {
            // Step interval is inverse to speed: at 70 units per second a step sounds every 0.3
            // seconds, at 35 every 0.6.
            m_WalkSoundTimer = (70 / Mathf.Abs(m_WalkSpeed))*0.3f;
            m_WalkSound.Play();
        }
    }

    public void Flip() {
        // Always reverses the current sign with a new speed of 30 to 50, then pauses for 2 to 4
        // seconds.
        m_WalkSpeed = (m_WalkSpeed > 0 ? -1 : 1) * Random.Range(30f, 50f);
        m_WaitTimer = Random.Range(2f, 4f);
    }

    public void Spawn(float direction, bool wait) {
        m_WalkSpeed = direction * Random.Range(25f, 100f);
        m_WaitTimer = 0;
        if (wait) {
            m_WaitTimer = Random.Range(2f, 4f);
        }

        List<AnimatedSprite.AnimatedSpriteAnimation> anims = new List<AnimatedSprite.AnimatedSpriteAnimation>(m_Animation.m_Animations);
        AnimatedSprite.AnimatedSpriteAnimation walkAnim = anims.Find(x => x.m_Name == "walk");
        // Two frames simply alternate; otherwise frames 0,1,0,2 form a four-step cycle, which
        // needs at least three frames.
        if (m_Frames.Length == 2) {
            walkAnim.m_Frames = new Sprite[] { m_Frames[0], m_Frames[1] };
        }
        else {
            walkAnim.m_Frames = new Sprite[] { m_Frames[0], m_Frames[1], m_Frames[0], m_Frames[2] };
        }
        // Stores the edited walk animation back into slot 1, which assumes walk sits at that
        // index.
        m_Animation.m_Animations[1] = walkAnim;
    }
}
