/*
 * Saves through a portal and then continues from that save on the title screen, and checks that
 * talking to a neighbour puts it into the save. The save is JSON read from PlayerPrefs under
 * SaveGame.SAVE_KEY. Its persistence keys and values are two parallel arrays, and the asserts rely
 * on their order.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SaveTests {
	[Fact]
	public void APortalToAnotherSceneSavesAndTheTitleContinuesFromTheSave() {
		Play.Start();
		Play.Keys("wait 5");
		Game.Instance.m_Persistence.setValue("coins", "2");
		Game.cutscene.startQuest("NightQuest");
		Play.Keys("wait 5");
		Game.player.setDress("pj");
		// Starting 15 units right of the bus stop, ten frames of walking left carry the player
		// into its portal, and the 40-frame wait lets the save finish.
		Game.player.transform.position = GameObject.Find("BusStop").transform.position + new Vector3(15, 0, 0);
		Play.Keys("left 10");
		Play.Keys("wait 40");

		SaveGame.SaveData data = JsonUtility.FromJson<SaveGame.SaveData>(PlayerPrefs.GetString(SaveGame.SAVE_KEY));
		Assert.Equal("Town", data.TARGET_SCENE);
		Assert.Equal("StreetDoor", data.TARGET_PORTAL);
		Assert.Equal("Find the party at the station", data.task);
		Assert.Equal("pj", data.playerDress);
		Assert.Equal("NightQuest", data.questActive);
		Assert.Equal(new string[] { "coins", "MainQuest", "NightQuest" }, data.persistenceKeys);
		Assert.Equal("2", data.persistenceValues[0]);
		// persistenceValues[2] pairs with persistenceKeys[2], which is NightQuest.
		Assert.Contains("\"ended\":true", data.persistenceValues[2]);

		// A second run: the title finds the save and continues from it.
		string save = PlayerPrefs.GetString(SaveGame.SAVE_KEY);
		// Play.Start deletes all PlayerPrefs, so the save copied above is written back after the
		// title scene loads.
		Play.Start(0);
		PlayerPrefs.SetString(SaveGame.SAVE_KEY, save);
		// The title's text is fully typed after about 765 frames, so 780 frames come before enter
		// is pressed.
		Play.Keys("wait 780");
		Play.Keys("enter");
		Play.StepUntil(() => SceneManager.GetActiveScene().name == "Town");
		Play.Keys("wait 3");
		Assert.Equal("NightQuest", Game.cutscene.currentQuest.name);
		Play.Keys("wait 30");
		Assert.Equal("pj", Game.player.getDress());
		Assert.Equal("Find the party at the station", Game.player.taskText);
		Assert.Equal("2", Game.Instance.m_Persistence.getValue("coins"));
		// Saving the main quest again gives the stored string, which shows its state was restored
		// exactly.
		Game.cutscene.m_Quests[0].Save();
		Assert.Equal(data.persistenceValues[1], Game.Instance.m_Persistence.getValue("MainQuest"));
		Assert.Equal("Street", RoomList.currentRoom.name);
		Assert.Equal(GameObject.Find("StreetDoor").transform.position, Play.PlayerAt);
		Assert.Contains("| The station is past the shop.", Play.Until("(Space)"));
	}

	[Fact]
	public void ASaveOnLeavingTheTownHoldsTheStoryOfANeighbourTalkedTo() {
		Play.Start();
		Play.Keys("wait 30");
		Play.StandBy("Neighbour");
		Play.Keys("space");
		Play.Until("(Space)");
		// Firing the trigger leaves the town, and StepUntil waits for a save to exist rather than
		// for a fixed count of frames.
		GameObject.Find("BusStop").GetComponent<RoomTrigger>().Trigger();
		Play.StepUntil(() => SaveGame.HasSave());

		SaveGame.SaveData data = JsonUtility.FromJson<SaveGame.SaveData>(PlayerPrefs.GetString(SaveGame.SAVE_KEY));
		Assert.Contains("Neighbour", data.persistenceKeys);
	}
}
