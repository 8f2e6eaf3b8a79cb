// Stand-in for the Unity player: the start program. Loads scene "Main", runs frames and reads commands from
// standard input, one a line:
//   key NAME [FRAMES]                hold a keyboard key (InControl Key / KeyCode names), then release
//   pad NAME [FRAMES]                hold a controller control (InputControlType names), then release
//   mouse Left|Right|Middle [FRAMES] hold a mouse button, then release
//   click NAME                       pointer click on the active UI object of that name
//   wait FRAMES                      run frames
//   screen                           every active non-empty text in hierarchy order as `path: text`, then the selected object
//   quit                             (also end of input, or Application.Quit from the game)
// Options: --data DIR (or SHOPKEEPER_DATA) where saves and settings live; --dev (or SHOPKEEPER_DEV=1) development build.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

static class Program {
	static GameObject hovered;

	static void Main(string[] args) {
		Engine.developmentBuild = Environment.GetEnvironmentVariable("SHOPKEEPER_DEV") == "1";
		for (int i = 0; i < args.Length; i++) {
			if (args[i] == "--data" && i + 1 < args.Length) Engine.dataPath = Path.GetFullPath(args[++i]);
			else if (args[i] == "--dev") Engine.developmentBuild = true;
		}

		SceneManager.LoadScene("Main");
		Frames(10);
		string line;
		while (!Application.quitRequested && (line = Console.ReadLine()) != null) {
			string[] word = line.Trim().Split(' ', 2);
			string arg = word.Length > 1 ? word[1].Trim() : "";
			string[] parts = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			int frames = parts.Length > 1 && int.TryParse(parts[1], out int f) ? f : 1;
			switch (word[0]) {
				case "key": Hold(Device.keys, parts[0], frames); break;
				case "pad":
					if (Device.style == InControl.InputDeviceStyle.Unknown) Device.style = InControl.InputDeviceStyle.XboxOne;
					Hold(Device.controls, parts[0], frames);
					break;
				case "mouse": Hold(Device.mouseButtons, Array.IndexOf(new[] { "Left", "Right", "Middle" }, parts[0]), frames); break;
				case "click": Click(arg); break;
				case "wait": Frames(int.Parse(parts[0])); break;
				case "screen": Screen(); break;
				case "quit": return;
				case "": break;
				default: Console.WriteLine("unknown command: " + word[0]); break;
			}
		}
	}

	static void Frames(int count) {
		for (int i = 0; i < count && !Application.quitRequested; i++) Engine.Step();
	}

	static void Hold<T>(HashSet<T> held, T name, int frames) {
		held.Add(name);
		Frames(frames);
		held.Remove(name);
		Frames(1);
	}

	// pointer enter (leaving the previously clicked object), down, up, click; the pointer stays over it for one frame
	static void Click(string name) {
		GameObject target = UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject)
			.FirstOrDefault(g => g.name == name && g.GetComponent<IPointerClickHandler>() != null) ?? GameObject.Find(name);
		if (target == null) { Console.WriteLine("no active object named " + name); return; }
		EventSystem eventSystem = EventSystem.current;
		var data = new PointerEventData(eventSystem);
		if (hovered != target) {
			ExecuteEvents.Execute(hovered, data, ExecuteEvents.pointerExitHandler);
			ExecuteEvents.Execute(target, data, ExecuteEvents.pointerEnterHandler);
			hovered = target;
		}
		ExecuteEvents.Execute(target, data, ExecuteEvents.pointerDownHandler);
		ExecuteEvents.Execute(target, data, ExecuteEvents.pointerUpHandler);
		ExecuteEvents.Execute(target, data, ExecuteEvents.pointerClickHandler);
		if (eventSystem != null) eventSystem.pointerTarget = target;
		Frames(1);
		if (eventSystem != null) eventSystem.pointerTarget = null;
	}

	static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

	static void Screen() {
		foreach (Transform root in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null))
			foreach (TMP_Text text in root.GetComponentsInChildren<TMP_Text>())
				if (text.isActiveAndEnabled && !string.IsNullOrWhiteSpace(text.text)) Console.WriteLine(PathOf(text.transform) + ": " + text.text.Replace("\n", "\\n"));
		GameObject selected = EventSystem.current != null ? EventSystem.current.currentSelectedGameObject : null;
		Console.WriteLine("selected: " + (selected != null ? PathOf(selected.transform) : "none"));
	}
}
