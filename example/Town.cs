// The example's Town scene: the rooms and what stands in them.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes {

	static List<Dialogue> buildQuests(Transform cutscene) {
		return new List<Dialogue>();
	}

	static Room Room(string name, Transform parent, float x, bool active, float width) {
		GameObject go = Make(name, parent, x, 0, active);
		Room room = go.AddComponent<Room>();
		room.m_CameraLimit = Box(Make("CameraLimit", go.transform), width, 144, true);
		room.m_Music = new AudioClip { name = name + "Music", length = 60 };
		return room;
	}

	static Transform Portal(string name, Transform room, float x) {
		return Make(name, room, x, 0).transform;
	}

	static RoomTrigger Door(string name, Transform room, float x, Transform target, bool doorSound) {
		GameObject go = Make(name, room, x, 0);
		Box(go, 8, 40, true);
		RoomTrigger trigger = go.AddComponent<RoomTrigger>();
		trigger.m_TargetPortal = target;
		trigger.m_DoorSound = doorSound;
		return trigger;
	}

	static Interactible Thing(string name, Transform parent, float x, float y, string text = null) {
		GameObject go = Make(name, parent, x, y);
		Box(go, 16, 16, true);
		Interactible thing = go.AddComponent<Interactible>();
		thing.m_Text = text;
		return thing;
	}

	/// <summary>Street (x -120 to 620), Shop (around 2000) and the rooms that later issues add.</summary>
	static void buildRooms(Game game) {
		GameObject rooms = Make("Rooms");
		RoomList list = rooms.AddComponent<RoomList>();

		Room street = Room("Street", rooms.transform, 0, true, 740);
		street.m_CameraLimit.offset = new Vector2(250, 0);
		Transform streetStart = Portal("Street", street.transform, 0);
		Transform streetDoor = Portal("StreetDoor", street.transform, 170);

		Room shop = Room("Shop", rooms.transform, 2000, false, 200);
		shop.m_WalkSound = Sound("ShopStep", shop.transform, 0.1f);
		Transform shopEntry = Portal("Shop", shop.transform, 0);

		street.m_Portals = new Transform[] { streetStart, streetDoor };
		shop.m_Portals = new Transform[] { shopEntry };

		Door("ShopDoor", street.transform, 200, shopEntry, true);
		Door("ShopExit", shop.transform, -60, streetDoor, false);
		Box(Make("Wall", street.transform, -100, 0), 10, 200, false);
		Thing("Sign", street.transform, 60, 0, "Sign: Corner Shop, open all night.");

		list.m_Rooms = new Room[] { street, shop };
	}
}
