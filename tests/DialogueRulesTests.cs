/*
 * Plays the town scene and checks how tags inside dialogue text drive the game: clearing the task,
 * playing sounds, switching portraits, placing the text panel and hiding hints, plus how speaker
 * names, colour spans and pause markers are parsed. Next only closes the message on screen, so the
 * order of Until and Next calls decides which line each assert sees.
 */
using UnityEngine;
using Xunit;

public class DialogueRulesTests {
	[Fact]
	public void TagsClearTheTaskPlayImpactSoundsAndPickPortraits() {
		Play.Start();
		Play.Keys("wait 5");
		Assert.Equal("Buy milk at the corner shop", Game.player.taskText);

		// Loading the shop portal directly skips walking to the door, and the shop's dialogue then
		// starts with no key pressed.
		RoomList.Instance.LoadPortal(GameObject.Find("Rooms").transform.Find("Shop/Shop"));
		Play.Until("Welcome");
		Game.trigger("pay");
		Play.Next();
		Play.Until("| That's two coins.");
		// Both the player's task and the tooltip copy must be empty, so the tag clears the task in
		// both places.
		Assert.Equal(string.Empty, Game.player.taskText);
		Assert.Equal(string.Empty, Game.Instance.m_Tooltips.task);
		Play.Next();
		Play.Until("| McRobberson");
		Assert.True(Game.cutscene.m_SoundSlam.isPlaying);
		Assert.True(GameObject.Find("Bell").GetComponent<AudioSource>().isPlaying);
		Play.Until("(Space)");
		Play.Next();
		Assert.Contains("| Hand over the milk!", Play.Until("(Space)"));
		Assert.True(Game.cutscene.m_SoundPunch.isPlaying);
		Play.Next();
		Assert.Contains("| (portrait TrisCry)", Play.Until("(Space)"));
		Play.Next();
		Assert.Contains("| (portrait Tris)", Play.Until("(Space)"));
		Assert.True(Game.cutscene.m_SoundShock.isPlaying);
	}

	[Fact]
	public void TextTopWhisperAndHintTagsPlaceTheMessage() {
		Play.Start();
		Play.Keys("wait 5");
		Assert.True(Game.Instance.m_Hints.transform.Find("shop").gameObject.activeSelf);
		Game.trigger("radio");
		Play.Until("(Space)");
		// A y of 36 is the placement the radio text asks for, while the whisper text at
		// street_corner gives -48.
		Assert.Equal(36, Game.Instance.m_Message.m_TextPanel.anchoredPosition.y);
		Assert.False(Game.Instance.m_Hints.transform.Find("shop").gameObject.activeSelf);
		Play.Next();

		Game.trigger("street_corner");
		Assert.Contains("| (portrait TrisWhisper)", Play.Until("(Space)"));
		Assert.Equal(-48, Game.Instance.m_Message.m_TextPanel.anchoredPosition.y);
	}

	[Fact]
	public void NamesColoursAndPausesAreParsedOutOfTheText() {
		Play.Start();
		MessageWindow message = Game.Instance.m_Message;
		// Mr_Lee is shown as Mr Lee, () holds the typing after ab, and *red:ef* becomes a colour
		// span.
		message.show("Mr_Lee: ab()cd *red:ef*");
		Assert.Equal("| Mr Lee", Play.Keys("wait 2").Split('\n')[1].Trim());
		// Twenty frames later only ab is typed, because the pause is holding; six frames more
		// bring c.
		string paused = Play.Keys("wait 20");
		Assert.Contains("| ab\n", paused);
		Assert.Contains("| abc", Play.Keys("wait 6"));
		Play.Keys("wait 20");
		Assert.Equal("abcd <color=red>ef</color><color=#00000000></color>", message.m_Label.text);

		// Customer is a speaker key shown under another name, Ted Tantrums.
		message.show("Customer: *yellow:hi* there");
		Play.Keys("space");
		Assert.Equal("<color=yellow>hi</color> there<color=#00000000></color>", message.m_Label.text);
		Assert.Equal("Ted Tantrums", message.m_CharacterName.text);

		message.show("Mr_Lee: ab\ncd");
		Play.Keys("space");
		Assert.Equal("ab\ncd<color=#00000000></color>", message.m_Label.text);
		Assert.Equal("Mr Lee", message.m_CharacterName.text);
	}
}
