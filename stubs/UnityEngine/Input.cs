// Stand-in for the input hardware and the Unity engine's legacy Input class (Input, KeyCode).
// Device is the single input device state: the host or a test sets it, Engine.Step calls Device.NewFrame once per frame
// (edges are between two NewFrame calls), and Input and InControl read only Device.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Device
    {
        // held keyboard keys by name (InControl Key names and KeyCode names: "W", "LeftArrow", "Escape", "Return", "F5", ...)
        public static readonly HashSet<string> keys = new HashSet<string>();
        // held controller controls by InputControlType name ("Action1", "DPadDown", "LeftStickUp", ...)
        public static readonly HashSet<string> controls = new HashSet<string>();
        // held mouse buttons: 0 left, 1 right, 2 middle
        public static readonly HashSet<int> mouseButtons = new HashSet<int>();
        public static Vector2 mousePosition = new Vector2(Screen.width / 2f, Screen.height / 2f);
        public static float scroll;                                  // wheel notches, + away from the user; kept until changed
        public static InControl.InputDeviceStyle style = InControl.InputDeviceStyle.Unknown;

        static HashSet<string> thisFrame = new HashSet<string>(), lastFrame = new HashSet<string>();
        static Vector2 thisMouse = mousePosition, lastMouse = mousePosition;
        internal static Vector2 mouseDelta => thisMouse - lastMouse;
        internal static float frameScroll, lastScroll;
        // what was touched this frame (a press, a wheel turn, pointer movement), for InControl's LastInputType
        internal static bool keyActivity, mouseActivity, controlActivity;

        public static void Clear()
        {
            keys.Clear(); controls.Clear(); mouseButtons.Clear(); scroll = 0; mousePosition = new Vector2(Screen.width / 2f, Screen.height / 2f);
        }

        // one snapshot per frame: edge state for this frame, then the InControl action sets
        internal static void NewFrame()
        {
            lastFrame = thisFrame;
            thisFrame = new HashSet<string>(keys);
            thisFrame.UnionWith(controls);
            foreach (int b in mouseButtons) thisFrame.Add("Mouse" + b);
            lastMouse = thisMouse;
            thisMouse = mousePosition;
            lastScroll = frameScroll;
            frameScroll = scroll;
            keyActivity = keys.Any(k => !lastFrame.Contains(k));
            controlActivity = controls.Any(c => !lastFrame.Contains(c));
            mouseActivity = mouseButtons.Any(b => !lastFrame.Contains("Mouse" + b)) || mouseDelta != Vector2.zero || (frameScroll != 0 && lastScroll == 0);
            InControl.InputManager.Update();
        }

        // name: a key, a control, or "Mouse0/1/2"
        public static bool IsDown(string name) => thisFrame.Contains(name);
        public static bool WasPressed(string name) => thisFrame.Contains(name) && !lastFrame.Contains(name);
        public static bool WasReleased(string name) => !thisFrame.Contains(name) && lastFrame.Contains(name);
    }

    public enum KeyCode
    {
        None = 0, Escape, Comma, Period, Q, E, P, F4, F5, F6, LeftControl, LeftShift
    }

    public static class Input
    {
        public static Vector3 mousePosition => Device.mousePosition;
        public static bool GetKey(KeyCode key) => Device.IsDown(key.ToString());
        public static bool GetKeyDown(KeyCode key) => Device.WasPressed(key.ToString());
        public static bool GetKeyUp(KeyCode key) => Device.WasReleased(key.ToString());
        public static bool GetMouseButton(int button) => Device.IsDown("Mouse" + button);
        public static bool GetMouseButtonDown(int button) => Device.WasPressed("Mouse" + button);
        public static bool GetMouseButtonUp(int button) => Device.WasReleased("Mouse" + button);

        // "mouse x"/"mouse y": pointer movement this frame (0.1 per pixel), "mouse z": wheel (0.1 per notch); unknown axes 0
        public static float GetAxis(string axisName)
        {
            switch (axisName.ToLowerInvariant())
            {
                case "mouse x": return Device.mouseDelta.x * 0.1f;
                case "mouse y": return Device.mouseDelta.y * 0.1f;
                case "mouse z": case "mouse scrollwheel": return Device.frameScroll * 0.1f;
                default: return 0f;
            }
        }
    }
}
