using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the example's scenes afresh for a test and plays them as the console does.</summary>
static class Play {
	public static StringWriter Log;

	public static void Start(int scene = 1) {
		Engine.Reset();
		PlayerPrefs.DeleteAll();
		Loading.TARGET_SCENE = string.Empty;
		Loading.TARGET_PORTAL = string.Empty;
		Loading.s_PendingAutoSave = false;
		Loading.s_PendingAutoLoad = false;
		Game.debugMode = false;
		Log = new StringWriter();
		System.Console.SetOut(Log);
		Scenes.Register();
		Engine.LoadScene(scene);
		Engine.Step();
	}

	public static string Keys(string command) {
		Program.Run(command);
		return Program.Screen();
	}

	/// <summary>Steps frames until the screen shows the text; fails after the limit.</summary>
	public static string Until(string text, int frames = 600) {
		for (int n = 0; n < frames; n++) {
			string screen = Keys("wait 1");
			if (screen.Contains(text)) {
				return screen;
			}
		}
		throw new Xunit.Sdk.XunitException("never shown: " + text + "\n" + Program.Screen());
	}

	/// <summary>Steps frames until done holds; fails after the limit.</summary>
	public static void StepUntil(System.Func<bool> done, int frames = 600) {
		for (int n = 0; n < frames && !done(); n++) {
			Keys("wait 1");
		}
		Assert.True(done());
	}

	/// <summary>How often the log holds the text.</summary>
	public static int Count(string text) {
		return Regex.Matches(Log.ToString(), Regex.Escape(text)).Count;
	}

	/// <summary>Shows the rest of the message, then closes it.</summary>
	public static void Next() {
		Keys("space");
		Keys("wait 1");
		Keys("space");
		Keys("wait 3");
	}

	/// <summary>Places the player just left of an object.</summary>
	public static void StandBy(string name) {
		Game.player.transform.position = GameObject.Find(name).transform.position - new Vector3(12, 0, 0);
	}

	public static Vector3 PlayerAt { get { return Game.player.transform.position; } }
}
