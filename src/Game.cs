/*
 * Keeps one persistent Game object that gives other code static access to shared managers, the
 * camera, the player and the cutscene. Awake drops duplicates, survives scene loads and reads
 * numeric settings from a CSV, which setting() looks up by name. trigger passes an id to the
 * current quest's dialogue first and then to the current room's quest. F5 toggles an on-screen
 * debug label.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.SceneManagement;

public class Game : MonoBehaviour {

	public Camera m_MainCamera;
	public Player m_Player;
	public MessageWindow m_Message;
	public Tooltips m_Tooltips;
	public Effects m_Effects;
	public EventSystem m_EventSystem;
	public Sprite[] m_CarSkins;
	public MusicManager m_Music;
	public PersistenceManager m_Persistence;
	public CombatUI m_CombatUI;
	public TextAsset m_CombatDataCSV;
	public Hints m_Hints;
	public Cutscene m_Cutscene;
	public CameraController m_CameraController;
	public UITask m_TaskUI;
	public SaveGame m_Save;

	public static Game Instance = null;
	public static bool debugMode;

	Dictionary<string, float> m_Settings;

	public static Camera sceneCamera {
		
		get {
			return Instance.m_MainCamera;
		}
	}

	public static Cutscene cutscene {

		get {
			return Instance.m_Cutscene;
		}
	}

	public static Player player {

		get {
			return Instance.m_Player;
		}
	}

	void Awake () {

		// Any later Game destroys itself, so the first one stays in charge.
		if (Instance != null) {
			
			Destroy (gameObject);
			return;
		}

		Debug.Log ("GAME INSTANCE AWAKE ===========");

		Cursor.visible = false;

		Instance = this;

		m_EventSystem.gameObject.SetActive (true);

		DontDestroyOnLoad (gameObject);

		m_Settings = new Dictionary<string, float> ();
		parseCSV (m_CombatDataCSV, m_Settings);
	}

	void parseCSV(TextAsset csv, Dictionary<string, float> settings) {

		string[] lines = csv.text.Split('\n');

		// Row 0 is a header. Each later row is name,value, with the value parsed in invariant
		// culture so a dot is the decimal mark.
		for (int i = 1; i < lines.Length; ++i) {
		
			string[] elements = lines [i].Split (',');

			if (!string.IsNullOrEmpty (elements [0])) {
			
				// The first value for a name is kept, and later duplicates are only logged.
				if (settings.ContainsKey (elements [0])) {
					
					Debug.LogError ("DUPLICATE SETTING " + elements [0]);

				} else {
					
					settings.Add (elements [0], float.Parse(elements [1], CultureInfo.InvariantCulture));
				}
			}	
		}
	}

	public static float setting(string settingName) {
		
		if (!Instance.m_Settings.ContainsKey (settingName)) {

			Debug.LogError ("MISSING SETTING " + settingName);

			// A missing setting reads as 0, so callers get zero rather than an exception.
			return 0;

		} else {
			
			return Instance.m_Settings [settingName];
		}

	}

	public static void trigger(string id) {

		Instance._trigger (id);
	}
		

	public void _trigger(string id) {

		Debug.Log ("? TRIGGER " + id);

		if (cutscene.currentQuest != null)
		{
			// The current quest wins when the id is one of its knots or its current step;
			// otherwise the room's quest is tried.
			if (cutscene.currentQuest.containsTrigger (id) || cutscene.currentQuest.currentStep == id)
			{
				Debug.Log ("trigger STEP " + id);

				cutscene.currentQuest.StartDialogue (id);

				return;
			}
		}
			
		if (RoomList.currentRoom && RoomList.currentRoom.m_Quest && RoomList.currentRoom.m_Quest.containsTrigger (id))
		{
			RoomList.currentRoom.m_Quest.StartDialogue (id);
			return;
		}		
	}

	void Update() {

		if (Input.GetKeyDown(KeyCode.F5))
		{
			debugMode = !debugMode;
		}
	}
		
	void OnGUI() {
		
		if (debugMode) {
			GUI.Label (new Rect (10, 10, 100, 20), "DEBUG MODE");
		}
	}

}
