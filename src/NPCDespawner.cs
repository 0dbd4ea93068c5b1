/*
 * Trigger zone at a street edge: it hands NPCs walking toward its side (leftward for the left
 * side) to the spawner and sends any car back to the car spawner.
 */
using UnityEngine;

public class NPCDespawner : MonoBehaviour
{
    public NPCSpawner m_Spawner;
    public CarSpawner m_CarSpawner;
    public bool m_LeftSide = true;

    void OnTriggerEnter2D(Collider2D collider) {
        NPC npc = collider.GetComponent<NPC>();
        if (npc != null && (npc.m_WalkSpeed < 0) == m_LeftSide) {
            m_Spawner.OnReachDespawnZone(npc.gameObject);
        }

        Car car = collider.GetComponent<Car>();
        if (car && m_CarSpawner) {
            m_CarSpawner.RespawnCar(car);
        }
    }
}
