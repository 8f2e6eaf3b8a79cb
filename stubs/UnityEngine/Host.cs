// Stand-in for the Unity player's part that is not the engine: what a player does to it (hold keys, controls and mouse
// buttons for some frames, move the pointer, turn the wheel, click a UI object) and what the screen shows (every active
// text), used by the start program (stubs/UnityPlayer) and by the tests that drive the game as a player does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Host
    {
        static GameObject hovered;

        public static void Frames(int count)
        {
            for (int i = 0; i < count && !Application.quitRequested; i++) Engine.Step();
        }

        public static void Hold<T>(HashSet<T> held, T name, int frames = 1)
        {
            held.Add(name);
            Frames(frames);
            held.Remove(name);
            Frames(1);
        }

        // "A+B": held together, released from the last to the first one frame apart (e.g. LeftShift+... a modifier stays held over the release)
        static void HoldAll(HashSet<string> held, string names, int frames)
        {
            string[] all = names.Split('+');
            foreach (string name in all.Take(all.Length - 1)) held.Add(name);
            Hold(held, all[all.Length - 1], frames);
            foreach (string name in all.Take(all.Length - 1).Reverse()) { held.Remove(name); Frames(1); }
        }

        public static void Key(string name, int frames = 1) => HoldAll(Device.keys, name, frames);

        public static void Pad(string name, int frames = 1)
        {
            if (Device.style == InControl.InputDeviceStyle.Unknown) Device.style = InControl.InputDeviceStyle.XboxOne;
            HoldAll(Device.controls, name, frames);
        }

        // the pointer to screen pixel (x, y), from the lower left of the Screen.width x Screen.height screen; one frame sees the move
        public static void Point(int x, int y)
        {
            Device.mousePosition = new Vector2(x, y);
            Frames(1);
        }

        // the wheel turned `steps` notches in one frame (+ away from the user), then still
        public static void Scroll(int steps)
        {
            Device.scroll = steps;
            Frames(1);
            Device.scroll = 0;
            Frames(1);
        }

        // pointer enter (leaving the previously clicked object), down, up, click; the pointer stays over it for one frame.
        // "NAME#N": the N-th (from 1) of the clickable objects sharing that name (e.g. the buttons of a radial menu)
        public static bool Click(string name)
        {
            int hash = name.LastIndexOf('#'), nth = 1;
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out nth)) name = name.Substring(0, hash); else nth = 1;
            // The target is picked by name, not by a raycast from the pointer, so an object
            // covered by other UI is still clicked, unlike a real click in Unity.
            GameObject target = Object.FindObjectsOfType<Transform>().Select(t => t.gameObject)
                .Where(g => g.name == name && g.GetComponent<IPointerClickHandler>() != null).Skip(nth - 1).FirstOrDefault() ?? (nth == 1 ? GameObject.Find(name) : null);
            if (target == null) return false;
            EventSystem eventSystem = EventSystem.current;
            var data = new PointerEventData(eventSystem);
            if (hovered != target)
            {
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

        // every active non-empty visible text in hierarchy order as `path: text`, then the selected object
        // under a CanvasGroup of alpha 0: not drawn
        static bool Faded(Transform t)
        {
            for (; t != null; t = t.parent) if (t.GetComponent<CanvasGroup>() is CanvasGroup g && g.alpha <= 0f) return true;
            return false;
        }

        public static string Screen()
        {
            var screen = new StringBuilder();
            foreach (Transform root in Object.FindObjectsOfType<Transform>().Where(t => t.parent == null))
                foreach (TMP_Text text in root.GetComponentsInChildren<TMP_Text>())
                    if (text.isActiveAndEnabled && !string.IsNullOrWhiteSpace(text.text) && text.color.a > 0f && !Faded(text.transform)) screen.AppendLine(PathOf(text.transform) + ": " + text.text.Replace("\n", "\\n"));
            GameObject selected = EventSystem.current != null ? EventSystem.current.currentSelectedGameObject : null;
            screen.AppendLine("selected: " + (selected != null ? PathOf(selected.transform) : "none"));
            return screen.ToString();
        }
    }
}
