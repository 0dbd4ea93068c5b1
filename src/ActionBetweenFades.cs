using UnityEngine;

/**
 * Fades, does a bunch of things in the quest actions in the middle?, fades back
 * */
public class ActionBetweenFades : IQuestAction
{
    public IQuestAction[] m_QuestActions;

    /// <summary>
    /// The inner actions only start once the screen is fully black, so changes happen out of sight.
    /// </summary>
    public override void startAction() {
        Game.Instance.m_Effects.FadeToBlack(OnFadeFinished);
    }

    void OnFadeFinished() {
        // Fading back is requested before the inner actions start.
        Game.Instance.m_Effects.FadeFromBlack(null);

        if (m_QuestActions != null) {
            for (int i = 0; i < m_QuestActions.Length; i++) {
                m_QuestActions[i].startAction();
            }
        }
    }
}
