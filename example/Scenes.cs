// The example's scenes: Unity would load these from the editor's scene files; here each is built in code,
// every object wired with just what its script reads. Art is blank placeholders.
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public static partial class Scenes {
	/// <summary>
	/// The data folder next to the executable; Asset reads every JSON and CSV file from here.
	/// </summary>
	static string s_Data = Path.Combine(AppContext.BaseDirectory, "data");

	/// <summary>
	/// Maps scene names to their builders; RoomTrigger targets elsewhere refer to "Town" by this
	/// name.
	/// </summary>
	public static void Register() {
		Engine.AddScene("Title", buildTitle);
		Engine.AddScene("Town", buildTown);
		Engine.AddScene("Loading", buildLoading);
		Engine.AddScene("Credits", buildCredits);
	}

	//==================================================== helpers

	static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, bool active = true) {
		// With no parent the object goes to the scene root; x and y are always local to the
		// parent.
		return place(new GameObject(name), parent, x, y, active);
	}

	static GameObject UI(string name, Transform parent, float x = 0, float y = 0, bool active = true) {
		// UI objects are created with a RectTransform from the start, so Text and Image components
		// and the rectTransform casts in Program find one.
		return place(new GameObject(name, typeof(RectTransform)), parent, x, y, active);
	}

	static GameObject place(GameObject go, Transform parent, float x, float y, bool active) {
		// Passing false keeps local values, and the local position is then set outright.
		// Activation comes last, after the parent and position are set.
		go.transform.SetParent(parent, false);
		go.transform.localPosition = new Vector3(x, y, 0);
		go.SetActive(active);
		return go;
	}

	static Text Label(string name, Transform parent, string text = "", float x = 0, float y = 0, bool active = true) {
		// A Text on a new UI object; the text defaults to empty, which Program's Shown treats as
		// nothing to print.
		Text label = UI(name, parent, x, y, active).AddComponent<Text>();
		label.text = text;
		return label;
	}

	static AudioSource Sound(string name, Transform parent, float length = 0.2f) {
		AudioSource source = Make(name, parent).AddComponent<AudioSource>();
		// The clip shares the object's name and defaults to 0.2 seconds; the console's sound log
		// prints this name.
		source.clip = new AudioClip { name = name, length = length };
		return source;
	}

	static Sprite Blank(string name) {
		// A sprite that carries only a name, so frames can be told apart by name.
		return new Sprite { name = name };
	}

	static BoxCollider2D Box(GameObject go, float width, float height, bool trigger) {
		// Returns the collider so that callers can set offsets or use it as a spawn zone.
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(width, height);
		box.isTrigger = trigger;
		return box;
	}

	/// <summary>Looping animations of two frames, then animations played once, "name:frames".</summary>
	static AnimatedSprite Frames(GameObject go, string looping, string once = "") {
		// A renderer is added only when neither an Image nor a SpriteRenderer exists, so UI
		// objects given an Image keep it.
		if (go.GetComponent<Image>() == null && go.GetComponent<SpriteRenderer>() == null) {
			go.AddComponent<SpriteRenderer>();
		}
		List<AnimatedSprite.AnimatedSpriteAnimation> animations = new List<AnimatedSprite.AnimatedSpriteAnimation>();
		foreach (string name in looping.Split(',')) {
			// Each looping name gets two frames at 8 FPS, for example "idle" gets idle0 and idle1.
			// Looping animations come before the one-shots in the array.
			animations.Add(new AnimatedSprite.AnimatedSpriteAnimation { m_Name = name, m_Loop = true, m_FPS = 8, m_Frames = new Sprite[] { Blank(name + "0"), Blank(name + "1") } });
		}
		// Empty entries are dropped, so the default empty string adds no one-shot animations.
		foreach (string entry in once.Split(',', StringSplitOptions.RemoveEmptyEntries)) {
			string[] parts = entry.Split(':');
			// "swing:10" gives ten frames, swing0 to swing9, and an entry with no colon gets 10
			// frames. One-shots run at 30 FPS and do not loop.
			Sprite[] frames = new Sprite[parts.Length > 1 ? int.Parse(parts[1]) : 10];
			for (int i = 0; i < frames.Length; i++) {
				frames[i] = Blank(parts[0] + i);
			}
			animations.Add(new AnimatedSprite.AnimatedSpriteAnimation { m_Name = parts[0], m_FPS = 30, m_Frames = frames });
		}
		AnimatedSprite sprite = go.AddComponent<AnimatedSprite>();
		sprite.m_Animations = animations.ToArray();
		return sprite;
	}

	/// <summary>An Animation with a default clip and more named clips, "name:seconds".</summary>
	static Animation Clips(GameObject go, string defaultClip, params string[] clips) {
		Animation animation = go.AddComponent<Animation>();
		// Each "name:seconds" entry is added under its own name, for example "liftOpen:0.5" gives
		// a 0.5-second clip. Parsing is culture-invariant, and an entry without a colon throws on
		// parts[1].
		foreach (string entry in clips) {
			string[] parts = entry.Split(':');
			animation.AddClip(new AnimationClip { name = parts[0], length = float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture) }, parts[0]);
		}
		// The default clip has no length and is not added with AddClip; a null name leaves the
		// Animation with no default clip.
		if (defaultClip != null) {
			animation.clip = new AnimationClip { name = defaultClip };
		}
		return animation;
	}

	static TextAsset Asset(string file) {
		// Reads the whole file and names the asset without its extension, so "MainQuest.json"
		// becomes "MainQuest"; a missing file makes ReadAllText throw.
		return new TextAsset(File.ReadAllText(Path.Combine(s_Data, file))) { name = Path.GetFileNameWithoutExtension(file) };
	}

	//==================================================== Title and Credits

	static void buildTitle() {
		GameObject title = Make("Title");
		TitleScreen screen = title.AddComponent<TitleScreen>();
		// The title's animation object is the title root itself, with "titleIntro" as its default
		// clip.
		screen.m_Animation = Clips(title, "titleIntro");
		screen.m_Label = Label("Intro", title.transform);
		screen.m_PressLabel = Label("Press", title.transform);
		screen.m_EraseLabel = Label("Erase", title.transform);
		screen.m_LetterSound = Sound("Letter", title.transform, 0.05f);
		// Two enter sounds, lasting 1 and 2 seconds.
		screen.m_EnterSound = new AudioSource[] { Sound("Enter", title.transform, 1), Sound("Chime", title.transform, 2) };
		// The "|" inside the second line is passed to TitleScreen as it stands.
		screen.m_Lines = new string[] { "A small town wakes up.", "Somewhere,| a phone buzzes." };
	}

	static void buildCredits() {
		GameObject credits = Make("Credits");
		// Credits builds only a component and two fixed labels, one of them 40 units below the
		// other.
		credits.AddComponent<Credits>();
		Label("Thanks", credits.transform, "THANK YOU FOR PLAYING");
		Label("Press", credits.transform, "Press Enter", 0, -40);
	}

	/// <summary>Loading holds the Game as each play scene does, so a load from the title finds one.</summary>
	static void buildLoading() {
		// Builds a full Game before the Loading component.
		buildGame();
		Make("Loading").AddComponent<Loading>();
	}

	//==================================================== Town

	static void buildTown() {
		// A Game kept from an earlier scene stays; the one built here destroys itself in its Awake.
		Game kept = Game.Instance ? Game.Instance : null;
		// A new Game is always built here, even when one was kept.
		Game game = buildGame();
		// The conditional above turns an instance that only tests false into a real null, because
		// ?? checks the reference and skips Unity's overloaded test.
		Game current = kept ?? game;
		// Rooms are wired to the Game that stays, so its quest list is the one searched for
		// MainQuest.
		buildRooms(current);
	}

	/// <summary>
	/// Builds the Game root with its camera, player, UI and managers, and stores each part in one
	/// Game field. The Cutscene and its quests must exist before buildRooms runs, because
	/// buildRooms looks up MainQuest through them.
	/// </summary>
	static Game buildGame() {
		GameObject root = Make("Game");
		Game game = root.AddComponent<Game>();

		// Every UI part below hangs under this canvas, which the camera shake also moves.
		GameObject canvas = UI("Canvas", root.transform);

		GameObject cameraObject = Make("Main Camera", root.transform);
		// The camera sits at z -10, behind the play plane at z 0.
		cameraObject.transform.localPosition = new Vector3(0, 0, -10);
		game.m_MainCamera = cameraObject.AddComponent<Camera>();
		game.m_CameraController = cameraObject.AddComponent<CameraController>();
		game.m_CameraController.m_ShakeUIRectTransform = canvas.GetComponent<RectTransform>();

		game.m_Player = buildPlayer(root.transform);
		game.m_Message = buildMessageWindow(canvas.transform);

		game.m_Tooltips = Make("Tooltips", canvas.transform).AddComponent<Tooltips>();
		game.m_Tooltips.m_TextTask = Label("TooltipTask", game.m_Tooltips.transform);

		game.m_Effects = UI("Effects", canvas.transform).AddComponent<Effects>();
		game.m_Effects.m_TravelFade = UI("Fade", game.m_Effects.transform, 0, 0, false).AddComponent<Image>();
		// The fade starts inactive and fully clear; Program reports darkness only while the fade
		// is active with alpha above 0.5.
		game.m_Effects.m_TravelFade.color = new Color(0, 0, 0, 0);
		game.m_Effects.m_AudioDoor = Sound("Door", game.m_Effects.transform, 0.5f);

		// The EventSystem starts inactive.
		game.m_EventSystem = Make("EventSystem", root.transform, 0, 0, false).AddComponent<EventSystem>();

		game.m_Music = Make("Music", root.transform).AddComponent<MusicManager>();
		game.m_Music.m_AudioSource = game.m_Music.gameObject.AddComponent<AudioSource>();
		// A 60-second default clip for the music manager.
		game.m_Music.m_DefaultMusic = new AudioClip { name = "DefaultMusic", length = 60 };

		game.m_Persistence = Make("Persistence", root.transform).AddComponent<PersistenceManager>();
		game.m_CombatUI = buildCombatUI(canvas.transform);

		game.m_Hints = UI("Hints", canvas.transform).AddComponent<Hints>();
		// All three hints start hidden, at the same spot 60 units up.
		Label("phone", game.m_Hints.transform, "Hint: press T to look at your phone", 0, 60, false);
		Label("shop", game.m_Hints.transform, "Hint: the shop is to the right", 0, 60, false);
		Label("counter", game.m_Hints.transform, "Hint: pay at the counter", 0, 60, false);

		game.m_Cutscene = Make("Cutscene", root.transform).AddComponent<Cutscene>();
		game.m_Cutscene.m_SoundPunch = Sound("Punch", game.m_Cutscene.transform, 1);
		game.m_Cutscene.m_SoundSlam = Sound("Slam", game.m_Cutscene.transform, 1);
		game.m_Cutscene.m_SoundDing = Sound("Ding", game.m_Cutscene.transform, 1);
		game.m_Cutscene.m_SoundShock = Sound("Shock", game.m_Cutscene.transform, 1);
		game.m_Cutscene.m_SoundOop = Sound("Oops", game.m_Cutscene.transform, 1);
		// MainQuest and NightQuest are built under the cutscene, in that order.
		game.m_Cutscene.m_Quests = buildQuests(game.m_Cutscene.transform);

		game.m_TaskUI = buildTaskUI(canvas.transform);
		game.m_Save = Make("Save", root.transform).AddComponent<SaveGame>();
		game.m_CarSkins = new Sprite[] { Blank("CarRed"), Blank("CarBlue"), Blank("CarYellow") };
		// Combat data is read from CombatData.csv in the data folder.
		game.m_CombatDataCSV = Asset("CombatData.csv");
		return game;
	}

	static Player buildPlayer(Transform parent) {
		GameObject go = Make("Player", parent);
		Box(go, 12, 6, true);
		Player player = go.AddComponent<Player>();
		player.m_WalkSound = Sound("Step", go.transform, 0.1f);
		// Seven outfits match the seven names; only index 0, Normal, starts active.
		AnimatedSprite[] outfits = new AnimatedSprite[7];
		string[] names = { "Normal", "PJ", "Towel", "Pizza", "Party", "Drunk", "DrunkFrown" };
		for (int i = 0; i < names.Length; i++) {
			GameObject outfit = Make(names[i], go.transform, 0, 0, i == 0);
			// Every outfit has the same five looping animations and its own depth sorter.
			outfits[i] = Frames(outfit, "idle,run,back,wait,bounce");
			outfit.AddComponent<UpdateDepth>();
		}
		// Depth sorting is taken from the Normal outfit only.
		player.m_Depth = outfits[0].GetComponent<UpdateDepth>();
		player.m_AnimationNormal = outfits[0];
		player.m_AnimationPJ = outfits[1];
		player.m_AnimationTowel = outfits[2];
		player.m_AnimationPizza = outfits[3];
		player.m_AnimationParty = outfits[4];
		player.m_AnimationDrunk = outfits[5];
		player.m_AnimationDrunkFrown = outfits[6];
		return player;
	}

	static MessageWindow buildMessageWindow(Transform canvas) {
		// The window starts hidden, and Program shows its texts only after something activates it.
		GameObject go = UI("Message", canvas, 0, 0, false);
		MessageWindow message = go.AddComponent<MessageWindow>();
		message.m_TextPanel = UI("TextPanel", go.transform).GetComponent<RectTransform>();
		message.m_Label = Label("Text", message.m_TextPanel);
		message.m_OptionsPanel = UI("Options", go.transform, 0, 0, false).GetComponent<RectTransform>();
		// The option template starts inactive at y -20 inside the options panel.
		GameObject option = UI("Option", message.m_OptionsPanel, 0, -20, false);
		message.m_OptionTemplate = option.AddComponent<TextOptionItem>();
		message.m_OptionTemplate.m_Text = option.AddComponent<Text>();
		message.m_OptionTemplate.m_RectTransform = option.GetComponent<RectTransform>();
		// Focus is a sibling of the option texts under the options panel, which is where Program's
		// Focused looks for it by name.
		message.m_OptionFocus = UI("Focus", message.m_OptionsPanel).GetComponent<RectTransform>();
		message.m_CharacterNamePanel = UI("NamePanel", go.transform).GetComponent<RectTransform>();
		message.m_CharacterName = Label("Name", message.m_CharacterNamePanel);
		message.m_Portrait = UI("Portrait", go.transform).GetComponent<RectTransform>();
		message.m_TalkingPortraits = new List<AnimatedSprite>();
		// Eight portraits start inactive, each an Image with talk and idle loops; Program lists
		// whichever are active.
		foreach (string name in new string[] { "Tris", "TrisWhisper", "TrisCry", "Brain", "TrisParty", "TrisPartyWhisper", "Robber", "Mochi" }) {
			GameObject portrait = UI(name, message.m_Portrait, 0, 0, false);
			portrait.AddComponent<Image>();
			message.m_TalkingPortraits.Add(Frames(portrait, "talk,idle"));
		}
		message.m_AudioLetter = Sound("Letter", go.transform, 0.03f);
		// The "(Space)" prompt starts hidden at (100, -60).
		message.m_More = Label("More", go.transform, "(Space)", 100, -60, false).rectTransform;
		message.m_BlackBottom = UI("BlackBottom", go.transform).GetComponent<RectTransform>();
		return message;
	}

	static UITask buildTaskUI(Transform canvas) {
		GameObject go = UI("Task", canvas);
		UITask task = go.AddComponent<UITask>();
		GameObject phone = UI("Phone", go.transform);
		// The phone's Animation has no default clip.
		task.m_Phone = Clips(phone, null);
		// The task text sits under the UITask object, so Program's Hidden leaves it out while the
		// phone is put away.
		task.m_TaskText = Label("TaskText", phone.transform);
		GameObject mochiPhone = UI("MochiPhone", phone.transform);
		mochiPhone.AddComponent<Image>();
		task.m_MochiPhone = Frames(mochiPhone, "idle,talk");
		GameObject corner = UI("MochiCorner", go.transform);
		corner.AddComponent<Image>();
		task.m_MochiCorner = Frames(corner, "idle,shake");
		task.m_MochiCornerAnimated = Clips(corner, null);
		task.m_AudioLetter = Sound("TaskLetter", go.transform, 0.03f);
		task.m_AudioTask = Sound("TaskReceived", go.transform, 0.5f);
		return task;
	}

	static CombatUI buildCombatUI(Transform canvas) {
		// The combat UI starts hidden.
		GameObject go = UI("CombatUI", canvas, 0, 0, false);
		CombatUI ui = go.AddComponent<CombatUI>();
		ui.m_EnemyDizzyBar = UI("DizzyBar", go.transform).AddComponent<Image>();
		ui.m_PlayerMomentumBar = UI("MomentumBar", go.transform).AddComponent<Image>();
		ui.m_PlayerSpecialBar = UI("SpecialBar", go.transform).AddComponent<Image>();
		ui.m_PlayerEnergyBar = UI("EnergyBar", go.transform).AddComponent<Image>();
		ui.m_PlayerHPLabel = Label("HP", go.transform);
		// The "special ready" glow and its label start hidden together.
		ui.m_HaruGlow = UI("SpecialReady", go.transform, 0, 0, false).AddComponent<Image>();
		Label("SpecialReadyText", ui.m_HaruGlow.transform, "SPECIAL READY (W)");
		ui.m_EnemyResolve = UI("EnemyResolve", go.transform);
		ui.m_Container = UI("Container", go.transform).GetComponent<RectTransform>();
		ui.m_DamagePopupContainer = UI("Popups", go.transform).GetComponent<RectTransform>();
		GameObject popup = UI("DamagePopup", ui.m_DamagePopupContainer, 0, 0, false);
		ui.m_DamagePopupTemplate = popup.AddComponent<Popup>();
		ui.m_DamagePopupTemplate.m_Text = popup.AddComponent<Text>();
		ui.m_DamagePopupTemplate.m_RectTransform = popup.GetComponent<RectTransform>();
		ui.m_EnemyDizzy = Label("Dizzy", go.transform, "DIZZY!", 0, 0, false).rectTransform;
		ui.m_CombatVictory = UI("Victory", go.transform, 0, 0, false).GetComponent<RectTransform>();
		ui.m_CombatVictory.gameObject.AddComponent<UICombatVictory>();
		Label("VictoryText", ui.m_CombatVictory, "VICTORY! Press Enter");
		ui.m_VictoryImage = UI("VictoryImage", ui.m_CombatVictory).AddComponent<Image>();
		ui.m_CombatGameOver = UI("GameOver", go.transform, 0, 0, false).GetComponent<RectTransform>();
		UICombatGameOver gameOver = ui.m_CombatGameOver.gameObject.AddComponent<UICombatGameOver>();
		Label("GameOverText", ui.m_CombatGameOver, "GAME OVER");
		// Retry sits at (-40, -20) and Title at (40, -20), both under the game-over panel.
		gameOver.m_MenuOptions = new Text[] { Label("Retry", ui.m_CombatGameOver, "Retry", -40, -20), Label("Title", ui.m_CombatGameOver, "Title", 40, -20) };
		// Focus starts on Retry's exact position under the same parent, so Focused marks Retry
		// with "> ".
		gameOver.m_MenuFocus = UI("Focus", ui.m_CombatGameOver, -40, -20).AddComponent<Image>();
		ui.m_PopupMomentumUp = Clips(UI("MomentumUp", go.transform, 0, 0, false), null);
		ui.m_PopupMomentumDown = Clips(UI("MomentumDown", go.transform, 0, 0, false), null);
		ui.m_PopupEnergyUp = Clips(UI("EnergyUp", go.transform, 0, 0, false), null);
		return ui;
	}
}
