/*
 * Keeps one room active at a time and places the player at a portal inside it. Start uses the
 * portal named by Loading.TARGET_PORTAL or, if none is named, the first portal of the room that is
 * already active. LoadPortal deactivates all rooms, activates the portal's room, moves the player
 * and camera and queues an enter trigger. Update fires that trigger once no dialogue is running
 * and the room's quest, if any, has loaded.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class RoomList : MonoBehaviour {
    public static RoomList Instance;

    public Room[] m_Rooms;
    string m_PendingTrigger = string.Empty;

    Room m_CurrentRoom;

    /// <summary>
    /// Reads through Instance, which is assigned only in Start.
    /// </summary>
    public static Room currentRoom {
        get {
            return Instance.room;
        }
    }
    // Start is called before the first frame update
    void Start() {
        Instance = this;
        List<Room> rooms = new List<Room>(m_Rooms);
        if (!string.IsNullOrEmpty(Loading.TARGET_PORTAL)) {
            List<Transform> portals;
            Transform target = null;
            // Rooms are searched in array order, and the first portal with that name wins.
            for (int n = 0; n < m_Rooms.Length; n++) {
                portals = new List<Transform>(m_Rooms[n].m_Portals);
                target = portals.Find(x => x.name == Loading.TARGET_PORTAL);
                if (target != null) {
                    break;
                }
            }
            if (target == null) {
                Debug.LogError("Portal " + Loading.TARGET_PORTAL + " not found in room " + Loading.TARGET_PORTAL);
                return;
            }
            LoadPortal(target);
        } else {
            Room target = rooms.Find(x => x.gameObject.activeSelf);
            LoadPortal(target.m_Portals[0]);
        }
    }

    public Room room {
        get {
            return m_CurrentRoom;
        }
    }

    public void LoadPortal(Transform portal) {
        Transform room = portal.transform.parent;
        Room roomInstance = null;
        // Walks up from the portal's parent to the nearest ancestor with a Room, so portals can
        // sit at any depth inside a room.
        while (room != null && roomInstance == null) {
            roomInstance = room.GetComponent<Room>();
            room = room.transform.parent;
        }
        if (roomInstance == null) {
            Debug.LogError("Parent room not found for portal " + portal);
            return;
        }
        for (int n = 0; n < m_Rooms.Length; n++) {
            m_Rooms[n].gameObject.SetActive(false);

        }
        m_CurrentRoom = roomInstance;
        m_CurrentRoom.gameObject.SetActive(true);
        // Only x and y come from the portal; the player keeps its own z.
        Game.Instance.m_Player.transform.position = new Vector3(portal.transform.position.x, portal.transform.position.y, Game.Instance.m_Player.transform.position.z);
        Debug.Log(name + " moving player to  " + portal.transform.position);
        Game.Instance.m_Player.UpdateDepth();
        Game.Instance.m_CameraController.MoveTo(Game.Instance.m_Player.transform);
        // For example, scene "Station" and room "Platform" give "enter_Station_Platform".
        m_PendingTrigger = "enter_" + SceneManager.GetActiveScene().name + "_" + m_CurrentRoom.name;
    }

    // Update is called once per frame
    void Update()
    {
        // The trigger waits until dialogue ends and the room quest has loaded, then is cleared so
        // it fires only once.
        if(!string.IsNullOrEmpty(m_PendingTrigger) && Game.cutscene.currentDialogue == null) {
            if(room.m_Quest == null || room.m_Quest.loaded) {
                Game.trigger(m_PendingTrigger);
                m_PendingTrigger = string.Empty;
            }
        }
    }
}
