/*
 * Moves the player when started: with a local portal set it jumps there within the loaded scene
 * and can run a follow-up action, otherwise it loads the named scene and entry.
 */
using UnityEngine;

public class ActionGotoRoom : IQuestAction
{
    public string m_Scene;
    public string m_Entry;
    public Transform m_LocalPortal;
    public IQuestAction m_ActionAfterLoad;
    
    public override void startAction() {
        if (m_LocalPortal != null) {
            Loading.LoadLocal(m_LocalPortal, m_ActionAfterLoad);
        }
        else {
            Loading.LoadRemote(m_Scene, m_Entry);
        }
    }
}
