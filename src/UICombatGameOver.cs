/*
 * Game-over menu after a lost combat: left and right arrows move a focus image between two
 * options, and Space or Return confirms. Option 0 retries by reloading the current scene at the
 * combat room's portal without an autosave. Option 1 clears the load targets, destroys the Game
 * object and loads the first scene in the build.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UICombatGameOver : MonoBehaviour
{	
	public Text[] m_MenuOptions;
    public Image m_MenuFocus;
    private int m_CurrentItem = 0;

    void Update()
    {
        int step = 0;

        if (Input.GetKeyDown(KeyCode.LeftArrow)) {
            step = -1;
        }

        // Checked after left, so right wins if both arrows go down in the same frame.
        if (Input.GetKeyDown(KeyCode.RightArrow)) {
            step = 1;
        }
		
		if (step != 0) {
            StepMenu(step);
        }

        if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return)) {
            switch (m_CurrentItem) {
                
                case (0):
                    Debug.Log("COMBAT RETRY");
                    this.gameObject.SetActive(false);
                    Game.Instance.m_CombatUI.gameObject.SetActive(false);
                    Loading.LoadRemote(SceneManager.GetActiveScene().name, Game.Instance.m_CombatUI.combat.m_CombatRoom.name, false);
                    break;

                case (1):
                    Debug.Log("GAME TITLE");
                    // Clears the stored targets so no later load reuses them.
                    Loading.TARGET_SCENE = string.Empty;
                    Loading.TARGET_PORTAL = string.Empty;
                    // Deactivated first because Destroy only takes effect at the end of the frame.
                    Game.Instance.gameObject.SetActive(false);
                    Destroy(Game.Instance.gameObject);
                    SceneManager.LoadScene(0);
					break;
            }
        }
    }
	
	private void StepMenu(int step) {
        // Clamped to the two options, so stepping past either end keeps the focus there.
        m_CurrentItem = Mathf.Clamp(m_CurrentItem + step, 0, 1);
        m_MenuFocus.rectTransform.anchoredPosition = m_MenuOptions[m_CurrentItem].rectTransform.anchoredPosition;
    }
}
