/*
 * Quest action that starts the given dialogue at the named knot.
 */
using UnityEngine;

public class ActionStartDialogue : IQuestAction
{
    public Dialogue m_Dialogue;
    public string m_Knot;

    public override void startAction()
    {
        m_Dialogue.StartDialogue(m_Knot);
    }
}
