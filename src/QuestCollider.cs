using UnityEngine;

public class QuestCollider : MonoBehaviour {
    public string m_Trigger;
    Collider2D m_Collider;
    public bool m_Once = true;
    bool m_Triggered;
    // Start is called before the first frame update
    void Start()
    {
        m_Collider = GetComponent<Collider2D>();
    }

    // Update is called once per frame
    void Update()
    {
        // With m_Once off the trigger fires every frame the player stays inside.
        if(!m_Once || !m_Triggered) {
            // Waits while a message is showing so a trigger does not interrupt it.
            if(m_Collider != null && m_Collider.OverlapPoint(Game.player.transform.position) && !Game.Instance.m_Message.showingMessage) {
                m_Triggered = true;
                Game.trigger(m_Trigger);
            }
        }
        
    }
}
