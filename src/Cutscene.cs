/*
 * Carries out stage directions from an Ink story. setStoryHandlers binds story function names to
 * methods that show, move, animate and reparent scene objects, steer the camera, change rooms,
 * dress the player, record music and play sounds. Handlers find their targets by scene name
 * through getEntity, which logs and returns null when nothing matches. wait only starts a
 * countdown that Update drains, and isWaiting reports whether it is still running. currentQuest
 * and currentDialogue hold the active Dialogue objects: startQuest stops both before switching,
 * and next advances the current dialogue as a quest.
 */
using UnityEngine;
using System;

using System.Collections.Generic;
using Ink.Runtime;

public class Cutscene : MonoBehaviour
{
    public List<Dialogue> m_Quests;

    public Dialogue currentQuest
    {
        get;
        set;
    }

    public Dialogue currentDialogue
    {
        get;
        set;
    }

    /// <summary>
    /// Set by music() from a named scene AudioSource; this class records the clip and pitch but
    /// never plays them.
    /// </summary>
    public AudioClip currentMusic
    {
        get;
        set;
    }

    public float currentMusicPitch
    {
        get;
        set;
    }

    private float m_WaitTimer;

    public AudioSource m_SoundPunch;
    public AudioSource m_SoundSlam;
    public AudioSource m_SoundDing;
    public AudioSource m_SoundShock;
    public AudioSource m_SoundOop;

    private void Update()
    {
        if (m_WaitTimer > 0)
        {
            // In debug mode, holding LeftAlt drains the timer three times faster, so a 1.5 second
            // wait ends after 0.5 seconds.
            bool debugFastForward = Game.debugMode && Input.GetKey(KeyCode.LeftAlt);
            m_WaitTimer -= Time.deltaTime * (debugFastForward ? 3 : 1);
        }
    }

    /// <summary>
    /// The first argument of each binding is the function name the Ink script calls, and the
    /// lambda's parameter types fix what the story must pass; nextNamed maps to next and goto maps
    /// to gotoRoom.
    /// </summary>
    public void setStoryHandlers(Story story)
    {
        story.BindExternalFunction("fadeIn", () => fadeIn());
        story.BindExternalFunction("fadeOut", () => fadeOut());
        story.BindExternalFunction("show", (string entity) => show(entity));
        story.BindExternalFunction("hide", (string entity) => hide(entity));
        story.BindExternalFunction("play", (string entity, string animation) => play(entity, animation));
        story.BindExternalFunction("moveCam", (string pointName) => moveCam(pointName));
        story.BindExternalFunction("panCam", (string pointName, float speed) => panCam(pointName, speed));
        story.BindExternalFunction("wait", (float time) => wait(time));
        story.BindExternalFunction("move", (string entity, string pointName) => move(entity, pointName));
        story.BindExternalFunction("parent", (string entity, string parentName) => parent(entity, parentName));
        story.BindExternalFunction("walk", (string entity, string target, string anims) => walk(entity, target, anims));
        story.BindExternalFunction("goto", (string roomName, string entryName) => gotoRoom(roomName, entryName));
        story.BindExternalFunction("dress", (string dressName) => dress(dressName));
        story.BindExternalFunction("music", (string musicName) => music(musicName));
        story.BindExternalFunction("sound", (string soundName) => sound(soundName));

        story.BindExternalFunction("nextNamed", (string name) => next(name));
        story.BindExternalFunction("startQuest", (string name) => startQuest(name));
    }

    //====================================================
    public bool isWaiting
    {
        get { return m_WaitTimer > 0; }
    }

    public void fadeIn()
    {
        Debug.Log("FADE IN!");
        // A speed of 0.5 alpha per second makes the fade last two seconds, and no completion
        // callback is passed.
        Game.Instance.m_Effects.FadeFromBlack(null, 0.5f);
    }

    public void fadeOut()
    {
        Debug.Log("FADE OUT!");
        Game.Instance.m_Effects.FadeToBlack(null, 0.5f);
    }

    public void show(string entity)
    {
        setEntityVisible(entity, true);
    }

    public void hide(string entity)
    {
        setEntityVisible(entity, false);
    }

    public void play(string entity, string animation)
    {
        // Searches the entity and its children for the sprite animator; a missing entity or
        // animator is only logged.
        var anims = getEntity(entity)?.GetComponentInChildren<AnimatedSprite>();
        if (anims == null)
        {
            Debug.LogError("Missing animatedSprite on " + entity);
        }
        else
        {
            anims.Play(animation);
        }
    }

    public void move(string entityName, string pointName)
    {
        var entity = getEntity(entityName);
        var targetPoint = getEntity(pointName);
        // Copies the point's world position, so both names have to resolve to scene objects.
        entity.transform.position = targetPoint.transform.position;
    }

