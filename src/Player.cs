/*
 * Drives the player each frame: reads movement input and moves only when the target box is free of
 * solid colliders. It then picks an animation, paces footstep sounds, faces the direction of
 * travel, updates sort depth and camera, and handles the interact, phone and task-list keys.
 * Outfits are child AnimatedSprite objects; setDress leaves exactly one of them active and points
 * m_Animation at it, while getDress, isPartyDress and the drunk checks read which one is active.
 * It also records the ids of story knots that have been triggered.
 */
using System.Collections.Generic;
using UnityEngine;

public class Player : MonoBehaviour
{
    public UpdateDepth m_Depth;
    /// <summary>
    /// Facing: +1 for right, -1 for left. It is used as the x scale and to place the interact probe
    /// in front of the player.
    /// </summary>
    float m_Direction = 1;
    BoxCollider2D m_Trigger;
    public AnimatedSprite m_AnimationNormal;
    public AnimatedSprite m_AnimationPJ;
    public AnimatedSprite m_AnimationTowel;
    public AnimatedSprite m_AnimationPizza;
    public AnimatedSprite m_AnimationParty;
    public AnimatedSprite m_AnimationDrunk;
    public AnimatedSprite m_AnimationDrunkFrown;
    public AudioSource m_WalkSound;
    /// <summary>
    /// Base number of seconds between footstep sounds.
    /// </summary>
    float m_WalkSoundPeriod = 0.4f;
    float m_WalkSoundTimer;

    bool m_ControlsEnabled = true;
    float m_IdleTimer;
    /// <summary>
    /// Last frame's vertical input, used to keep the back-facing animation after moving up.
    /// </summary>
    float m_PreviousDy;
    /// <summary>
    /// Each knot id is held at most once, ordered from oldest to most recent trigger.
    /// </summary>
    List<string> m_KnotsTriggered;



    public string taskText { get; set; }

