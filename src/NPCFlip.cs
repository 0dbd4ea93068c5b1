/*
 * Trigger zone that turns around any NPC entering it.
 */
using UnityEngine;

public class NPCFlip : MonoBehaviour
{	
	void OnTriggerEnter2D (Collider2D collider) {
        NPC npc = collider.GetComponent<NPC>();
        if (npc != null) {
            npc.Flip();
        }
	}
}
