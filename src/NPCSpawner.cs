/*
 * Spawns NPCs from a shuffled queue of prefabs, always taking the front entry. Awake builds the
 * queue and places m_SpawnOnStart NPCs at random points in this object's box. When an NPC reaches
 * a despawn zone it is destroyed, its prefab goes back into the back half of the queue, and a
 * replacement enters at the left or right edge zone.
 */
using System.Collections.Generic;
using UnityEngine;

public class NPCSpawner : MonoBehaviour {
    public List<GameObject> m_Prefabs;
    public int m_SpawnOnStart;
    public BoxCollider2D m_SpawnZoneLeft;
    public BoxCollider2D m_SpawnZoneRight;
    List<GameObject> m_PrefabsNotSpawned;
    public BoxCollider2D m_SpawnZone;
    void Awake() {
        m_PrefabsNotSpawned = new List<GameObject>();
        List<GameObject> prefabsLeft = new List<GameObject>(m_Prefabs);
        // Draws prefabs without replacement until none are left, so the queue ends up as a random
        // ordering of m_Prefabs.
        while (prefabsLeft.Count > 0) {
            GameObject item = Utils.randomItem(prefabsLeft.ToArray());
            prefabsLeft.Remove(item);
            m_PrefabsNotSpawned.Add(item);
        }
        m_SpawnZone = GetComponent<BoxCollider2D>();
        for (int n = 0; n < m_SpawnOnStart; n++) {
            Spawn(m_SpawnZone);
        }
    }
    public void OnReachDespawnZone(GameObject spawn) {
        // The name lookup works because Spawn overwrites the instance's "(Clone)" name with the
        // prefab's name. It runs before Destroy.
        GameObject preFab = m_Prefabs.Find(x => x.name == spawn.name);
        Destroy(spawn);
        // Insert in random spot to make list more random
        int randomIndex = Random.Range(m_PrefabsNotSpawned.Count / 2, m_PrefabsNotSpawned.Count - 1);
        m_PrefabsNotSpawned.Insert(randomIndex, preFab);
        Spawn(null);
    }
    void Spawn(BoxCollider2D spawnZone) {

        bool spawnLeft = Random.value > .5f;
        bool randomPosition = true;
        bool forceMove = true;
        // A null zone means a respawn: the edge zone on the chosen side is used, x stays at its
        // centre and movement is forced. A given zone spreads both x and y across its box.
        if(spawnZone == null) {
            randomPosition = false;
            spawnZone = spawnLeft ? m_SpawnZoneLeft : m_SpawnZoneRight;
        } else {
            forceMove = false;
        }
        
        GameObject prefab = m_PrefabsNotSpawned[0];
        m_PrefabsNotSpawned.Remove(prefab);
        GameObject spawn = Instantiate(prefab);
        spawn.name = prefab.name;
        spawn.transform.position = new Vector3(
            spawnZone.transform.position.x + (randomPosition ? Random.Range(-1f, 1f) * (spawnZone.size.x / 2) : 0),
            spawnZone.transform.position.y + Random.Range(-1f, 1f) * (spawnZone.size.y / 2),
            spawnZone.transform.position.z
        );
        spawn.transform.SetParent(transform);
        NPC npc = spawn.GetComponent<NPC>();
        npc.Spawn(spawnLeft ? 1 : -1, forceMove);
    }
}
