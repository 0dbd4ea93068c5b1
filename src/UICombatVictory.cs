/*
 * On Space or Return, hides the victory screen and the combat UI and tells the combat it was won.
 */
using UnityEngine;

public class UICombatVictory : MonoBehaviour
{
    void Update()
    {
		if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return)) {
            this.gameObject.SetActive(false);
            Game.Instance.m_CombatUI.gameObject.SetActive(false);
            Game.Instance.m_CombatUI.combat.OnCombatWin();
        }
    }
}
