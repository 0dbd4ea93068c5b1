/*
 * Checks the street's moving life: pedestrians that turn in a flip zone and are replaced when they
 * despawn, a car that respawns in a lane after a wait, train portals open only while boarding,
 * skyline parallax, a lift between rooms, and a fountain started at a random offset.
 * Random.InitState comes after Play.Start, so the random picks that follow repeat on every run.
 */
using UnityEngine;
using Xunit;

public class StreetLifeTests {
	[Fact]
	public void PedestriansKeepTheirNumberAsTheyDespawnAndAFlipZoneTurnsOne() {
		Play.Start();
		Random.InitState(3);
		Transform crowd = GameObject.Find("Crowd").transform;
		Assert.Equal(2, crowd.childCount);
		NPC walker = crowd.GetChild(0).GetComponent<NPC>();
		// The walker is put 10 units before Turn on the side it walks from, judged by the sign of
		// its speed, so 30 frames carry it into the zone.
		walker.transform.position = GameObject.Find("Turn").transform.position - new Vector3(walker.m_WalkSpeed > 0 ? 10 : -10, 0, 0);
		float speed = walker.m_WalkSpeed;
		Play.Keys("wait 30");
		// A negative product means the speed changed sign, so the walker turned around.
		Assert.True(walker.m_WalkSpeed * speed < 0);

		NPC other = crowd.GetChild(1).GetComponent<NPC>();
		// The other NPC is put 20 units short of the despawn point on its own heading, so 30
		// frames carry it in.
		other.transform.position = GameObject.Find(other.m_WalkSpeed < 0 ? "DespawnLeft" : "DespawnRight").transform.position + new Vector3(other.m_WalkSpeed < 0 ? 20 : -20, 0, 0);
		Play.Keys("wait 30");
		// The despawned NPC is now destroyed, yet Crowd still holds two children, so a replacement
		// was spawned.
		Assert.True(other == null);
		Assert.Equal(2, crowd.childCount);
		// Three NPCs exist in all: the two in Crowd and one more.
		Assert.Equal(2, Object.FindObjectsOfType<NPC>().Length - 1);
	}

	[Fact]
	public void ACarThatReachesTheDespawnZoneRespawnsInALaneAfterItsWait() {
		Play.Start();
		Car car = GameObject.Find("Car1").GetComponent<Car>();
		// Car2 is switched off, so only Car1 is on the road.
		GameObject.Find("Car2").SetActive(false);
		Play.StepUntil(() => car.transform.position.x > 600, 300);
		// A respawned car is placed at x 640, with its y (-50 or -70) and speed (-150 or -180) set
		// by its lane, and a skin taken from m_CarSkins.
		Assert.Equal(640, car.transform.position.x);
		Assert.Equal(car.m_TopLane ? -50 : -70, car.transform.position.y);
		Assert.Equal(car.m_TopLane ? -150 : -180, car.m_DriveSpeed);
		Assert.Contains(car.m_Sprite.sprite, Game.Instance.m_CarSkins);
		// The first respawn waits until 3 s after the start; a later one, 3 s or more after it, goes at once.
		Play.StepUntil(() => car.transform.position.x < 640, 60);
		Assert.InRange(Time.time, 3, 3.05f);
		Play.StepUntil(() => car.transform.position.x > 600, 400);
		Play.Keys("wait 2");
		Assert.True(car.transform.position.x < 640);
	}

	[Fact]
	public void TheTrainsPortalsAreOpenOnlyWhileBoarding() {
		Play.Start();
		GameObject board = GameObject.Find("Train").transform.Find("Board0").gameObject;
		// Boarding is closed at frame 350, open at 380 and 620, closed again at 680, and the train
		// has left by 800.
		Play.Keys("wait 350");
		Assert.False(board.activeSelf);
		Play.Keys("wait 30");
		Assert.True(board.activeSelf);
		Play.Keys("wait 240");
		Assert.True(board.activeSelf);
		Play.Keys("wait 60");
		Assert.False(board.activeSelf);
		Play.Keys("wait 120");
		Assert.Contains("train leaving", Play.Log.ToString());
	}

	[Fact]
	public void TheSkylineFollowsAFifthOfTheCamerasMove() {
		Play.Start();
		Transform skyline = GameObject.Find("Skyline").transform;
		Play.Keys("wait 5");
		float before = skyline.position.x;
		float camera = Game.sceneCamera.transform.position.x;
		Game.player.transform.position = new Vector3(300, 0, 0);
		Play.Keys("wait 5");
		float moved = Game.sceneCamera.transform.position.x - camera;
		Assert.True(moved > 100);
		// The skyline moves a fifth of the camera's move, so a camera move of 150 shifts it by 30.
		Assert.Equal(before + moved * 0.2f, skyline.position.x, 3);
	}

	[Fact]
	public void TheLiftOpensFiresItsTriggerMovesRoomsAndClosesTheOtherLift() {
		Play.Start();
		Play.Keys("wait 5");
		Play.StandBy("StreetLift");
		Play.Keys("space");
		Elevator lift = GameObject.Find("StreetLift").GetComponent<Elevator>();
		// Space starts the lift's animation and fires use_lift at once; after its text, the player
		// stands at ShopLiftExit while the other lift closes.
		Assert.True(lift.m_Animation.isPlaying);
		Assert.Contains("? TRIGGER use_lift", Play.Log.ToString());
		Play.Until("Going up.");
		Play.Next();
		Play.Until("room Shop");
		Assert.Equal(GameObject.Find("ShopLiftExit").transform.position, Play.PlayerAt);
		Assert.True(lift.m_CloseOnTrigger.m_Animation.isPlaying);
	}

	[Fact]
	public void TheFountainsAnimatorStartsAtARandomOffset() {
		Play.Start();
		Random.InitState(5);
		Animator fountain = GameObject.Find("Fountain").GetComponent<Animator>();
		Play.Keys("wait 1");
		Assert.True(fountain.GetCurrentAnimatorStateInfo(0).normalizedTime > 0);
	}
}
