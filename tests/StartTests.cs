/*
 * Checks the title and basic play in the town: typed title lines and the delayed load of the town,
 * walking speeds and the wall, signs and texts that open and close, sprite facing, depth and
 * camera bounds, a door fading into the shop, the debug toggle, and a fresh Game after the
 * credits. Each test starts afresh and reads the screen string returned after each key command.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests {
	[Fact]
	public void TitleTypesItsLinesWithAPauseAndEnterLoadsTown() {
		Play.Start(0);
		Play.Keys("wait 60");
		string typing = Play.Keys("wait 20");
		Assert.Contains("[   A SMAL   ]", typing);
		Assert.Contains("sounds: Letter x", typing);
		// "Somewhere,|" holds at the bar for 20 letters' time.
		Assert.Contains("[   SOMEWHERE,   ]", Play.Keys("wait 345"));
		Assert.Contains("[   SOMEWHERE,   ]", Play.Keys("wait 40"));
		Assert.Contains("[   SOMEWHERE, A PHONE BUZZES.   ]", Play.Keys("wait 300"));

		Play.Keys("enter");
		// After 140 frames the Title scene is still active, and only 20 frames later does the
		// screen report the town, so the load is delayed.
		Play.Keys("wait 140");
		Assert.Equal("Title", SceneManager.GetActiveScene().name);
		Assert.Contains("scene Town, room Street", Play.Keys("wait 20"));
	}

	[Fact]
	public void ArrowsWalkTheWallBlocksAndShiftTriplesTheSpeed() {
		Play.Start();
		Play.Keys("wait 5");
		Play.Keys("right 20");
		// Ten shifted frames then cover 45 units, from 30 down to -15, which is 4.5 units a frame.
		Assert.Equal(30, Play.PlayerAt.x, 2);

		Play.Keys("shift+left 10");
		Assert.Equal(-15, Play.PlayerAt.x, 2);

		Play.Keys("left 100");
		// After 100 frames of walking left, the player ends between -90 and -85, where the wall
		// stops them.
		Assert.InRange(Play.PlayerAt.x, -90, -85);
	}

	[Fact]
	public void SpaceAtTheSignShowsItsTextAndSpaceClosesIt() {
		Play.Start();
		Play.Keys("right 35");
		Play.Keys("space");
		string shown = Play.Keys("wait 60");
		Assert.Contains("| Corner Shop, open all night.", shown);
		Assert.Contains("| Sign", shown);

		Play.Keys("space");
		Assert.DoesNotContain("Corner Shop", Play.Keys("wait 3"));
		Assert.False(Game.Instance.m_Message.isVisible);

		// Walking down from (-40, -20) opens a text without pressing space.
		Game.player.transform.position = new Vector3(-40, -20, 0);
		Play.Keys("down 10");
		Assert.Contains("| *Splash. Great.*", Play.Until("(Space)"));
	}

	[Fact]
	public void ATextOpenedAgainTypesOutItsLetters() {
		Play.Start();
		Play.Keys("right 35");
		Play.Keys("space");
		Play.Until("(Space)");
		Play.Keys("space");
		Play.Keys("wait 5");
		// Reopening the sign returns a screen with neither the full text nor the prompt, so the
		// text types out again from its start.
		string reopened = Play.Keys("space");
		Assert.DoesNotContain("(Space)", reopened);
		Assert.DoesNotContain("Corner Shop, open all night.", reopened);
		Assert.Contains("| Corner Shop, open all night.", Play.Until("(Space)"));
	}

	[Fact]
	public void TheSpriteFacesItsWayRunsTheShopsStepsWinAndTheCameraStaysInTheRoom() {
		Play.Start();
		Play.Keys("wait 5");
		Play.Keys("left 10");
		Assert.Equal(-1, Game.player.transform.localScale.x);
		Assert.Equal("run", Game.player.m_AnimationNormal.currentAnimation.m_Name);
		Play.Keys("down 20");
		// Walking down for 20 frames sets the sprite's sorting order to 30 and the camera's x to
		// 8.
		Assert.Equal(30, Game.player.m_AnimationNormal.GetComponent<UpdateDepth>().m_SpriteRenderer.sortingOrder);
		Assert.Equal(8, Game.sceneCamera.transform.position.x, 2);
		Play.Keys("up 2");
		Play.Keys("wait 1");
		Assert.Equal("back", Game.player.m_AnimationNormal.currentAnimation.m_Name);

		// The drunk dress slows walking, so 20 frames right move only 10 units.
		Game.player.setDress("drunk");
		Vector3 start = Play.PlayerAt;
		Play.Keys("right 20");
		Assert.Equal(start.x + 10, Play.PlayerAt.x, 2);

		Transform shop = GameObject.Find("Rooms").transform.Find("Shop");
		shop.Find("ShopIntro").gameObject.SetActive(false);
		RoomList.Instance.LoadPortal(shop.Find("Shop"));
		Play.Keys("wait 2");
		Assert.Contains("sounds: ShopStep", Play.Keys("left 5"));
		Play.Keys("shift+right 60");
		// However far the player runs right, the camera's x ends at 2200 - 128.
		Assert.Equal(2200 - 128, Game.sceneCamera.transform.position.x, 2);
	}

	[Fact]
	public void ADoorFadesToTheShopAndFiresItsEnterTrigger() {
		Play.Start();
		Play.Keys("wait 5");
		// Twenty frames right from x 455 reach the door, the fade is already running, and 20
		// frames later the screen is dark.
		Game.player.transform.position = new Vector3(455, 0, 0);
		Assert.Contains("Door", Play.Keys("right 20"));
		Assert.True(Game.Instance.m_Effects.isFading);
		Assert.Contains("(the screen is dark)", Play.Keys("wait 20"));

		// The player arrives in Shop at (2000, 0), and the enter trigger is named after the scene
		// and the room.
		Assert.Contains("room Shop, player at (2000.00, 0.00)", Play.Keys("wait 30"));
		Assert.Contains("? TRIGGER enter_Town_Shop", Play.Log.ToString());
	}

	[Fact]
	public void F5TogglesTheDebugLabel() {
		Play.Start();
		Assert.Contains("GUI: DEBUG MODE", Play.Keys("f5"));
		Assert.DoesNotContain("DEBUG MODE", Play.Keys("f5"));
	}

	[Fact]
	public void CreditsReturnToTheTitleAndTheNextTownHasAFreshGame() {
		Play.Start();
		Game first = Game.Instance;
		SceneManager.LoadScene("Credits");
		Assert.Contains("THANK YOU FOR PLAYING", Play.Keys("wait 1"));

		Play.Keys("enter");
		Assert.Equal("Title", SceneManager.GetActiveScene().name);
		// Unity's == reports a destroyed object as null, so this shows the first Game was
		// destroyed when the title loaded.
		Assert.True(first == null);

		SceneManager.LoadScene(1);
		Play.Keys("wait 1");
		Assert.True(Game.Instance != null && Game.Instance != first);
		// After scene 1 reloads, exactly one Game exists.
		Assert.Single(Object.FindObjectsOfType<Game>());
	}
}
