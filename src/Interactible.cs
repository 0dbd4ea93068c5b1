/*
 * Handles a player interaction with an object, either through a direct call to OnInteract or when
 * the player enters its trigger if that is enabled.
 */
using UnityEngine;

public class Interactible : MonoBehaviour
{
    public IQuestAction[] m_QuestActions;
    public bool m_TriggerOnEnter;
    public string m_Trigger;
    [TextArea]
    public string m_Text;

    public delegate void OnInteractDelegate();
    public OnInteractDelegate onInteractCallback { get; set; }

    private void OnTriggerEnter2D(Collider2D collider) {
        if (m_TriggerOnEnter && collider.name == "Player") {
            OnInteract();
        }
    }

    public void OnInteract() {
        // A non-empty trigger name takes priority: it fires the game trigger and skips the text,
        // the callback and the quest actions.
        if (!string.IsNullOrEmpty(m_Trigger)) {
            Game.trigger(m_Trigger);
            return;
        }

        if (!string.IsNullOrEmpty(m_Text)) {
            Game.Instance.m_Player.say(m_Text);
        }

        if (onInteractCallback != null) {
            onInteractCallback();
        }

        if (m_QuestActions != null) {
            for (int i = 0; i < m_QuestActions.Length; i++) {
                m_QuestActions[i].startAction();
            }
        }
    }
}
