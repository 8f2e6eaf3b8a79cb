// Stand-in for the Unity player's part that is not the engine: what a player does to it (hold keys, controls and mouse
// buttons for some frames, click a UI object) and what the screen shows (every active text), used by the start program
// (stubs/UnityPlayer) and by the tests that drive the game as a player does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine.EventSystems;

namespace UnityEngine {
	public static class Host {
		static GameObject hovered;

		public static void Frames(int count) {
			for (int i = 0; i < count && !Application.quitRequested; i++) Engine.Step();
		}

		public static void Hold<T>(HashSet<T> held, T name, int frames = 1) {
			held.Add(name);
			Frames(frames);
			held.Remove(name);
			Frames(1);
		}

		public static void Key(string name, int frames = 1) => Hold(Device.keys, name, frames);

		public static void Pad(string name, int frames = 1) {
			if (Device.style == InControl.InputDeviceStyle.Unknown) Device.style = InControl.InputDeviceStyle.XboxOne;
			Hold(Device.controls, name, frames);
		}

		// pointer enter (leaving the previously clicked object), down, up, click; the pointer stays over it for one frame
		public static bool Click(string name) {
			GameObject target = Object.FindObjectsOfType<Transform>().Select(t => t.gameObject)
				.FirstOrDefault(g => g.name == name && g.GetComponent<IPointerClickHandler>() != null) ?? GameObject.Find(name);
			if (target == null) return false;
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
			return true;
		}

		public static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

		// every active non-empty text in hierarchy order as `path: text`, then the selected object
		public static string Screen() {
			var screen = new StringBuilder();
			foreach (Transform root in Object.FindObjectsOfType<Transform>().Where(t => t.parent == null))
				foreach (TMP_Text text in root.GetComponentsInChildren<TMP_Text>())
					if (text.isActiveAndEnabled && !string.IsNullOrWhiteSpace(text.text)) screen.AppendLine(PathOf(text.transform) + ": " + text.text.Replace("\n", "\\n"));
			GameObject selected = EventSystem.current != null ? EventSystem.current.currentSelectedGameObject : null;
			screen.AppendLine("selected: " + (selected != null ? PathOf(selected.transform) : "none"));
			return screen.ToString();
		}
	}
}
