/*
 * Plays story content in the town and the shop: a neighbour's talk with choices, the clerk's
 * scripted walk, a goto into the credits, music changes, quest steps and quest switching, the task
 * and phone keys, quest colliders that fire once, and quest actions that play sounds, fade and
 * move the player. EnterShop starts a fresh game and loads the shop portal directly, which starts
 * the shop's dialogue. Tests move on by waiting for the (Space) prompt and calling Play.Next, so
 * the number of Next calls decides which line is on screen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StoryTests {
	static void EnterShop() {
		Play.Start();
		RoomList.Instance.LoadPortal(GameObject.Find("Rooms").transform.Find("Shop/Shop"));
	}

	[Fact]
	public void TheNeighbourStopsToTalkAndAPickedChoiceLeadsOn() {
		Play.Start();
		Play.Keys("wait 30");
		Play.StandBy("Neighbour");
		Play.Keys("space");
		string shown = Play.Until("(Space)");
		Assert.Contains("| Morning, Tris! Off to the shop?", shown);
		Assert.Contains("| > Yes, we're out of milk.", shown);
		Assert.Contains("| Just walking.", shown);

		// The neighbour's position is recorded before choosing, so the last assert can show it
		// stayed stopped while talking.
		Vector3 stopped = GameObject.Find("Neighbour").transform.position;
		Play.Keys("down");
		Assert.Contains("| > Just walking.", Play.Keys("down"));
		Play.Keys("space");
		Assert.Contains("| Lovely day for it.", Play.Until("(Space)"));
		Assert.Equal(stopped, GameObject.Find("Neighbour").transform.position);
	}

	[Fact]
	public void TheShopCutsceneWalksTheClerkToItsSpotThenPlaysTheFinalAnimation() {
		EnterShop();
		Play.Until("Welcome to the Corner Shop!");
		AnimatedSprite clerk = GameObject.Find("Clerk").GetComponent<AnimatedSprite>();
		Play.Next();
		Assert.Equal("walk", clerk.currentAnimation.m_Name);
		Assert.NotNull(clerk.GetComponent<MoveObject>());

		// Sixty-two frames bring the clerk to ClerkSpot, where its MoveObject is gone and idle
		// plays; the next line appears only after this.
		Play.Keys("wait 62");
		Assert.True(Vector3.Distance(GameObject.Find("ClerkSpot").transform.position, clerk.transform.position) < 1);
		Assert.Equal("idle", clerk.currentAnimation.m_Name);
		Assert.Null(clerk.GetComponent<MoveObject>());
		Assert.DoesNotContain("Milk is in", Program.Screen());
		Assert.Contains("Milk is in", Play.Until("(Space)"));
	}

	[Fact]
	public void GotoFromTheStoryLeavesTheRoomForTheNamedScene() {
		Play.Start();
		Game.trigger("combat_win");
		Play.Until("I give up!");
		Play.Next();
		Play.Until("Phew.");
		Play.Next();
		Play.Keys("wait 30");
		Assert.Equal("Credits", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void TheShopTuneEndsWithTheClerksSceneAndTheStreetsMusicComesBack() {
		EnterShop();
		// Two messages pass; then the third is answered with space alone, while the next test
		// presses down first to get the flyer branch.
		for (int n = 0; n < 2; n++) {
			Play.Until("(Space)");
			Play.Next();
		}
		Play.Until("(Space)");
		Play.Keys("space");
		Play.Until("I put it on the counter for you.");
		// ShopTune plays during the clerk's scene, and loading StreetDoor brings StreetMusic back
		// within two frames.
		Assert.Equal("ShopTune", Game.Instance.m_Music.m_AudioSource.clip.name);
		Play.Until("(Space)");
		Play.Next();
		RoomList.Instance.LoadPortal(GameObject.Find("Rooms").transform.Find("Street/StreetDoor"));
		Play.Keys("wait 2");
		Assert.Equal("StreetMusic", Game.Instance.m_Music.m_AudioSource.clip.name);
	}

	[Fact]
	public void NextNamedTitlesTheStepTriggersGoToTheCurrentQuestFirstAndAnUnknownQuestLeavesItRunning() {
		EnterShop();
		Dialogue main = Game.cutscene.m_Quests[0];
		for (int n = 0; n < 2; n++) {
			Play.Until("(Space)");
			Play.Next();
		}
		Play.Until("(Space)");
		// At this point the main quest's current step is pay, and its description is Pay at the
		// counter.
		Assert.Equal("pay", main.currentStep);
		Assert.Equal("Pay at the counter", main.currentStepDescription);
		Assert.Same(main, Game.cutscene.currentQuest);
		// An unknown quest name leaves the main quest current and still playing.
		Game.cutscene.startQuest("NoSuchQuest");
		Assert.Same(main, Game.cutscene.currentQuest);
		Assert.True(main.isPlaying);

		// Down then space picks the second choice, which leads to the flyer, the party dress and
		// then NightQuest.
		Play.Keys("down");
		Play.Keys("space");
		Play.Until("A party flyer");
		Play.Next();
		Assert.Equal("party", Game.player.getDress());
		Play.Until("How do I look?");
		Play.Next();
		Assert.Equal("NightQuest", Game.cutscene.currentQuest.name);
		Play.Keys("wait 5");

		// With NightQuest current, use_phone gets its line, not the Brain line the main quest
		// gives at the start.
		Game.trigger("use_phone");
		Assert.Contains("| The party starts at nine!", Play.Until("(Space)"));
	}

	[Fact]
	public void TShowsTheTaskTypedOutAndCUsesThePhone() {
		Play.Start();
		Play.Keys("wait 5");
		// At the start the task corner plays shake; t then types the task out letter by letter,
		// and a second t hides it.
		Assert.Equal("shake", Game.Instance.m_TaskUI.m_MochiCorner.currentAnimation.m_Name);
		string typing = Play.Keys("t");
		Assert.Contains("| B", typing);
		Assert.Contains("| Buy milk at the corner shop", Play.Keys("wait 60"));
		Assert.DoesNotContain("Buy milk", Play.Keys("t"));

		Play.Keys("c");
		Assert.Contains("? TRIGGER use_phone", Play.Log.ToString());
		Assert.Contains("| (portrait Brain)", Play.Until("Definitely not juice.*"));
	}

	[Fact]
	public void TestQuestAndQuestColliderFireOnce() {
		Play.Start();
		// The note is reached through its parent because GameObject.Find does not return inactive
		// objects.
		GameObject note = GameObject.Find("Notice").transform.Find("Note").gameObject;
		Play.Keys("wait 2");
		Assert.False(note.activeSelf);

		Game.trigger("use_phone");
		Play.Keys("wait 2");
		Assert.True(note.activeSelf);
		// Marking use_phone as already triggered does not fire the Notice again, so the log holds
		// one TRIGGERED line.
		Game.player.addKnotTriggered("use_phone");
		Play.Keys("wait 2");
		Assert.Equal(1, Play.Count("Notice TRIGGERED"));

		Play.Until("(Space)");
		Play.Next();
		Play.Next();
		// Moving onto Corner fires street_corner; walking back and forth over it later does not
		// fire it again.
		Game.player.transform.position = GameObject.Find("Corner").transform.position;
		Play.Until("Almost there...");
		Play.Next();
		Play.Keys("right 5");
		Play.Keys("left 5");
		Play.Keys("wait 30");
		Assert.Equal(1, Play.Count("TRIGGER street_corner"));
	}

	[Fact]
	public void QuestActionsPlaySoundsStartDialoguesFadeAndMoveThroughALocalPortal() {
		Play.Start();
		Play.Keys("wait 5");
		Play.StandBy("Radio");
		Play.Keys("space");
		Assert.True(GameObject.Find("RadioJingle").GetComponent<AudioSource>().isPlaying);
		Play.Until("weather turns to rain.");
		Play.Next();

		Play.StandBy("Bench");
		Play.Keys("space");
		AudioSource yawn = GameObject.Find("Yawn").GetComponent<AudioSource>();
		// The yawn is silent 10 frames after space and playing 12 frames later, so the bench
		// action waits before playing it.
		Play.Keys("wait 10");
		Assert.False(yawn.isPlaying);
		Play.Keys("wait 12");
		Assert.True(yawn.isPlaying);
		Play.Until("You sit down for a moment.");
		Play.Next();

		Play.StandBy("Alley");
		Play.Keys("space");
		Play.Until("Customers use the front door!");
		Assert.Equal("Shop", RoomList.currentRoom.name);
		// The alley's portal moves the player into Shop at (2090, -30, 0).
		Assert.Equal(new Vector3(2090, -30, 0), Play.PlayerAt);
	}
}
