/*
 * Starts its quest and knot once, on the first Update after the object is enabled, because
 * m_Triggered never resets.
 */
using UnityEngine;

public class QuestAutoStart : MonoBehaviour {
    public string m_QuestName;
    public string m_KnotName;
    public bool m_TriggerDialogue = true;
    bool m_Triggered;

    private void Update() {
        if (!m_Triggered) {
            m_Triggered = true;
            Debug.Log(name + " trigger " + m_QuestName + " " + m_KnotName);
            Game.cutscene.startQuest(m_QuestName, m_KnotName, m_TriggerDialogue);

        }
    }
}
