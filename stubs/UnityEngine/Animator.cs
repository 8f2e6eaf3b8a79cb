// Stand-in for the Unity engine's Animator, AnimatorStateInfo, AnimationCurve and Keyframe.
// Clips do not animate: the animator keeps its parameters, layer weights and current state names; curves interpolate linearly.
// What a clip does at its end (animation events, animated fields) a prefab description lists in "events"; a timed clip (e.g. an
// intro playing from the entry state) in "clips".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string stateName;
        public bool IsName(string name) => stateName != null && stateName == name;
    }

    public class Animator : Behaviour
    {
        static readonly Dictionary<string, int> hashes = new Dictionary<string, int>();
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();

        public float speed { get; set; } = 1f;
        public string[] layers = { "Base Layer" };                // layer names (a prefab description may list them)
        public Dictionary<string, string> triggerStates = new Dictionary<string, string>(); // trigger name -> state it leads to (layer 0)
                                                                                            // "Param=value" (a bool or int set to that value) or "Trigger" -> "Method" called on the components of this object (an animation
                                                                                            // event) or "field=value" set on them (an animated field); done at the end of the frame if the parameter still has that value
        public Dictionary<string, string> events = new Dictionary<string, string>();
        public Dictionary<string, bool> defaults = new Dictionary<string, bool>(); // bool parameters that start true or false as the controller sets them
        public string entryState;                                  // the state layer 0 starts in when the animator is enabled
                                                                   // state -> "seconds>next state": a clip of layer 0 that plays that long, then does "events"[state] (its end event) and goes on
        public Dictionary<string, string> clips = new Dictionary<string, string>();
        readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        readonly Dictionary<int, int> ints = new Dictionary<int, int>();
        readonly HashSet<int> triggers = new HashSet<int>();
        readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();
        readonly Dictionary<int, string> states = new Dictionary<int, string>();

        public static int StringToHash(string name)
        {
            if (!hashes.TryGetValue(name, out int h))
            {
                h = name.GetHashCode(); // stable within the run
                hashes[name] = h; names[h] = name;
            }
            return h;
        }

        public bool GetBool(int id) => bools.TryGetValue(id, out bool b) ? b : names.TryGetValue(id, out string n) && defaults.TryGetValue(n, out b) && b;
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public void SetBool(int id, bool value) { bools[id] = value; Raise(id, "=" + (value ? "true" : "false"), () => GetBool(id) == value); }
        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public float GetFloat(int id) => floats.TryGetValue(id, out float f) ? f : 0f;
        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public void SetFloat(int id, float value) => floats[id] = value;
        public void SetFloat(string name, float value) => SetFloat(StringToHash(name), value);
        public int GetInteger(int id) => ints.TryGetValue(id, out int i) ? i : 0;
        public int GetInteger(string name) => GetInteger(StringToHash(name));
        public void SetInteger(int id, int value) { ints[id] = value; Raise(id, "=" + value, () => GetInteger(id) == value); }
        public void SetInteger(string name, int value) => SetInteger(StringToHash(name), value);
        public void SetTrigger(int id)
        {
            triggers.Add(id);
            if (names.TryGetValue(id, out string n) && triggerStates.TryGetValue(n, out string state)) Enter(state);
            Raise(id, "", () => true);
        }

        internal void Enter(string state)
        {
            if (state == null) return;
            states[0] = state;
            if (clips.TryGetValue(state, out string clip) && isActiveAndEnabled) gameObject.GetComponent<MonoBehaviour>()?.StartCoroutine(Clip(state, clip.Split('>')));
        }
        IEnumerator Clip(string state, string[] clip)
        {
            yield return new WaitForSeconds(float.Parse(clip[0], CultureInfo.InvariantCulture));
            if (!states.TryGetValue(0, out string now) || now != state) yield break;
            states[0] = clip[1];
            if (events.TryGetValue(state, out string action)) yield return Play(action, () => true);
        }

        void Raise(int id, string value, Func<bool> still)
        {
            if (names.TryGetValue(id, out string n) && events.TryGetValue(n + value, out string action) && isActiveAndEnabled)
                gameObject.GetComponent<MonoBehaviour>()?.StartCoroutine(Play(action, still));
        }
        IEnumerator Play(string action, Func<bool> still)
        {
            yield return new WaitForEndOfFrame();
            if (!still()) yield break;
            foreach (string one in action.Split(';')) Do(one); // "A;B": several at once
        }
        void Do(string action)
        {
            string[] set = action.Split('=');
            if (set.Length == 1) { gameObject.SendMessage(action); return; }
            foreach (var c in gameObject.GetComponents<Component>())
                if (c.GetType().GetField(set[0], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) is FieldInfo f)
                    f.SetValue(c, Convert.ChangeType(set[1], f.FieldType, CultureInfo.InvariantCulture));
                else if (c.GetType().GetProperty(set[0]) is PropertyInfo p && p.CanWrite) // e.g. a CanvasGroup's alpha
                    p.SetValue(c, Convert.ChangeType(set[1], p.PropertyType, CultureInfo.InvariantCulture));
        }
        public void SetTrigger(string name) => SetTrigger(StringToHash(name));

        public int GetLayerIndex(string layerName) => Array.IndexOf(layers, layerName) is int i && i >= 0 ? i : AddLayer(layerName);
        int AddLayer(string layerName)
        {
            Array.Resize(ref layers, layers.Length + 1);
            layers[^1] = layerName;
            return layers.Length - 1;
        }
        public void SetLayerWeight(int layerIndex, float weight) => layerWeights[layerIndex] = weight;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo { stateName = states.TryGetValue(layerIndex, out string s) ? s : null };
    }

    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }
        public AnimationCurve() : this(new Keyframe[0]) { }

        // linear between keys, clamped to the first and last key; no keys -> 0
        public float Evaluate(float time)
        {
            if (keys == null || keys.Length == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
            {
                if (time <= keys[i].time)
                {
                    Keyframe a = keys[i - 1], b = keys[i];
                    float span = b.time - a.time;
                    return span <= 0 ? b.value : a.value + (b.value - a.value) * (time - a.time) / span;
                }
            }
            return keys[keys.Length - 1].value;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd) =>
            new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
        public static AnimationCurve Constant(float timeStart, float timeEnd, float value) =>
            new AnimationCurve(new Keyframe(timeStart, value), new Keyframe(timeEnd, value));
        // eased at both ends: sampled smoothstep between the two points
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            var k = new Keyframe[11];
            for (int i = 0; i <= 10; i++)
            {
                float t = i / 10f, s = t * t * (3f - 2f * t);
                k[i] = new Keyframe(timeStart + (timeEnd - timeStart) * t, valueStart + (valueEnd - valueStart) * s);
            }
            return new AnimationCurve(k);
        }
    }
}
