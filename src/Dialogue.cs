/*
 * Runs one Ink story as in-game dialogue, feeding it line by line to the message window. Start
 * builds the story once, restores its saved state and caches its knot list. StartDialogue or an
 * interaction then sets it playing, and Update continues the story whenever the message window, or
 * a pending cutscene pass, allows. handleMessage turns each line's tags into task updates, sounds,
 * camera effects, hints and portraits before showing it. The story state is saved under the
 * asset's name when the object is destroyed, if it was ever triggered.
 */
using UnityEngine;
using Ink.Runtime;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class Dialogue : MonoBehaviour {

	public TextAsset m_InkJSONAsset;
	public Interactible m_Interactible;
	public bool m_AutoStart = false;
	public string m_AutoStartKnot = string.Empty;
	public string currentStep {get;set;}
	public string currentStepDescription {get;set;}

	Story m_Story;
	bool m_IsPlaying;
	Regex NewTaskRE = new Regex("^Task: (.*)$");
	Regex PortraitRE = new Regex("^portrait\\(([^\\)]+)\\)$");

	bool m_Triggered = false;
	bool m_CutscenePendingPass;

	Regex REtitle = new Regex("^title\\(([^\\)]+)\\)$");

	//when true, display message at the top
	bool m_TopText;

	//currently displayed knot
	string m_CurrentKnot;
	List<string> m_Knots;

	// Use this for initialization
	void Awake () {

		if (m_Interactible != null) {
			// Interacting with the linked object starts the dialogue from the story's current
			// position.
			m_Interactible.onInteractCallback = OnInteracted;
		}
	}

	void Start() {
		
		if (m_Story == null) {
		
			m_Story = new Story (m_InkJSONAsset.text);
			Load ();

			Game.Instance.m_Cutscene.setStoryHandlers (m_Story);

			m_Knots = m_Story.getKnots ();
		}

		if (m_AutoStart) {

			if (!string.IsNullOrEmpty (m_AutoStartKnot)) {
				// An autostart knot already recorded as triggered is not replayed. An empty knot
				// starts the dialogue without choosing a path.
				if (Game.Instance.m_Player.knotTriggered (m_AutoStartKnot)) {
					return;	
				}
			}

			StartDialogue(m_AutoStartKnot);
		}
	}

	void OnInteracted() {

		Debug.Log ("START DIALOGUE " + name);

		StartDialogue();
	}

	public bool loaded {

		get { return m_Knots != null; }
	}
		
	public void nextQuestStep(string name = null) {
		
		int index = m_Knots.IndexOf (m_CurrentKnot);

		string nextStepKnot;

		if (string.IsNullOrEmpty (name)) {

			// With no name, the next step is the knot listed after the current one, so a current
			// knot at index 2 gives the knot at index 3.
			nextStepKnot = m_Knots [index + 1];

		} else {

			nextStepKnot = name;
		}

		currentStep = nextStepKnot;

		currentStepDescription = nextStepKnot;

		List<string> tags = m_Story.TagsForContentAtPath (nextStepKnot);

		for (int i = 0; i < tags.Count; ++i) {

			// A title(...) tag replaces the description with its text; if there are several, the
			// last one wins.
			if (REtitle.IsMatch (tags [i])) {

				Match m = REtitle.Match (tags [i]);
				currentStepDescription = m.Groups [1].Value;
			}
		}
	}

	public bool containsTrigger(string triggerName) {
	
		return m_Knots.Contains (triggerName);
	}

	public bool isPlaying
	{
		get {
			return m_IsPlaying;
		}
	}

	public void StartDialogue(string knot = null) {

		m_Triggered = true;
		m_IsPlaying = true;
			
		Debug.Log ("DIALOGUE START " + name);

		Game.Instance.m_Cutscene.currentDialogue = this;	

		if (!string.IsNullOrEmpty (knot)) {
			
			//knot can be triggered only once
			Game.Instance.m_Player.addKnotTriggered(knot);

			m_Story.ChoosePathString (knot);	
		}

		m_TopText = false;

		m_CurrentKnot = knot;
	}

	public void Stop() {	

		Debug.Log(name + " STOP");

		m_IsPlaying = false;
		m_CutscenePendingPass = false;
		m_TopText = false;
	}

	// Update is called once per frame
	void Update () {

		if (m_IsPlaying)
		{
			//if dialog is waiting for pass

			bool canContinue = false;

			if (m_CutscenePendingPass) {

				// After a <pass> line, the story waits for the cutscene and any camera pan instead
				// of the message window.
				canContinue = !Game.Instance.m_Cutscene.isWaiting && !Game.Instance.m_CameraController.isPanInProgress();

			} else {

				canContinue = !Game.Instance.m_Message.showingMessage;
			}

			if (canContinue)
			{

				// The option picked in the message window is applied before continuing, and
				// currentChoices maps that position to the story's choice index.
				if (m_Story.currentChoices.Count > 0 && Game.Instance.m_Message.selectedOption != -1) {

					int optionIndex = m_Story.currentChoices [Game.Instance.m_Message.selectedOption].index;
					m_Story.ChooseChoiceIndex (optionIndex);
				}

				if (m_Story.canContinue)
				{
					// Only one story line is taken per frame.
					string text = m_Story.Continue ();

					//skip empty strings
					if (!string.IsNullOrEmpty(text) || m_Story.currentChoices.Count > 0)
					{
						handleMessage (text);
					}
				}
				else
				{
					// When the story runs out, the dialogue ends and releases the cutscene's
					// current dialogue.
					m_IsPlaying = false;
					Game.Instance.m_Cutscene.currentDialogue = null;
					m_TopText = false;
				}
			}
		}
	}

	void handleMessage(string message) {

		List<string> choices = null;

		if (m_Story.currentTags.Contains ("taskdone")) {
			Game.Instance.m_Player.taskText = string.Empty;
			Game.Instance.m_Tooltips.showTask(string.Empty);
			Game.Instance.m_TaskUI.OnTaskCompleted();
		}

		if (m_Story.currentTags.Contains ("wobbleStart")) {
			Game.Instance.m_CameraController.wobble = true;
		}
		if (m_Story.currentTags.Contains ("wobbleStop")) {
			Game.Instance.m_CameraController.wobble = false;
		}

		if (m_Story.currentTags.Contains ("texttop")) {			
			m_TopText = true;
		}

		AudioSource impactSound = null;

		// Later checks overwrite earlier ones, so with several sound tags oops wins, then shock,
		// ding, slam and intense.
		if (m_Story.currentTags.Contains ("intense")) {
			impactSound = Game.Instance.m_Cutscene.m_SoundPunch;
		}

		if (m_Story.currentTags.Contains ("slam")) {
			impactSound = Game.Instance.m_Cutscene.m_SoundSlam;
		}

		if (m_Story.currentTags.Contains ("ding")) {
			impactSound = Game.Instance.m_Cutscene.m_SoundDing;
		}
		if (m_Story.currentTags.Contains ("shock")) {
			impactSound = Game.Instance.m_Cutscene.m_SoundShock;
		}
		if (m_Story.currentTags.Contains ("oops")) {
			impactSound = Game.Instance.m_Cutscene.m_SoundOop;
		}

		// Any impact sound also shakes the camera.
		if (m_Story.currentTags.Contains ("shake") || impactSound != null) {
			Game.Instance.m_CameraController.shake ();
		}			

		if (impactSound != null) {			
			
			impactSound.Play ();
		}	

		Match match = NewTaskRE.Match (message);

		bool newTaskReceived = false;

		// A line of the form "Task: X" sets X as the task and is not shown as a message.
		if (match.Success) {

			Game.Instance.m_Player.taskText = match.Groups [1].Value;
			message = Game.Instance.m_Player.taskText;
			Game.Instance.m_Tooltips.showTask (message);
			Game.Instance.m_TaskUI.OnTaskReceived ();

			newTaskReceived = true;

		} else {

			if (m_Story.currentChoices.Count > 0) {

				choices = new List<string> ();

				for (int i = 0; i < m_Story.currentChoices.Count; ++i) {

					Choice choice = m_Story.currentChoices [i];
					choices.Add (choice.text.Trim ());
				}
			}

			Debug.Log (name + " Dialogue " + message);
		}

		//set hint
		string hint = m_Story.currentTags.Find (x => x.StartsWith ("hint"));

		if (hint != null)
		{
			// Drops the first five characters, the word hint plus one separator. When there is no
			// hint tag, the hint display is cleared.
			hint = hint.Substring(5);
			Game.Instance.m_Hints.Show (hint);
		}
		else
		{
			Game.Instance.m_Hints.Show (null);
		}

		m_CutscenePendingPass = false;

		if (newTaskReceived)
		{
			//ignore text
		} 
		else
		if (message.Contains("<pass>"))
		{
			// Text containing <pass> is not shown; Update then waits for the cutscene.
			m_CutscenePendingPass = true;
			Debug.Log("WAIT FOR PASS TO END");
		}
		else
		{
			//set portrait

			string portraitName = null;

			string portrait = m_Story.currentTags.Find (x => PortraitRE.IsMatch (x));

			if (portrait != null) {
				Match m = PortraitRE.Match (portrait);
				portraitName = m.Groups[1].Value;
			}

			// Without a portrait(...) tag, the whisper and cry tags pick fixed portraits, with
			// whisper checked first.
			if (string.IsNullOrEmpty (portraitName) && m_Story.currentTags.Contains ("whisper")) {
				portraitName = "TrisWhisper";	
			}

			if (string.IsNullOrEmpty (portraitName) && m_Story.currentTags.Contains ("cry")) {
				portraitName = "TrisCry";	
			}

			Game.Instance.m_Message.show (message, choices, m_TopText, portraitName);	
		}
	}

	void OnDestroy() {

		// Only a dialogue that has started saves, so untouched stories keep their stored state.
		if (m_Triggered) {
			Save ();
		}
	}

	public void Save() {

		string state = m_Story.state.ToJson ();

		Game.Instance.m_Persistence.setValue (m_InkJSONAsset.name, state);

		Debug.Log ("SAVE " + m_InkJSONAsset + " " +state);
	}

	public void Load()
	{
		string state = Game.Instance.m_Persistence.getString (m_InkJSONAsset.name);

		// Nothing is loaded when no state was stored, which leaves the story at its start.
		if (!string.IsNullOrEmpty (state)) {
		
			Debug.Log ("LOAD " + m_InkJSONAsset.name + " " + state);

			m_Story.state.LoadJson (state);
		}
	}
}
