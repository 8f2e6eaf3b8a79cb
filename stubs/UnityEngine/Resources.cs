// Stand-in for UnityEngine.Resources and TextAsset: reads <app folder>/Resources (src/Resources copied to the output).
// Text files -> TextAsset; GameObject/component -> the prefab template (PrefabLoader); other assets -> a blank named placeholder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; } = "";
        public TextAsset() { }
        internal TextAsset(string text) { this.text = text; }
    }

    public static class Resources
    {
        internal static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");
        static readonly string[] textExtensions = { ".json", ".txt", ".bytes", ".csv", ".xml" };
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type type)
        {
            string textFile = textExtensions.Select(e => Path.Combine(Root, path + e)).FirstOrDefault(File.Exists);
            if (type == typeof(TextAsset) || type == typeof(Object) && textFile != null && PrefabLoader.Description(path) == null)
                return textFile == null ? null : Cached(path, type, () => new TextAsset(File.ReadAllText(textFile)) { name = Path.GetFileName(path) });
            // Unity returns null when nothing exists at the path; here a missing GameObject,
            // component or other asset is made blank instead.
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var go = PrefabLoader.Template(path);
                if (!typeof(Component).IsAssignableFrom(type)) return go;
                var c = go.GetComponent(type);
                if (c == null && PrefabLoader.Description(path) == null)
                {
                    c = Engine.AddComponent(go, Cloner.Concrete(type), false);
                    PrefabLoader.FillTree(go, new List<Component>());
                }
                return c;
            }
            if (type.IsAbstract) return null;
            return Cached(path, type, () => { var o = (Object)Activator.CreateInstance(type, true); o.name = Path.GetFileName(path); return o; });
        }

        static Object Cached(string path, Type type, Func<Object> make)
        {
            string key = type.FullName + ":" + path;
            if (!assets.TryGetValue(key, out var o)) assets[key] = o = make();
            return o;
        }

        internal static void ClearCache() { assets.Clear(); PrefabLoader.ClearCache(); }
    }
}
