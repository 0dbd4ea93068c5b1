/*
 * Checks each frame, and on player entry when enabled, whether all listed knots have been
 * triggered and, optionally, whether the player is inside its collider or has just entered it. The
 * result, optionally inverted, shows or hides its children and the listed objects and starts the
 * matching action list every frame it is checked. With m_Once, checking stops after the first
 * success.
 */
using UnityEngine;


public class TestQuest : MonoBehaviour
{
	public bool m_TestCollider;
	public bool m_TestColliderEnterOnly;
	
	public bool m_Once;
	public bool m_Inverse;

	public IQuestAction[] m_Actions;
    public IQuestAction[] m_NotActions;

	public GameObject[] m_Visible;
	public string[] m_KnotsTriggered;
    
	private Collider2D m_Collider;
	private bool m_Triggered = false;
	
	void Start() {
		m_Collider = GetComponent<Collider2D>();
	}

    void Update()
    { 
        test();
    }
	
	void OnTriggerEnter2D(Collider2D collider) {
		if (m_TestCollider && Game.Instance.m_Player.gameObject == collider.gameObject) {
			test(true);
		}
	}
	
	private void test(bool justEnteredTrigger = false) {
		// After the first valid result with m_Once, visibility and actions are left as they were.
		if (m_Once && m_Triggered == true) {
			return;
		}
		
		bool valid = testValid(justEnteredTrigger);
		if (m_Inverse) {
			valid = !valid;
		}
		
		// Hide orphan
		for (int i = 0; i < transform.childCount; i++) {
           transform.GetChild(i).gameObject.SetActive(valid);
		}
		
		if (valid) {
			m_Triggered = true;
			if (m_Actions != null) {
                if (m_Once) { 
                    Debug.Log(transform.name + " TRIGGERED");
                }
				for (int i = 0; i < m_Actions.Length; i++) {
					if (m_Actions[i] != null) {
						m_Actions[i].startAction();
					}
				}
			}
		}
        else if (m_NotActions != null) {
            for (int i = 0; i < m_NotActions.Length; i++) {
                if (m_NotActions[i] != null) {
                    m_NotActions[i].startAction();
                }
            }
        }

		// Toggle parents
		if (m_Visible != null) {
			for (int i = 0; i < m_Visible.Length; i++) {
				// Only calls SetActive on a change.
				if (m_Visible[i] != null && m_Visible[i].activeSelf != valid) {
					m_Visible[i].SetActive(valid);
				}
			}
		}
	}
	
	private bool testValid(bool justEnteredTrigger = false) {		
		// An empty knot list passes this step.
		for (int i = 0; i < m_KnotsTriggered.Length; i++) {
			// if knot not set
            if (!Game.Instance.m_Player.knotTriggered(m_KnotsTriggered[i])) {
				return false;
			}
		}
		
		// Test Collider
		if (m_TestCollider && m_Collider != null) {
			// Enter-only mode passes only on the call from OnTriggerEnter2D, since Update passes
			// false; otherwise the player's position must lie inside the collider.
			if ((m_TestColliderEnterOnly && !justEnteredTrigger) || (!m_TestColliderEnterOnly && !m_Collider.OverlapPoint(Game.Instance.m_Player.transform.position)) ) {
				return false;
			}
		}
        
        return true;
	}
}
