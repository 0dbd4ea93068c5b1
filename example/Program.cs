// The example's console: plays the game from standard input and prints what a player would see.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public static class Program {
	/// <summary>
	/// Names of the sounds played since the last Screen call; Screen counts them and then empties
	/// the list.
	/// </summary>
	static List<string> s_Sounds = new List<string>();

	static Program() {
		// Set in the static constructor so that every sound played from the first scene load on is
		// recorded by its object's name.
		AudioSource.played = x => s_Sounds.Add(x.name);
	}

	/// <summary>
	/// Registers the scenes, loads scene 0 and then reads commands until the input ends. Blank
	/// lines and lines starting with "#" are skipped without an echo or a step; every other line is
	/// echoed, run, and followed by the screen.
	/// </summary>
	public static void Main() {
		Scenes.Register();
		Engine.LoadScene(0);
		Console.WriteLine("Commands: keys joined by '+' and frames to hold them (right 30, shift+left 10, space, enter, up, down, t, c, a, s, w, f5, alt), or wait N.");
		string line;
		while ((line = Console.ReadLine()) != null) {
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) {
				continue;
			}
			Console.WriteLine("> " + line);
			Run(line);
			Console.Write(Screen());
		}
	}

	/// <summary>Holds the keys of one command for its frames, then lets go.</summary>
	public static void Run(string command) {
		// For "shift+left 10", parts are ["shift+left", "10"], so frames is 10 and the keys are
		// LeftShift and LeftArrow. "space" alone holds for 1 frame. A count that is not a number
		// makes int.Parse throw, and Main does not catch it.
		string[] parts = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		int frames = parts.Length > 1 ? int.Parse(parts[1]) : 1;
		List<KeyCode> keys = new List<KeyCode>();
		// "wait N" holds no keys, so it only lets N frames pass.
		if (parts[0] != "wait") {
			foreach (string key in parts[0].Split('+')) {
				keys.Add(Key(key));
			}
		}
		// Keys are held for the frames and then released by Hold with no arguments, so no key
		// carries over into the next command.
		Input.Hold(keys.ToArray());
		Engine.Step(frames);
		Input.Hold();
	}

	static KeyCode Key(string name) {
		// These are short names for keys whose KeyCode names differ. Any other name is parsed
		// ignoring case, so "f5" gives F5 and "t" gives T, and an unknown name throws from
		// Enum.Parse.
		switch (name.ToLowerInvariant()) {
			case "left": return KeyCode.LeftArrow;
			case "right": return KeyCode.RightArrow;
			case "up": return KeyCode.UpArrow;
			case "down": return KeyCode.DownArrow;
			case "shift": return KeyCode.LeftShift;
			case "alt": return KeyCode.LeftAlt;
			case "enter": return KeyCode.Return;
		}
		return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
	}

	/// <summary>The visible texts (text drawn transparent left out), GUI labels, sounds since the last
	/// command, the room, the player's position, the camera's x and the music with its pitch.</summary>
	public static string Screen() {
		// Lines come in a fixed order: texts, portraits, the fade, fights, GUI labels, sounds, and
		// last the location line.
		List<string> lines = new List<string>();
		foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>()) {
			string shown = Shown(text);
			if (shown.Length > 0) {
				// "> " marks the one text that Focused finds under the active Focus marker.
				lines.Add("  | " + (Focused(text) ? "> " : "") + shown);
			}
		}
		Game game = Game.Instance;
		// Portraits are listed only while the message window is visible and its portrait holder is
		// active.
		if (game && game.m_Message.isVisible && game.m_Message.m_Portrait.gameObject.activeSelf) {
			foreach (AnimatedSprite portrait in game.m_Message.m_TalkingPortraits) {
				if (portrait.gameObject.activeSelf) {
					lines.Add("  | (portrait " + portrait.name + ")");
				}
			}
		}
		// The fade counts as dark only once its alpha is above one half.
		if (game && game.m_Effects.m_TravelFade.gameObject.activeSelf && game.m_Effects.m_TravelFade.color.a > 0.5f) {
			lines.Add("  (the screen is dark)");
		}
		foreach (Combat combat in UnityEngine.Object.FindObjectsOfType<Combat>()) {
			lines.Add("  " + Fight(combat));
		}
		foreach (string label in Engine.guiLabels) {
			lines.Add("  GUI: " + label);
		}
		if (s_Sounds.Count > 0) {
			List<string> heard = new List<string>();
			// Distinct keeps the order in which sounds were first heard, so [Step, Step, Door]
			// prints "Step x2, Door".
			foreach (string name in s_Sounds.Distinct()) {
				int n = s_Sounds.Count(x => x == name);
				heard.Add(n > 1 ? name + " x" + n : name);
			}
			lines.Add("  sounds: " + string.Join(", ", heard));
			// Clearing here makes each report cover only the sounds since the previous one.
			s_Sounds.Clear();
		}
		string where = "  scene " + SceneManager.GetActiveScene().name;
		if (RoomList.Instance && RoomList.currentRoom) {
			where += ", room " + RoomList.currentRoom.name;
		}
		if (game && game.m_Player.gameObject.activeInHierarchy) {
			where += ", player at " + (Vector2)game.m_Player.transform.position;
		}
		if (game) {
			AudioSource music = game.m_Music.m_AudioSource;
			where += string.Format(System.Globalization.CultureInfo.InvariantCulture, ", camera x {0:F2}", game.m_MainCamera.transform.position.x);
			where += music.clip ? string.Format(System.Globalization.CultureInfo.InvariantCulture, ", music {0} (pitch {1:F2})", music.clip.name, music.pitch) : string.Empty;
		}
		lines.Add(where);
		return string.Join("\n", lines) + "\n";
	}

	/// <summary>
	/// Both arrays are index-aligned with the tile order and the enemy positions set up in
	/// buildFight.
	/// </summary>
	static readonly string[] s_Tiles = { "up", "right", "down", "left" };
	static readonly string[] s_Rows = { "high", "middle", "low" };

	/// <summary>The arena as a player sees it: the tiles' colours, where both fighters stand, the meters.</summary>
	static string Fight(Combat combat) {
		string tiles = string.Empty;
		for (int i = 0; i < 4; i++) {
			AnimatedSprite tile = combat.m_Tiles[i].m_Animation;
			// A tile that is not playing is printed as "idle" and its current animation name is
			// not read.
			tiles += s_Tiles[i] + "=" + (tile.isPlaying ? tile.currentAnimation.m_Name : "idle") + " ";
			// The bonus is tied to a tile only when the two positions are exactly equal.
			if (combat.m_Bonus.gameObject.activeSelf && combat.m_Bonus.transform.position == combat.m_Tiles[i].transform.position) {
				tiles += "(bonus " + combat.m_Bonus.kind + ") ";
			}
		}
		return string.Format(System.Globalization.CultureInfo.InvariantCulture,
			"fight: tiles {0}| you on {1} ({2}) | robber {3} ({4}) | energy {5:F0} momentum {6:F0} special {7:F0}",
			tiles, s_Tiles[combat.m_Player.currentTile], combat.m_Player.state, s_Rows[combat.m_Enemy.currentPosition], combat.m_Enemy.state,
			combat.energy, combat.momentum, combat.special);
	}

	public static string Shown(Text text) {
		if (!text.enabled || text.color.a <= 0 || Hidden(text.transform)) {
			return string.Empty;
		}
		// The first pattern deletes a whole color span, content included, when its eight-digit hex
		// colour ends in 00, which is zero alpha. Singleline lets a span cross newlines, and the
		// lazy .*? stops at the first </color>. The second pattern strips the remaining colour
		// tags but keeps their text, so "Hi <color=#ff000000>x</color>" becomes "Hi".
		string shown = Regex.Replace(text.text, "<color=#[0-9a-fA-F]{6}00>.*?</color>", string.Empty, RegexOptions.Singleline);
		shown = Regex.Replace(shown, "</?color[^>]*>", string.Empty);
		// Newlines become " / " so that each text fits on one output line.
		return shown.Replace("\n", " / ").Trim();
	}

	/// <summary>The phone's text is off screen while the phone is put away.</summary>
	static bool Hidden(Transform t) {
		// Walks from the text up to the root; any ancestor UITask that is not visible hides the
		// text.
		for (; t != null; t = t.parent) {
			UITask task = t.GetComponent<UITask>();
			if (task != null && !task.visible) {
				return true;
			}
		}
		return false;
	}

	/// <summary>An option next to the active "Focus" marker.</summary>
	static bool Focused(Text text) {
		Transform parent = text.transform.parent;
		Transform focus = parent == null ? null : parent.Find("Focus");
		// A text counts as focused when a sibling named "Focus" is active, is not the text itself,
		// and sits within 0.5 units of the text's anchored position.
		return focus != null && focus.gameObject.activeInHierarchy && focus != text.transform
			&& Vector2.Distance(((RectTransform)focus).anchoredPosition, text.rectTransform.anchoredPosition) < 0.5f;
	}
}