    void Awake() {
        m_Trigger = GetComponent<BoxCollider2D>();
        m_KnotsTriggered = new List<string>();
        // Only points m_Animation at the normal outfit; setDress is what switches the child
        // objects on and off.
        m_Animation = m_AnimationNormal;
        
    }
    public bool knotTriggered(string knotID) {
        return m_KnotsTriggered.Contains(knotID);
    }
    public bool isPartyDress {
        get {
            return m_AnimationParty.gameObject.activeSelf || m_AnimationDrunk.gameObject.activeSelf || m_AnimationDrunkFrown.gameObject.activeSelf;
        }
    }
    public string getDress() {
        List<AnimatedSprite> animations = new List<AnimatedSprite> { m_AnimationNormal, m_AnimationTowel, m_AnimationPJ, m_AnimationPizza, m_AnimationParty, m_AnimationDrunk, m_AnimationDrunkFrown };
        string[] names = new string[] { "normal", "towel", "pj", "pizza", "party", "drunk", "drunkFrown" };
        // The two lists match by index and the first active outfit wins. If none is active,
        // FindIndex gives -1 and indexing names throws.
        int index = animations.FindIndex(x => x.gameObject.activeSelf);
        return names[index];

    }
    /// <summary>
    /// Every outfit is switched off first. An unknown name leaves m_Animation unchanged, so the
    /// previous outfit is switched back on. m_Depth is rebound so depth sorting follows the visible
    /// sprite.
    /// </summary>
    public void setDress(string dressName) {
        m_AnimationNormal.gameObject.SetActive(false);
        m_AnimationTowel.gameObject.SetActive(false);
        m_AnimationPJ.gameObject.SetActive(false);
        m_AnimationPizza.gameObject.SetActive(false);
        m_AnimationParty.gameObject.SetActive(false);
        m_AnimationDrunk.gameObject.SetActive(false);
        m_AnimationDrunkFrown.gameObject.SetActive(false);
        switch (dressName) {
            case "normal":
                m_Animation = m_AnimationNormal;
                break;
            case "pj":
                m_Animation = m_AnimationPJ;
                break;
            case "towel":
                m_Animation = m_AnimationTowel;
                break;
            case "pizza":
                m_Animation = m_AnimationPizza;
                break;
            case "party":
                m_Animation = m_AnimationParty;
                break;
            case "drunk":
                m_Animation = m_AnimationDrunk;
                break;
            case "drunkFrown":
                m_Animation = m_AnimationDrunkFrown;
                break;
        }
        m_Animation.gameObject.SetActive(true);
        m_Animation.Play("idle");
        m_Depth = m_Animation.GetComponent<UpdateDepth>();
    }
    float walkSoundPeriod {
        get {
            // Drunk outfits triple the gap between steps: 0.4 s becomes 1.2 s.
            if(m_AnimationDrunk.gameObject.activeSelf || m_AnimationDrunkFrown.gameObject.activeSelf) {
                return m_WalkSoundPeriod * 3;
            }
            return m_WalkSoundPeriod;
        }
    }
    public void addKnotTriggered(string knotID) {
        // Removing before adding keeps one copy and moves it to the end.
        m_KnotsTriggered.Remove(knotID);
        m_KnotsTriggered.Add(knotID);

    }
    // Update is called once per frame
    void Update()
    {
        float dx = Input.GetAxis("Horizontal");
        float dy = Input.GetAxis("Vertical");

        // Speed in world units per second: 90 normally and 30 when drunk, tripled while Left Shift
        // is held (270 or 90).
        float velocity = 90;

        if (m_AnimationDrunk.gameObject.activeSelf || m_AnimationDrunkFrown.gameObject.activeSelf) {
            velocity = 30;
        }

        if(Input.GetKey(KeyCode.LeftShift)) {
            velocity *= 3;
        }
        // Input is zeroed rather than returning early, so the rest of Update still runs and the
        // animation falls back to idle or back.
        if (Game.Instance.m_Message.isVisible || Game.Instance.m_Effects.isFading || !m_ControlsEnabled || Game.Instance.m_TaskUI.visible || Game.Instance.m_Cutscene.currentDialogue != null) {
            dx = 0;
            dy = 0;
        }

        // Normalising makes any nonzero input move at full speed and keeps diagonals as fast as
        // straight moves, e.g. (1, 1) becomes about (0.707, 0.707).
        Vector3 move = new Vector2(dx, dy).normalized;
        // The whole step is tested at once. If the box is blocked the player does not move at all,
        // even along a free axis.
        bool walkable = testWalkable(move.x * velocity * Time.deltaTime, move.y * velocity * Time.deltaTime);
        if (walkable) {
            transform.position += new Vector3(move.x * velocity * Time.deltaTime, move.y * velocity * Time.deltaTime, 0);
        }

        string animationName = "idle";

        if((dx != 0 || dy != 0) && walkable) {
            animationName = "run";
            m_IdleTimer = 0;
        }  else if (m_PreviousDy > 0 || m_Animation.currentAnimation.m_Name == "back") {
            animationName = "back";
            m_IdleTimer = 0;
        } else {
            // After 3 s idle, the normal outfit picks wait or bounce once and keeps it. At 6 s the
            // timer resets, so idle plays for 3 s before a new pick. Other outfits stay on idle.
            m_IdleTimer += Time.deltaTime;
            if(m_IdleTimer > 3) {
                if(m_Animation.currentAnimation.m_Name == "wait" || m_Animation.currentAnimation.m_Name == "bounce") {
                    animationName = m_Animation.currentAnimation.m_Name;
                } else if(m_Animation == m_AnimationNormal) {
                    animationName = Random.value > 0.5f ? "wait" : "bounce";
                }
                               
            }
            if(m_IdleTimer > 6) {
                m_IdleTimer = 0;
            }
        }


        if (animationName == "run") {
            // Counts down only while running. The timer is zeroed when not running, so the first
            // running frame plays a step at once.
            m_WalkSoundTimer -= Time.deltaTime;
            if (m_WalkSoundTimer <= 0) {
                m_WalkSoundTimer = walkSoundPeriod;
                AudioSource walk = m_WalkSound;
                // A room's own walk sound replaces the default one.
                if(RoomList.currentRoom != null && RoomList.currentRoom.m_WalkSound != null) {
                    walk = RoomList.currentRoom.m_WalkSound;
                }
                walk.Play();
                
            }
        } else {
            m_WalkSoundTimer = 0f;
        }

        m_PreviousDy = dy;


        // The animation is left unchanged when a run is playing during dialogue, and when back
        // would be replaced by idle.
        if(m_Animation.currentAnimation.m_Name != animationName) {
            if(Game.cutscene.currentDialogue == null || m_Animation.currentAnimation.m_Name != "run") {
                if (m_Animation.currentAnimation.m_Name != "back" || animationName != "idle") {
                    m_Animation.Play(animationName);
                }
            }
        }

        // Flips only when horizontal input points against the current facing; zero input keeps the
        // last facing.
        if(dx != 0 && m_Direction > 0 != (dx > 0)) {
            m_Direction = dx > 0 ? 1 : -1;
            transform.localScale = new Vector3(m_Direction, transform.localScale.y, transform.localScale.z);
        }

        m_Depth.updateDepth();

        if (Game.Instance.m_Cutscene.currentDialogue == null) {
            Game.Instance.m_CameraController.Follow(transform, 10000);
        }

        if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return)) {
            // Interaction is blocked while a message, the task list or a dialogue is showing.
            if(!Game.Instance.m_Message.isVisible && !Game.Instance.m_TaskUI.visible && Game.Instance.m_Cutscene.currentDialogue == null) {
                interact();
            }
        }
        if (Input.GetKeyDown(KeyCode.C) && !Game.Instance.m_Message.isVisible && !Game.Instance.m_TaskUI.visible && Game.Instance.m_Cutscene.currentDialogue == null) {
            Game.trigger("use_phone");
        }
        // Unlike the other keys, T also works while the task list is open, so the list can be
        // closed again.
        if(Input.GetKeyDown(KeyCode.T) && !Game.Instance.m_Message.isVisible && Game.Instance.m_Cutscene.currentDialogue == null) {
            if (!Game.Instance.m_TaskUI.visible) {
                Game.Instance.m_TaskUI.Show();
            } else {
                Game.Instance.m_TaskUI.Hide(); 
            }
        }
    }

    public void setControlsEnabled(bool enabled) {
        m_ControlsEnabled = enabled;
    }
    void interact() {
        // The player's own trigger is disabled during both overlap queries so that it is left out
        // of the results, and enabled again afterwards.
        m_Trigger.enabled = false;
        Debug.Log("TESTING interaction");
        float radius = 5;
        // First probes a circle as wide as the trigger, centred 5 units in front of the player. If
        // that finds nothing, it probes 5 units around the player.
        Interactible target = findNearestInteractible((Vector2)transform.position + new Vector2(m_Direction * radius, 0), m_Trigger.size.x);
        if (target == null) {
            target = findNearestInteractible(transform.position, radius);
        }
        Debug.Log("interactible " + target);
        m_Trigger.enabled = true;
        if (target != null) {
            target.OnInteract();
        }
    }
    /// <summary>
    /// Returns the Interactible closest to the probe centre, not to the player, or null if none is
    /// found. On a tie the first one found is kept.
    /// </summary>
    Interactible findNearestInteractible(Vector2 position, float radius) {
        Collider2D[] results = Physics2D.OverlapCircleAll(position, radius);
        Interactible result = null;
        List<Interactible> targets = new List<Interactible>();
        for (int n = 0; n < results.Length; n++) {
            result = results[n].GetComponent<Interactible>();
            if(result != null) {
                targets.Add(result);
            }
        }
        Interactible target = null;
        float minDistance = Mathf.Infinity;
    
        for(int n = 0; n < targets.Count; n++) {
            float distance = Vector2.Distance(position, targets[n].transform.position);
            if(distance < minDistance) {
                minDistance = distance;
                target = targets[n];
            }
        }
        return target;
    }
    public void say(string text) {
        Debug.Log("SAY " + text);
        Game.Instance.m_Message.show(text, null, false, null);

    }

    /// <summary>
    /// Public so that code which moves the player, such as RoomList.LoadPortal, can resort them at
    /// once.
    /// </summary>
    public void UpdateDepth() {
        m_Depth.updateDepth();
    }

    bool testWalkable(float dx, float dy) {
        // Trigger hits are turned off so only solid colliders block, and the global setting is
        // restored afterwards. Any hit of a box the size of the trigger, at the moved position,
        // blocks the step.
        bool hitTriggers = Physics2D.queriesHitTriggers;
        Physics2D.queriesHitTriggers = false;
        Collider2D collision = Physics2D.OverlapBox((Vector2)transform.position + new Vector2(dx, dy), m_Trigger.size, 0f);
        Physics2D.queriesHitTriggers = hitTriggers;
        return collision == null;
    }
    /// <summary>
    /// The outfit currently shown; set by Awake and setDress.
    /// </summary>
    AnimatedSprite m_Animation;
}
