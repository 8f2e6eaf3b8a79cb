using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

// Shared by the job tests: starts the game as the start program does, on a fresh data folder, and plays it as a player does (UnityEngine.Host).
public static class Play {
	public static void Start(string scene = "Main") {
		Engine.Reset();
		Device.Clear();
		Engine.dataPath = Path.Combine(Path.GetTempPath(), "shopkeeper-test-" + Path.GetRandomFileName());
		SceneManager.LoadScene(scene);
		Host.Frames(10);
	}

	// title screen: New shop, first slot, the difficulty `right` steps right of normal (negative: left), start
	public static void NewShop(int right = 0) {
		Start();
		Host.Key("Return");
		Host.Key("DownArrow");
		Host.Key("Return");
		Host.Click("accept");
		for (int i = 0; i < System.Math.Abs(right); i++) Host.Key(right > 0 ? "RightArrow" : "LeftArrow");
		Host.Click("accept");
		Host.Frames(30);
	}
}
