// Stand-in for UnityEngine.SceneManagement. No scene files: the scene table below names each scene's root objects
// (one GameObject per component type, built from the description "Scenes/<table scene>/<type>" when there is one).
// A file Resources/Scenes/<scene>.json holding a JSON array of root entries replaces the table entry for that scene:
// "Type" = the object "Scenes/<scene>/<Type>" (a description, else a GameObject with that component), "Other/Name" = the
// description "Scenes/Other/Name" shared with another scene, "@Prefabs/X" or "@Prefabs/X x y z" = an instance of that prefab
// named "X" (at that position), made when the roots are woken, in list order.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal readonly int handle;
        internal Scene(int handle) { this.handle = handle; }
        public string name => SceneManager.names.TryGetValue(handle, out var n) ? n : null;
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, string[]> table = new Dictionary<string, string[]> {
            { "Main", new[] { "App", "GUIMainMenu" } },
            { "Game", new[] { "App", "GameManager" } },
            { "PreGame", new string[0] },
        };
        internal const int dontDestroyHandle = -1;
        internal static readonly Dictionary<int, string> names = new Dictionary<int, string> { { dontDestroyHandle, "DontDestroyOnLoad" }, { 1, "" } };
        internal static int activeHandle = 1;
        static int lastHandle = 1;
        static readonly List<(string name, LoadSceneMode mode)> pending = new List<(string, LoadSceneMode)>();

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => new Scene(activeHandle);
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => pending.Add((sceneName, mode));

        // called by Engine.Step at the start of a frame
        internal static void ProcessPending()
        {
            var loads = pending.ToArray();
            pending.Clear();
            foreach (var (sceneName, mode) in loads) Load(sceneName, mode);
        }

        static void Load(string sceneName, LoadSceneMode mode)
        {
            string key = sceneName.Contains("Test") ? "Game" : sceneName;
            var list = Resources.Load<TextAsset>("Scenes/" + sceneName);
            if (list != null) key = sceneName;
            string[] roots = list != null ? JsonConvert.DeserializeObject<string[]>(list.text) : table.GetValueOrDefault(key);
            if (roots == null) { Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it is not in the scene table"); return; }
            if (mode == LoadSceneMode.Single)
            {
                foreach (var go in Engine.objects.Where(g => g.transform.parent == null && !g.destroyed && g.sceneHandle != dontDestroyHandle && !g.asset).ToArray())
                    Engine.DestroyNow(go);
                Engine.Compact();
                names.Keys.Where(h => h > 0).ToList().ForEach(h => names.Remove(h));
            }
            int handle = ++lastHandle;
            names[handle] = sceneName;
            int previous = activeHandle;
            activeHandle = handle;
            var built = roots.Select(e => e.StartsWith("@") ? null : e.Contains('/')
                ? PrefabLoader.BuildSceneObject(e.Substring(0, e.LastIndexOf('/')), e.Substring(e.LastIndexOf('/') + 1))
                : PrefabLoader.BuildSceneObject(key, e)).ToList();
            if (mode == LoadSceneMode.Additive) activeHandle = previous;
            for (int i = 0; i < roots.Length; i++)
            {
                if (built[i] != null) { Engine.Activate(built[i]); continue; }
                string[] p = roots[i].Substring(1).Split(' ', StringSplitOptions.RemoveEmptyEntries);
                var prefab = Resources.Load<GameObject>(p[0]);
                var go = Object.Instantiate(prefab, p.Length < 4 ? prefab.transform.position : new Vector3(F(p[1]), F(p[2]), F(p[3])), prefab.transform.rotation);
                go.name = p[0].Substring(p[0].LastIndexOf('/') + 1);
                go.sceneHandle = handle;
            }
            static float F(string x) => float.Parse(x, System.Globalization.CultureInfo.InvariantCulture);
            foreach (var handler in sceneLoaded?.GetInvocationList() ?? new Delegate[0])
                try { ((UnityAction<Scene, LoadSceneMode>)handler)(new Scene(handle), mode); } catch (Exception e) { Debug.LogException(e); }
        }

        internal static void Reset()
        {
            pending.Clear();
            names.Keys.Where(h => h > 0).ToList().ForEach(h => names.Remove(h));
            names[1] = "";
            activeHandle = lastHandle = 1;
        }
    }
}
