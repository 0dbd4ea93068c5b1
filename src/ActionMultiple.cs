/*
 * Starts each listed action in array order, all within one call.
 */
using UnityEngine;

public class ActionMultiple : IQuestAction
{
    public IQuestAction[] m_Actions;

    public override void startAction() {
        for (int i = 0; i < m_Actions.Length; i++) {
            m_Actions[i].startAction();
        }
    }
}