    public void parent(string entityName, string parentName)
    {
        var entity = getEntity(entityName);
        Debug.Log("PARENT " + entity + " " + parentName);
        // An empty parent name detaches the entity to the scene root; both branches keep the
        // entity's world position.
        if (string.IsNullOrEmpty(parentName))
        {
            Debug.Log("UNPARENTING!");
            entity.transform.SetParent(null, true);
        }
        else
        {
            var parent = getEntity(parentName);
            entity.transform.SetParent(parent.transform, true);
        }
    }

    public void walk(string entityName, string targets, string anims)
    {
        var entity = getEntity(entityName);
        // A target of the form look:Name only turns the entity to face Name, by the sign of its x
        // scale, without moving it.
        if (targets.StartsWith("look:"))
        {
            string[] segments = targets.Split(new char[] { ':' });
            var lookTarget = getEntity(segments[1]);
            bool lookRight = lookTarget.transform.position.x > entity.transform.position.x;
            bool currentRight = entity.transform.localScale.x > 0;
            if (lookRight != currentRight)
            {
                Vector3 scale = entity.transform.localScale;
                // Keeps the size of the scale and only sets its sign: an x scale of -2 turned to
                // look right becomes 2.
                scale.x = Mathf.Abs(scale.x) * (lookRight ? 1 : -1);
                entity.transform.localScale = scale;
            }
        }
        else
        {
            // Any other target string is handed to a new MoveObject component added for this walk.
            var moveObject = entity.AddComponent<MoveObject>();
            moveObject.walk(targets, anims);
        }
    }

    public void gotoRoom(string roomName, string entryName)
    {
        // Clears the dialogue before the room load begins.
        currentDialogue = null;
        Debug.Log("GOTO " + roomName + " " + entryName);
        Loading.LoadRemote(roomName, entryName, false);
    }

    public void dress(string dressName)
    {
        Game.Instance.m_Player.setDress(dressName);
    }

    public void music(string musicName)
    {
        // An empty name clears the recorded music.
        if (string.IsNullOrEmpty(musicName))
        {
            currentMusic = null;
        }
        else
        {
            var source = getEntity(musicName).GetComponent<AudioSource>();
            currentMusic = source.clip;
            currentMusicPitch = source.pitch;
        }
    }

    public void sound(string soundName)
    {
        getEntity(soundName).GetComponent<AudioSource>().Play();
    }

    public void moveCam(string pointName)
    {
        var target = getEntity(pointName);
        Game.Instance.m_CameraController.MoveTo(target.transform);
        // moveCam jumps to the point and then follows it at speed 10000, while panCam only follows
        // at the speed the story gives.
        Game.Instance.m_CameraController.Follow(target.transform, 10000);
    }

    public void panCam(string pointName, float speed)
    {
        var target = getEntity(pointName);
        Game.Instance.m_CameraController.Follow(target.transform, speed);
    }

    //====================================================

    public void wait(float time)
    {
        // Replaces any running wait instead of adding to it.
        m_WaitTimer = time;
    }

    //====================================================

    public static GameObject getEntity(string entityName)
    {
        GameObject gameObject = GameObject.Find(entityName);
        if (gameObject == null)
        {
            Debug.LogWarning("Missing entity " + entityName);
            return null;
        }
        return gameObject;
    }
    //====================================================

    private void setEntityVisible(string entityName, bool visible)
    {
        var entityRoot = getEntity(entityName);
        if (entityRoot == null)
        {
            return;
        }
        Debug.Log(entityRoot + " VISIBLE " + visible);
        // Only the root's direct children are toggled and the root stays active. GameObject.Find,
        // used by getEntity, does not return inactive objects, so an active root can still be
        // found to show it again.
        for (int i = 0; i < entityRoot.transform.childCount; i++)
        {
            entityRoot.transform.GetChild(i).gameObject.SetActive(visible);
        }
    }

    public void next(string name = null)
    {
        // The current dialogue is promoted to the current quest before stepping, so
        // currentDialogue must be set when the story calls nextNamed.
        currentQuest = currentDialogue;
        Debug.Log("NEXT!");
        currentQuest.nextQuestStep(name);
    }

    public void startQuest(string questName, string knotName = null, bool triggerDialogue = true)
    {
        // An unknown quest name is only logged; the running quest and dialogue go on.
        var quest = m_Quests.Find(x => x.name == questName);
        if (quest == null)
        {
            Debug.LogError("Missing quest " + questName);
            return;
        }
        if (currentQuest)
        {
            currentQuest.Stop();
        }
        if (currentDialogue)
        {
            currentDialogue.Stop();
        }

        Debug.Log(quest.name + " START");
        currentQuest = quest;

        // With triggerDialogue false, the quest only becomes current and no dialogue starts.
        if (triggerDialogue)
        {
            quest.StartDialogue(knotName);
        }
    }

}
