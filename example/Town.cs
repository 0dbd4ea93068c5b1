// The example's Town scene: the rooms and what stands in them.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes {

	static List<Dialogue> buildQuests(Transform cutscene) {
		// Quests are named by their GameObject name, which buildRooms and QuestAutoStart use to
		// find MainQuest.
		List<Dialogue> quests = new List<Dialogue>();
		foreach (string name in new string[] { "MainQuest", "NightQuest" }) {
			Dialogue quest = Make(name, cutscene).AddComponent<Dialogue>();
			quest.m_InkJSONAsset = Asset(name + ".json");
			quests.Add(quest);
		}
		return quests;
	}

	static T Action<T>(GameObject go) where T : IQuestAction {
		// Returns the new component typed as the requested action, so callers can fill in its
		// fields.
		return go.AddComponent<T>();
	}

	static ActionStartDialogue StartDialogue(GameObject go, Dialogue dialogue, string knot) {
		ActionStartDialogue action = go.AddComponent<ActionStartDialogue>();
		action.m_Dialogue = dialogue;
		action.m_Knot = knot;
		return action;
	}

	static ActionSound PlaySound(GameObject go, string sound) {
		ActionSound action = go.AddComponent<ActionSound>();
		// The sound gets its own child named after it, 0.5 seconds long.
		action.m_Audio = Sound(sound, go.transform, 0.5f);
		return action;
	}

	static AnimatedSprite Entity(string name, Transform parent, float x, float y, string animations) {
		// Placed with depth sorting and looping animations only.
		GameObject go = Make(name, parent, x, y);
		go.AddComponent<UpdateDepth>();
		return Frames(go, animations);
	}

	/// <summary>The neighbour walks between two flip zones and stops to talk.</summary>
	static void buildNeighbour(Transform street) {
		// The neighbour starts at x 150, between the flip zones at 100 and 220, and walks at speed
		// 20.
		GameObject go = Make("Neighbour", street, 150, 0);
		Box(go, 16, 16, true);
		NPC npc = go.AddComponent<NPC>();
		npc.m_WalkSpeed = 20;
		npc.m_Animation = Frames(Make("Skin", go.transform), "idle,walk");
		npc.m_WalkSound = Sound("NeighbourStep", go.transform, 0.1f);
		npc.m_Frames = new Sprite[] { Blank("n0"), Blank("n1"), Blank("n2") };
		// The Dialogue and the Interactible are on the same object, and the dialogue reads
		// Neighbour.json.
		Dialogue talk = go.AddComponent<Dialogue>();
		talk.m_InkJSONAsset = Asset("Neighbour.json");
		talk.m_Interactible = go.AddComponent<Interactible>();
		foreach (float x in new float[] { 100, 220 }) {
			Box(Make("Turn", street, x, 0), 4, 40, true).gameObject.AddComponent<NPCFlip>();
		}
	}

	/// <summary>Street from left to right: radio, bench, alley, notice, corner, the shop door.</summary>
	static void buildStreetQuests(Transform street, Dialogue quest, Transform shopBack) {
		GameObject radio = Thing("Radio", street, 280, 0).gameObject;
		// ActionMultiple runs the jingle and then the "radio" knot in array order; the
		// Interactible lists only this wrapper.
		ActionMultiple both = Action<ActionMultiple>(radio);
		both.m_Actions = new IQuestAction[] { PlaySound(radio, "RadioJingle"), StartDialogue(radio, quest, "radio") };
		radio.GetComponent<Interactible>().m_QuestActions = new IQuestAction[] { both };

		GameObject bench = Thing("Bench", street, 320, 0, "Bench: You sit down for a moment.").gameObject;
		// Wraps the yawn in ActionBetweenFades, and the bench's Interactible runs only that
		// wrapper.
		ActionBetweenFades rest = Action<ActionBetweenFades>(bench);
		rest.m_QuestActions = new IQuestAction[] { PlaySound(bench, "Yawn") };
		bench.GetComponent<Interactible>().m_QuestActions = new IQuestAction[] { rest };

		GameObject alley = Thing("Alley", street, 360, 0).gameObject;
		// Moves the player to the shop's back spot, and once the room has loaded it starts the
		// "back_door" knot.
		ActionGotoRoom sneak = Action<ActionGotoRoom>(alley);
		sneak.m_LocalPortal = shopBack;
		sneak.m_ActionAfterLoad = StartDialogue(alley, quest, "back_door");
		alley.GetComponent<Interactible>().m_QuestActions = new IQuestAction[] { sneak };

		GameObject notice = Make("Notice", street, 400, 0);
		// The note plays its paper sound when the "use_phone" knot fires; m_Once is set.
		TestQuest test = notice.AddComponent<TestQuest>();
		test.m_Once = true;
		test.m_KnotsTriggered = new string[] { "use_phone" };
		Label("Note", notice.transform, "A note on the lamp post: Party tonight at the station!", 0, 30);
		test.m_Actions = new IQuestAction[] { PlaySound(notice, "Paper") };

		GameObject corner = Make("Corner", street, 430, 0);
		Box(corner, 20, 60, true);
		// Walking into this 20 by 60 box reports "street_corner".
		corner.AddComponent<QuestCollider>().m_Trigger = "street_corner";
	}

	/// <summary>The clerk, the counter and what the shop's cutscene names.</summary>
	static void buildShopQuests(Transform shop) {
		Entity("Clerk", shop, 70, 10, "idle,walk,wave");
		// ClerkSpot, ShopCam and Flyers are empty markers that carry only a name and a position.
		Make("ClerkSpot", shop, 40, 10);
		Make("ShopCam", shop, 0, 0);
		Make("Flyers", shop, -40, 30);
		GameObject shelf = Make("Shelf", shop, -20, 30);
		Make("Milk", shelf.transform).AddComponent<SpriteRenderer>();
		// Using the counter reports "pay".
		Thing("Counter", shop, 85, 0).m_Trigger = "pay";
		AudioSource tune = Sound("ShopTune", shop, 60);
		// The shop tune plays at pitch 1.1, which Program prints with two decimals.
		tune.pitch = 1.1f;
		Sound("Bell", shop, 1);
		// Names the quest and knot as strings; "MainQuest" must match the name given in
		// buildQuests.
		QuestAutoStart auto = Make("ShopIntro", shop).AddComponent<QuestAutoStart>();
		auto.m_QuestName = "MainQuest";
		auto.m_KnotName = "shop_intro";
	}

	static Room Room(string name, Transform parent, float x, bool active, float width) {
		// The camera limit is a trigger box of the given width and 144 tall at the room's origin,
		// and the room's music clip is named after the room.
		GameObject go = Make(name, parent, x, 0, active);
		Room room = go.AddComponent<Room>();
		room.m_CameraLimit = Box(Make("CameraLimit", go.transform), width, 144, true);
		room.m_Music = new AudioClip { name = name + "Music", length = 60 };
		return room;
	}

	static Transform Portal(string name, Transform room, float x) {
		// A portal is only a named point on the room's floor line (y 0).
		return Make(name, room, x, 0).transform;
	}

	static RoomTrigger Door(string name, Transform room, float x, Transform target, bool doorSound) {
		GameObject go = Make(name, room, x, 0);
		// Doors are 8 by 40 trigger boxes that send the player to a portal Transform.
		Box(go, 8, 40, true);
		RoomTrigger trigger = go.AddComponent<RoomTrigger>();
		trigger.m_TargetPortal = target;
		trigger.m_DoorSound = doorSound;
		return trigger;
	}

	static Interactible Thing(string name, Transform parent, float x, float y, string text = null) {
		GameObject go = Make(name, parent, x, y);
		// Things are 16 by 16 trigger boxes; the text stays null unless one is given.
		Box(go, 16, 16, true);
		Interactible thing = go.AddComponent<Interactible>();
		thing.m_Text = text;
		return thing;
	}

	/// <summary>Street (x -120 to 620), Shop (around 2000) and the rooms that later issues add.</summary>
	static void buildRooms(Game game) {
		// Creates the room list and wires every room's quest, portals and contents; the Fight room
		// is added last.
		GameObject rooms = Make("Rooms");
		RoomList list = rooms.AddComponent<RoomList>();

		Room street = Room("Street", rooms.transform, 0, true, 740);
		// With width 740 and offset 250, the street's camera limit spans x -120 to 620.
		street.m_CameraLimit.offset = new Vector2(250, 0);
		Transform streetStart = Portal("Street", street.transform, 0);
		Transform streetDoor = Portal("StreetDoor", street.transform, 450);

		Room shop = Room("Shop", rooms.transform, 2000, false, 400);
		shop.m_WalkSound = Sound("ShopStep", shop.transform, 0.1f);
		Transform shopEntry = Portal("Shop", shop.transform, 0);
		Transform shopBack = Make("ShopBack", shop.transform, 90, -30).transform;

		street.m_Portals = new Transform[] { streetStart, streetDoor };
		shop.m_Portals = new Transform[] { shopEntry, shopBack };

		// Find returns null when no quest is named MainQuest, and every room built after this line
		// would then get a null quest.
		Dialogue quest = game.m_Cutscene.m_Quests.Find(x => x.name == "MainQuest");
		street.m_Quest = quest;
		shop.m_Quest = quest;
		buildNeighbour(street.transform);
		buildStreetQuests(street.transform, quest, shopBack);
		buildShopQuests(shop.transform);
		buildStreetLife(street.transform, shop.transform);

		// The shop door at 480 leads to the shop's entry, and the shop exit at -60 leads back to
		// StreetDoor at 450.
		Door("ShopDoor", street.transform, 480, shopEntry, true);
		Door("ShopExit", shop.transform, -60, streetDoor, false);
		// The wall at -100 is the only solid box here; every other box is a trigger.
		Box(Make("Wall", street.transform, -100, 0), 10, 200, false);
		// The bus stop has no local portal, and Door places it at y 0 before it is moved up to y
		// 50. It loads the Town scene and names the StreetDoor portal instead.
		RoomTrigger bus = Door("BusStop", street.transform, -60, null, false);
		bus.transform.localPosition = new Vector3(-60, 50, 0);
		bus.m_TargetScene = "Town";
		bus.m_TargetPortalName = "StreetDoor";
		Thing("Sign", street.transform, 60, 0, "Sign: Corner Shop, open all night.");
		// The puddle fires as soon as it is entered.
		Thing("Puddle", street.transform, -40, -40, "Tris: *Splash. Great.*").m_TriggerOnEnter = true;

		// Rooms are listed as street, shop and then the Fight room, which shares MainQuest.
		list.m_Rooms = new Room[] { street, shop, buildFight(rooms.transform, quest) };
	}
}
