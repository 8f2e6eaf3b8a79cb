// Stand-in for the InControl input plug-in (namespace InControl): action sets, actions with key/mouse/controller bindings,
// one- and two-axis actions, the active device. Everything reads UnityEngine.Device; Device.NewFrame updates all sets once per frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace InControl
{
    /// <summary>
    /// This stub has only these keys. InControl's Key enum has many more, so member values need not
    /// match it.
    /// </summary>
    public enum Key { None = 0, LeftArrow, RightArrow, UpArrow, DownArrow, W, A, S, D, Z, Q, E, Escape, Tab, LeftControl, LeftShift }

    public enum Mouse { None = 0, LeftButton, RightButton, MiddleButton, NegativeX, PositiveX, NegativeY, PositiveY, PositiveScrollWheel, NegativeScrollWheel }

    /// <summary>
    /// This stub has a small subset of InControl's control types, so member values need not match
    /// it.
    /// </summary>
    public enum InputControlType
    {
        None = 0,
        LeftStickUp, LeftStickDown, LeftStickLeft, LeftStickRight, LeftStickButton,
        RightStickUp, RightStickDown, RightStickLeft, RightStickRight, RightStickButton,
        DPadUp, DPadDown, DPadLeft, DPadRight,
        LeftTrigger, RightTrigger, LeftBumper, RightBumper,
        Action1, Action2, Action3, Action4,
        Command, Select, Start
    }

    public enum BindingSourceType { None = 0, DeviceBindingSource, KeyBindingSource, MouseBindingSource, UnknownDeviceBindingSource }

    public enum InputDeviceStyle
    {
        Unknown = 0, Xbox360, XboxOne, PlayStation2, PlayStation3, PlayStation4, PlayStationVita, PlayStationMove,
        NintendoNES, NintendoSNES, Nintendo64, NintendoGameCube, NintendoWii, NintendoWiiU, NintendoSwitch,
        Steam, SteamController, Ouya, AppleMFi, AmazonFireTV, NVIDIAShield, AndroidTV, VirtualReality, Vive, Oculus, GearVR
    }

    public abstract class BindingSource : IEquatable<BindingSource>
    {
        public abstract BindingSourceType BindingSourceType { get; }
        internal abstract float GetValue();
        public abstract bool Equals(BindingSource other);
        public override bool Equals(object obj) => obj is BindingSource b && Equals(b);
        public override int GetHashCode() => ToString().GetHashCode();
    }

    // pressed while all its keys are held
    public class KeyBindingSource : BindingSource
    {
        readonly Key[] keys;
        readonly string[] names;
        public KeyBindingSource(params Key[] keys)
        {
            this.keys = keys.Distinct().OrderBy(k => k).ToArray();
            names = this.keys.Select(k => k.ToString()).ToArray();
        }
        public override BindingSourceType BindingSourceType => BindingSourceType.KeyBindingSource;
        internal override float GetValue() => names.Length > 0 && names.All(Device.IsDown) ? 1f : 0f;
        public override bool Equals(BindingSource other) => other is KeyBindingSource k && k.keys.SequenceEqual(keys);
        public override string ToString() => "Key " + string.Join("+", keys);
    }

    public class MouseBindingSource : BindingSource
    {
        public Mouse Control { get; }
        public MouseBindingSource(Mouse control) { Control = control; }
        public override BindingSourceType BindingSourceType => BindingSourceType.MouseBindingSource;
        internal override float GetValue()
        {
            switch (Control)
            {
                case Mouse.LeftButton: return Device.IsDown("Mouse0") ? 1f : 0f;
                case Mouse.RightButton: return Device.IsDown("Mouse1") ? 1f : 0f;
                case Mouse.MiddleButton: return Device.IsDown("Mouse2") ? 1f : 0f;
                case Mouse.NegativeX: return Math.Max(0f, -Input.GetAxis("mouse x"));
                case Mouse.PositiveX: return Math.Max(0f, Input.GetAxis("mouse x"));
                case Mouse.NegativeY: return Math.Max(0f, -Input.GetAxis("mouse y"));
                case Mouse.PositiveY: return Math.Max(0f, Input.GetAxis("mouse y"));
                case Mouse.NegativeScrollWheel: return Math.Max(0f, -Input.GetAxis("mouse z"));
                case Mouse.PositiveScrollWheel: return Math.Max(0f, Input.GetAxis("mouse z"));
                default: return 0f;
            }
        }
        public override bool Equals(BindingSource other) => other is MouseBindingSource m && m.Control == Control;
        public override string ToString() => "Mouse " + Control;
    }

    public class DeviceBindingSource : BindingSource
    {
        public InputControlType Control { get; }
        readonly string name;
        public DeviceBindingSource(InputControlType control) { Control = control; name = control.ToString(); }
        public override BindingSourceType BindingSourceType => BindingSourceType.DeviceBindingSource;
        internal override float GetValue() => Device.IsDown(name) ? 1f : 0f;
        public override bool Equals(BindingSource other) => other is DeviceBindingSource d && d.Control == Control;
        public override string ToString() => "Device " + Control;
    }

    // one analog value with frame edges; repeats while held: first after 0.8 s, then every 0.1 s (unscaled time)
    public class OneAxisInputControl
    {
        const float FirstRepeatDelay = 0.8f, RepeatDelay = 0.1f;
        float value, lastValue, heldTime, nextRepeat;
        bool wasRepeated;
        public bool clearInputState { get; private set; }

        public float Value => value;
        public bool IsPressed => value != 0f;
        public bool WasPressed => value != 0f && lastValue == 0f;
        public bool WasReleased => value == 0f && lastValue != 0f;
        public bool WasRepeated => wasRepeated;
        public static implicit operator bool(OneAxisInputControl control) => control != null && control.IsPressed;

        // consume this frame's input: nothing reads as pressed now, and a held input gives no new press at the next update
        public void ClearInputState()
        {
            value = lastValue = 0f;
            wasRepeated = false;
            clearInputState = true;
        }

        internal void Commit(float v)
        {
            wasRepeated = false;
            if (clearInputState)
            {
                clearInputState = false;
                value = lastValue = v;
                heldTime = 0f; nextRepeat = FirstRepeatDelay;
                return;
            }
            lastValue = value;
            value = v;
            if (value == 0f) return;
            if (lastValue == 0f) { heldTime = 0f; nextRepeat = FirstRepeatDelay; return; }
            heldTime += Time.unscaledDeltaTime;
            if (heldTime >= nextRepeat - 1e-4f) { wasRepeated = true; nextRepeat += RepeatDelay; }
        }
    }

    public class PlayerAction : OneAxisInputControl
    {
        readonly List<BindingSource> bindings = new List<BindingSource>();
        public string Name { get; }

        public PlayerAction(string name, PlayerActionSet owner)
        {
            Name = name;
            owner?.actions.Add(this);
        }

        void AddBinding(BindingSource binding) { if (!bindings.Contains(binding)) bindings.Add(binding); }
        public void AddDefaultBinding(params Key[] keys) => AddBinding(new KeyBindingSource(keys));
        public void AddDefaultBinding(InputControlType control) => AddBinding(new DeviceBindingSource(control));
        public void AddDefaultBinding(Mouse control) => AddBinding(new MouseBindingSource(control));
        public void RemoveBinding(BindingSource binding) => bindings.Remove(binding);

        // the strongest binding gives the value
        internal void Update()
        {
            float best = 0f;
            foreach (var b in bindings) best = Math.Max(best, b.GetValue());
            Commit(best);
        }
    }

    public class PlayerOneAxisAction : OneAxisInputControl
    {
        readonly PlayerAction negative, positive;
        internal PlayerOneAxisAction(PlayerAction negative, PlayerAction positive) { this.negative = negative; this.positive = positive; }
        internal void Update() => Commit(positive.Value - negative.Value);
    }

    public class PlayerTwoAxisAction
    {
        readonly PlayerAction left, right, down, up;
        Vector2 value, lastValue;
        public float LowerDeadZone = 0f;
        public float UpperDeadZone = 1f;
        public bool Raw = true;
        public OneAxisInputControl Left { get; } = new OneAxisInputControl();
        public OneAxisInputControl Right { get; } = new OneAxisInputControl();
        public OneAxisInputControl Up { get; } = new OneAxisInputControl();
        public OneAxisInputControl Down { get; } = new OneAxisInputControl();

        internal PlayerTwoAxisAction(PlayerAction negativeX, PlayerAction positiveX, PlayerAction negativeY, PlayerAction positiveY)
        {
            left = negativeX; right = positiveX; down = negativeY; up = positiveY;
        }

        public Vector2 Value => value;
        public float X => value.x;
        public float Y => value.y;
        public bool IsPressed => value != Vector2.zero;
        public bool WasPressed => value != Vector2.zero && lastValue == Vector2.zero;
        public bool WasReleased => value == Vector2.zero && lastValue != Vector2.zero;
        public bool HasChanged => value != lastValue;
        // degrees clockwise from up, 0..360
        public float Angle
        {
            get
            {
                float a = (float)(Math.Atan2(value.x, value.y) * 180.0 / Math.PI);
                return a < 0 ? a + 360f : a;
            }
        }

        internal void Update()
        {
            Vector2 v = new Vector2(right.Value - left.Value, up.Value - down.Value);
            if (!Raw)
            {
                float m = v.magnitude;
                float range = Math.Max(UpperDeadZone - LowerDeadZone, 1e-6f);
                v = m <= LowerDeadZone ? Vector2.zero : v / m * Mathf.Clamp01((m - LowerDeadZone) / range);
            }
            lastValue = value;
            value = v;
            Left.Commit(Math.Max(0f, -v.x)); Right.Commit(Math.Max(0f, v.x));
            Down.Commit(Math.Max(0f, -v.y)); Up.Commit(Math.Max(0f, v.y));
        }
    }

    public abstract class PlayerActionSet
    {
        /// <summary>
        /// This stub has no Destroy method, so a set can never leave this list and is updated every
        /// frame for the rest of the run. InControl's PlayerActionSet.Destroy unregisters the set.
        /// </summary>
        static readonly List<PlayerActionSet> sets = new List<PlayerActionSet>(); // like InControl: a set stays registered
        internal readonly List<PlayerAction> actions = new List<PlayerAction>();
        readonly List<PlayerOneAxisAction> oneAxisActions = new List<PlayerOneAxisAction>();
        readonly List<PlayerTwoAxisAction> twoAxisActions = new List<PlayerTwoAxisAction>();

        public BindingSourceType LastInputType = BindingSourceType.None;
        public event Action<BindingSourceType> OnLastInputTypeChanged;

        protected PlayerActionSet() { sets.Add(this); }

        protected PlayerAction CreatePlayerAction(string name) => new PlayerAction(name, this);
        protected PlayerOneAxisAction CreateOneAxisPlayerAction(PlayerAction negativeAction, PlayerAction positiveAction)
        {
            var a = new PlayerOneAxisAction(negativeAction, positiveAction);
            oneAxisActions.Add(a);
            return a;
        }
        protected PlayerTwoAxisAction CreateTwoAxisPlayerAction(PlayerAction negativeXAction, PlayerAction positiveXAction, PlayerAction negativeYAction, PlayerAction positiveYAction)
        {
            var a = new PlayerTwoAxisAction(negativeXAction, positiveXAction, negativeYAction, positiveYAction);
            twoAxisActions.Add(a);
            return a;
        }

        void Update()
        {
            foreach (var a in actions) a.Update();
            foreach (var a in oneAxisActions) a.Update();
            foreach (var a in twoAxisActions) a.Update();
            // follows the device touched last: controller, keyboard, then mouse when several were touched in one frame
            BindingSourceType type = Device.controlActivity ? BindingSourceType.DeviceBindingSource
                : Device.keyActivity ? BindingSourceType.KeyBindingSource
                : Device.mouseActivity ? BindingSourceType.MouseBindingSource
                : LastInputType;
            if (type != LastInputType)
            {
                LastInputType = type;
                if (OnLastInputTypeChanged != null)
                    foreach (Action<BindingSourceType> handler in OnLastInputTypeChanged.GetInvocationList())
                        try { handler(type); } catch (Exception e) { UnityEngine.Debug.LogException(e); }
            }
        }

        internal static void UpdateAll()
        {
            foreach (var s in sets.ToArray()) s.Update();
        }
    }

    public class InputControl : OneAxisInputControl
    {
        public InputControlType Target { get; }
        internal readonly string name;
        internal InputControl(InputControlType target) { Target = target; name = target.ToString(); }
    }

    // the one simulated controller; its style is Device.style
    public class InputDevice
    {
        readonly Dictionary<InputControlType, InputControl> controls =
            Enum.GetValues(typeof(InputControlType)).Cast<InputControlType>().ToDictionary(t => t, t => new InputControl(t));
        public string Name => DeviceStyle.ToString();
        public InputDeviceStyle DeviceStyle => Device.style;
        public InputControl GetControl(InputControlType control) => controls[control];
        public bool AnyButtonWasReleased => controls.Values.Any(c => IsButton(c.Target) && c.WasReleased);
        static bool IsButton(InputControlType t) => t != InputControlType.None && (!t.ToString().Contains("Stick") || t.ToString().EndsWith("Button"));
        internal void Update() { foreach (var c in controls.Values) c.Commit(Device.IsDown(c.name) ? 1f : 0f); }
    }

    public static class InputManager
    {
        static readonly InputDevice device = new InputDevice();
        static InputDeviceStyle lastStyle = Device.style;
        /// <summary>
        /// In this stub, the active device is always this one simulated controller, even when no
        /// controller input has ever been given. InControl gives InputDevice.Null when no
        /// controller is attached.
        /// </summary>
        public static InputDevice ActiveDevice => device;
        public static bool AnyKeyIsPressed => Device.keys.Count > 0;
        public static event Action<InputDevice> OnActiveDeviceChanged;

        // once per frame from Device.NewFrame
        internal static void Update()
        {
            device.Update();
            if (Device.style != lastStyle)
            {
                lastStyle = Device.style;
                OnActiveDeviceChanged?.Invoke(device);
            }
            PlayerActionSet.UpdateAll();
        }
    }
}
