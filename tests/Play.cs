using System;
using System.IO;
using NUnit.Framework;
using NUnit.Framework.Interfaces;
using UnityEngine;
using UnityEngine.SceneManagement;

// Shared by the job tests: starts the game as the start program does, on a fresh data folder, and plays it as a player does (UnityEngine.Host).
public static class Play
{
    public static void Start(string scene = "Main")
    {
        Engine.Reset();
        Device.Clear();
        // A random folder name under the temp path, so each Start begins with no saves or settings
        // from an earlier test; Restart keeps this path, so saves and settings carry over.
        Engine.dataPath = Path.Combine(Path.GetTempPath(), "shopkeeper-test-" + Path.GetRandomFileName());
        SceneManager.LoadScene(scene);
        Host.Frames(10);
    }

    // a new run of the start program on the same data folder (saves and settings kept)
    public static void Restart()
    {
        Engine.Reset();
        Device.Clear();
        SceneManager.LoadScene("Main");
        Host.Frames(10);
    }

    // the errors and exceptions logged while `play` runs
    public static System.Collections.Generic.List<string> Errors(Action play)
    {
        var errors = new System.Collections.Generic.List<string>();
        // Only errors and exceptions are collected; warnings and plain log lines are ignored.
        Application.LogCallback onLog = (message, stack, type) => { if (type == LogType.Error || type == LogType.Exception) errors.Add(message); };
        Application.logMessageReceived += onLog;
        // The handler comes off in finally, so a throwing `play` still stops collecting and later
        // tests' logs never land in this list.
        try { play(); } finally { Application.logMessageReceived -= onLog; }
        return errors;
    }

    // title screen: New shop, first slot, the difficulty `right` steps right of normal (negative: left), start
    public static void NewShop(int right = 0)
    {
        Start();
        Host.Key("Return");
        Host.Key("DownArrow");
        Host.Key("Return");
        Host.Click("accept");
        // Presses |right| arrows, the sign picking the side: -3 is three LeftArrow presses, 0
        // presses none and keeps normal.
        for (int i = 0; i < Math.Abs(right); i++) Host.Key(right > 0 ? "RightArrow" : "LeftArrow");
        Host.Click("accept");
        Host.Frames(30);
    }

    // the end of the buy flow (MenuOptions.PlaceFurniture + Player placement): a paid piece standing at `at`, placed
    public static T Place<T>(string id, Vector3 at) where T : ShopObject
    {
        Furniture f = GameManager.Game.Furniture["furniture"][id];
        T obj = UnityEngine.Object.Instantiate(f.prefab).GetComponent<T>();
        // The piece gets a DeepCopy of the catalogue entry, not the entry itself.
        obj.furniture = f.DeepCopy();
        obj.transform.position = at;
        // Listeners go on before onPlaced is invoked, so that invocation reaches them.
        obj.AddListeners();
        obj.paidFor = true;
        obj.interactable.onPlaced.Invoke();
        return obj;
    }
}

// On a fixture of job tests: after each test no game is left running for the next one (scenes, time scale, held input).
[AttributeUsage(AttributeTargets.Class)]
public class PlayFixtureAttribute : Attribute, ITestAction
{
    public ActionTargets Targets => ActionTargets.Test;
    public void BeforeTest(ITest test) { }
    public void AfterTest(ITest test)
    {
        Engine.Reset();
        Device.Clear();
    }
}
