// The example's street life: pedestrians, cars, the train, the skyline, the lifts and a fountain.
using UnityEngine;

public static partial class Scenes {

	/// <summary>
	/// Builds a walker template with a trigger box, an NPC, a skin child and a step sound, plus
	/// blank sprites; Walker2 gets Walker20 to Walker22.
	/// </summary>
	static NPC Walker(string name, Transform parent, int frames) {
		GameObject go = Make(name, parent);
		Box(go, 10, 10, true);
		NPC npc = go.AddComponent<NPC>();
		npc.m_Animation = Frames(Make("Skin", go.transform), "idle,walk");
		npc.m_WalkSound = Sound(name + "Step", go.transform, 0.1f);
		npc.m_Frames = new Sprite[frames];
		for (int i = 0; i < frames; i++) {
			npc.m_Frames[i] = Blank(name + i);
		}
		return npc;
	}

	static NPCDespawner Despawner(Transform street, float x, bool left, NPCSpawner spawner) {
		// A 20 by 200 trigger named for its side, pointing back at its spawner.
		GameObject go = Make(left ? "DespawnLeft" : "DespawnRight", street, x, 0);
		Box(go, 20, 200, true);
		NPCDespawner despawner = go.AddComponent<NPCDespawner>();
		despawner.m_Spawner = spawner;
		despawner.m_LeftSide = left;
		return despawner;
	}

	static Car Car(string name, Transform street, float x, float y) {
		GameObject go = Make(name, street, x, y);
		Box(go, 30, 10, true);
		go.AddComponent<UpdateDepth>();
		Car car = go.AddComponent<Car>();
		car.m_Sprite = go.AddComponent<SpriteRenderer>();
		// The engine clip lasts 60 seconds.
		car.m_AudioDrive = Sound(name + "Engine", go.transform, 60);
		// A car above y -60 counts as the top lane, so Car1 at -50 is the top lane and Car2 at -70
		// is not.
		car.m_TopLane = y > -60;
		return car;
	}

	static Elevator Lift(string name, Transform room, float x, Transform target) {
		GameObject go = Make(name, room, x, 0);
		Box(go, 16, 16, true);
		Elevator lift = go.AddComponent<Elevator>();
		// The lift has 0.5-second open and close clips, which the two string fields name.
		lift.m_Animation = Clips(go, null, "liftOpen:0.5", "liftClose:0.5");
		lift.m_AnimationOpen = "liftOpen";
		lift.m_AnimationClose = "liftClose";
		lift.m_Interactible = go.AddComponent<Interactible>();
		lift.m_Trigger = Make("LiftDoor", go.transform).AddComponent<RoomTrigger>();
		lift.m_Trigger.m_TargetPortal = target;
		lift.m_Trigger.m_DoorSound = true;
		lift.m_OnTriggered = "use_lift";
		return lift;
	}

	/// <summary>Pedestrians walk the back pavement (y 35 to 45), cars drive the road (y -50 and -70),
	/// the train stops at the top right, the lift is at x 540.</summary>
	static void buildStreetLife(Transform street, Transform shop) {
		// The Prefabs holder is inactive, so walker templates under it stay hidden.
		GameObject prefabs = Make("Prefabs", street, 0, 0, false);
		GameObject crowd = Make("Crowd", street, 250, 40);
		// The crowd box is 600 wide around x 250, spanning -50 to 550 along the back pavement at y
		// 40.
		Box(crowd, 600, 10, true);
		NPCSpawner spawner = crowd.AddComponent<NPCSpawner>();
		spawner.m_Prefabs = new System.Collections.Generic.List<GameObject> {
			Walker("Walker1", prefabs.transform, 2).gameObject, Walker("Walker2", prefabs.transform, 3).gameObject, Walker("Walker3", prefabs.transform, 3).gameObject
		};
		// The spawner is set to spawn 2 walkers on start.
		spawner.m_SpawnOnStart = 2;
		// The spawn zones at -95 and 595 lie just inside the despawners at -110 and 610.
		spawner.m_SpawnZoneLeft = Box(Make("SpawnLeft", street, -95, 40), 10, 10, true);
		spawner.m_SpawnZoneRight = Box(Make("SpawnRight", street, 595, 40), 10, 10, true);
		NPCDespawner left = Despawner(street, -110, true, spawner);
		Despawner(street, 610, false, spawner);
		// A turn zone sits mid-crowd at x 250.
		Box(Make("Turn", street, 250, 40), 4, 20, true).gameObject.AddComponent<NPCFlip>();

		// The car spawner sits on the left despawner, but its spawn zone is at x 640, y -60, past
		// the right edge.
		left.m_CarSpawner = left.gameObject.AddComponent<CarSpawner>();
		left.m_CarSpawner.m_SpawnZone = Box(Make("CarSpawn", street, 640, -60), 10, 20, true);
		Car("Car1", street, 300, -50);
		Car("Car2", street, 500, -70);

		GameObject trainObject = Make("Train", street, 560, 60);
		Train train = trainObject.AddComponent<Train>();
		train.m_TrainAnimation = Clips(trainObject, null, "trainTopCome:5", "trainTopLeave:4");
		train.m_DoorAnimations = new Animation[] { Clips(Make("DoorA", trainObject.transform, -20, 0), null), Clips(Make("DoorB", trainObject.transform, 20, 0), null) };
		train.m_DoorAudio = Sound("TrainDoors", trainObject.transform, 1);
		train.m_Portals = new GameObject[2];
		for (int i = 0; i < 2; i++) {
			// Boarding points sit at -20 and 20 from the train (i * 40 - 20), matching DoorA and
			// DoorB, and both lead to Town's "Street" portal.
			GameObject portal = Make("Board" + i, trainObject.transform, i * 40 - 20, 0);
			Box(portal, 8, 20, true);
			RoomTrigger board = portal.AddComponent<RoomTrigger>();
			board.m_TargetScene = "Town";
			board.m_TargetPortalName = "Street";
			train.m_Portals[i] = portal;
		}

		// The skyline sits high at (250, 80), and the fountain is given an Animator with a random
		// offset.
		Make("Skyline", street, 250, 80).AddComponent<ParallaxScroll>();
		GameObject fountain = Make("Fountain", street, 20, -30);
		fountain.AddComponent<Animator>();
		fountain.AddComponent<RandomAnimationOffset>();

		// Each lift's target is an exit made in the other room at the other lift's x: the street
		// lift at 540 leads to -85 in the shop, and the shop lift leads back to 540.
		Elevator streetLift = Lift("StreetLift", street, 540, Make("ShopLiftExit", shop, -85, 0).transform);
		Elevator shopLift = Lift("ShopLift", shop, -85, Make("StreetLiftExit", street, 540, 0).transform);
		// Each lift holds a reference to the other through m_CloseOnTrigger.
		streetLift.m_CloseOnTrigger = shopLift;
		shopLift.m_CloseOnTrigger = streetLift;
	}
}
