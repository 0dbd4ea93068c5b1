using UnityEngine;

/// <summary>
/// Places a car at the top or bottom edge of the spawn zone and spaces out respawns.
/// </summary>
public class CarSpawner : MonoBehaviour
{
    public BoxCollider2D m_SpawnZone;

    private float m_LastSpawnTime = 0;

    public void RespawnCar(Car car) {
        car.m_TopLane = Random.value > 0.5f;
        car.transform.position = new Vector3(
            m_SpawnZone.transform.position.x, 
            m_SpawnZone.transform.position.y + (car.m_TopLane ? 1 : -1) * (m_SpawnZone.size.y / 2),
            m_SpawnZone.transform.position.z);

        float spawnGap = 3;
        // Within 3 s of the last spawn time the next one is 3 s after it, else now; the car waits
        // until then.
        if (Time.time - m_LastSpawnTime < spawnGap) {
            m_LastSpawnTime += spawnGap;
        } else {
            m_LastSpawnTime = Time.time;
        }

        car.Respawn(m_LastSpawnTime - Time.time);
    }
}
