/*
 * Runs an elevator ride: interacting fires a named game trigger, plays the open animation and
 * locks player controls. Update then waits until that animation and any dialogue have ended before
 * restoring controls, firing the room trigger and closing a linked elevator.
 */
using UnityEngine;

public class Elevator : MonoBehaviour
{
    public Animation m_Animation;
    public string m_AnimationOpen;
    public string m_AnimationClose;
    public Interactible m_Interactible;
    public RoomTrigger m_Trigger;
    public string m_OnTriggered;
    public Elevator m_CloseOnTrigger;

    void Start()
    {
        m_Interactible.onInteractCallback = OnInteracted;
    }

    public void Close() {
        m_Animation.Play(m_AnimationClose);
        m_PendingTrigger = false;
    }

    private void OnInteracted() {
        // Ignores interactions while any animation plays, so a ride can't restart mid-open or
        // mid-close.
        if (m_Animation.isPlaying) {
            return;
        }

        Game.trigger(m_OnTriggered);

        m_Animation.Play(m_AnimationOpen);
        m_PendingTrigger = true;
        Game.Instance.m_Player.setControlsEnabled(false);
    }

    /// <summary>
    /// Set when a ride starts and cleared by Update or Close, so the room trigger fires at most
    /// once per interaction, and closing first cancels it.
    /// </summary>
    private bool m_PendingTrigger = false;
    void Update() {
        if (m_PendingTrigger == true && !m_Animation.isPlaying && Game.Instance.m_Cutscene.currentDialogue == null) {
            m_PendingTrigger = false;
            Game.Instance.m_Player.setControlsEnabled(true);
            m_Trigger.Trigger();

            if (m_CloseOnTrigger != null) {
                m_CloseOnTrigger.Close();
            }
        }
    }
}
