using System.IO;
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

	public static Vector3 PlayerAt { get { return Game.player.transform.position; } }
}
