// Stand-in for Unity prefab assets: builds GameObjects from small JSON prefab descriptions under Resources/.
//
// Prefab description format (Resources/<path>.json, e.g. Resources/Prefabs/Player.json for Resources.Load("Prefabs/Player")).
// A JSON file is a description when its top object has "components" or "children". Every object (the root and each child):
//   "tag": "Interactable"            tag (free string)
//   "layer": "Interactable" | 9      layer by name (LayerMask table) or number
//   "active": false                  activeSelf (default true)
//   "components": { "Type": { fields }, "Type#2": { ... } }   components in order; the type is found by name across the loaded
//                                    assemblies (game types first); "#n" only makes a second key of one type unique;
//                                    "Transform"/"RectTransform" address the object's own transform
//   "children": { "Name": { ...same format... }, "Name#2": { ... } }   children in order ("#n" is cut from the name)
//   "Type.field": value              shorthand for one field of the component Type on this object
// Field values (a field, or a property with a setter, of any visibility; a UnityEvent field is extended in place):
//   null                             the field stays null (not filled, see below): a reference set only at run time
//   number / bool / string           converted to the member type; enums by name ("A|B" for flags)
//   [x, y(, z(, w))]                 a struct or class built by its constructor with that many numbers (Vector2/3/4, Quaternion, Color, Rect)
//   { "member": value, ... }         members of a struct or [Serializable] class set one by one (e.g. Bounds {"center":[..],"size":[..]})
//   LayerMask                        a number, "Wall|Interactable" or ["Wall", "Interactable"]
//   List / array                     a JSON array of element values, or a number N = N elements (object elements then get filled, see below)
//   GameObject / Component / Transform reference: "." = this object, "" = the prefab root, "A/B" = the object at that path under the root;
//                                    the component of the field's type on it (or, when the last segment is no child, a component type:
//                                    "Awareness/MouseSelection" = component MouseSelection on child Awareness);
//                                    "@Prefabs/Other" = the asset Resources.Load("Prefabs/Other", fieldType) (prefabs, sprites, materials...)
//   UnityEvent                       ["Type.Method", "A/B/Type.Method", "/Type.Method"]: persistent listeners calling Method on the component
//                                    Type of this object ("A/B/" an object under the root, "/" the root); Method takes no argument or the event's
// Example (Resources/Prefabs/SpreadsheetObjects/Furniture/Furniture/Kit0_Counter.json):
//   { "tag": "Interactable", "layer": "Interactable",
//     "components": { "Counter": { "interactable": "." }, "Interactable": { "onInteract": ["Counter.OpenTradeMenu"], "renderers": ["Model"] },
//                     "Rigidbody": { "isKinematic": true, "useGravity": false }, "BoxCollider": { "center": [0, 0.5, 0], "size": [1, 1, 1] } },
//     "children": { "Model": { "components": { "MeshRenderer": {}, "MeshFilter": {} } },
//                   "AccessPoint": { "active": false, "components": { "SphereCollider": { "isTrigger": true }, "PlacementValidation": {} } } } }
//
// After the description is applied (and for prefabs without a description, and for scene objects of the scene table) every serialized
// field (public or [SerializeField]) of every game component still null is filled as a prefab would have wired it: a component-typed
// field gets the component of that type on the same object, else one of an enclosing object being filled (no type twice on one path),
// else a new child GameObject named after the field carrying that component (filled the same way); a field named "...Prefab"/"prefab"
// gets a separate inactive template object instead; "transform"/"rectTransform" fields get the own transform; GameObject/Transform
// fields a blank child; lists, arrays and [Serializable] classes empty instances; strings ""; other assets a blank named placeholder.
// Never filled (null in a Unity prefab too): fields set to null in the description; a field never gets its own component; a field
// typed as its own class (links to another of its kind, e.g. RadialMenu.parentRadialMenu); the run-time instance slot of a prefab
// field: "x" when the component also has "xPrefab" of the same type (GameUI.menu / menuPrefab); Coroutine fields (not serialized).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class PrefabLoader
    {
        static readonly Dictionary<string, JObject> descriptions = new Dictionary<string, JObject>();
        static readonly Dictionary<string, GameObject> templates = new Dictionary<string, GameObject>();
        static readonly System.Runtime.CompilerServices.ConditionalWeakTable<object, HashSet<string>> keptNull = new();
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static void ClearCache() { descriptions.Clear(); templates.Clear(); }

        internal static JObject Description(string path)
        {
            if (descriptions.TryGetValue(path, out var d)) return d;
            string file = Path.Combine(Resources.Root, path + ".json");
            if (File.Exists(file) && JToken.Parse(File.ReadAllText(file)) is JObject o && (o["components"] != null || o["children"] != null)) d = o;
            return descriptions[path] = d;
        }

        // the cached prefab asset for a path: built from its description, else blank
        internal static GameObject Template(string path)
        {
            if (templates.TryGetValue(path, out var go) && go) return go;
            var d = Description(path);
            string name = path.Substring(path.LastIndexOf('/') + 1);
            go = d != null ? Build(d, name, true) : NewObject(name, null, true);
            return templates[path] = go;
        }

        internal static GameObject BuildSceneObject(string scene, string typeName)
        {
            var d = Description($"Scenes/{scene}/{typeName}");
            if (d != null) return Build(d, typeName, false);
            var go = new GameObject(typeName);
            var type = Cloner.FindType(typeName);
            if (type == null) Debug.LogError($"Scene object type '{typeName}' not found");
            else Engine.AddComponent(go, type, false);
            FillTree(go, new List<Component>());
            return go;
        }

        static GameObject Build(JObject d, string name, bool asset)
        {
            var work = new List<(GameObject, Component, JObject)>();
            var root = NewObject(name, null, asset);
            Create(d, root, work);
            foreach (var (go, comp, fields) in work)
                foreach (var p in fields.Properties()) SetMember(comp, p.Name, p.Value, root, go);
            FillTree(root, new List<Component>());
            return root;
        }

        static void Create(JObject d, GameObject go, List<(GameObject, Component, JObject)> work)
        {
            if (d["tag"] != null) go.tag = (string)d["tag"];
            if (d["layer"] is JToken layer) go.layer = layer.Type == JTokenType.String ? LayerMask.NameToLayer((string)layer) : (int)layer;
            if (d["active"] != null) go.activeSelfFlag = (bool)d["active"];
            foreach (var p in (d["components"] as JObject)?.Properties() ?? Enumerable.Empty<JProperty>())
            {
                var type = Type(p.Name.Split('#')[0]);
                work.Add((go, Engine.AddComponent(go, type, false), (JObject)p.Value));
            }
            foreach (var p in (d["children"] as JObject)?.Properties() ?? Enumerable.Empty<JProperty>())
            {
                var child = NewObject(p.Name.Split('#')[0], go, false);
                Create((JObject)p.Value, child, work);
            }
            foreach (var p in d.Properties().Where(p => p.Name.Contains('.')))
            {
                string[] parts = p.Name.Split('.', 2);
                work.Add((go, go.GetComponent(Type(parts[0])), new JObject(new JProperty(parts[1], p.Value))));
            }
        }

        static Type Type(string name) => Cloner.FindType(name) ?? throw new ArgumentException($"Prefab description: unknown type '{name}'");

        static GameObject NewObject(string name, GameObject parent, bool asset)
        {
            var go = new GameObject(name);
            if (asset) { go.asset = true; go.sceneHandle = 0; }
            if (parent != null) go.transform.SetParentRaw(parent.transform);
            return go;
        }

        // ---- field values ----
        static void SetMember(object target, string name, JToken value, GameObject root, GameObject self)
        {
            Type type = null; Func<object> get = null; Action<object> set = null;
            for (var t = target.GetType(); type == null && t != null; t = t.BaseType)
            {
                if (t.GetField(name, Members) is FieldInfo f) { type = f.FieldType; get = () => f.GetValue(target); set = v => f.SetValue(target, v); }
                else if (t.GetProperty(name, Members) is PropertyInfo p) { type = p.PropertyType; get = () => p.GetValue(target); set = v => p.SetValue(target, v); }
            }
            if (type == null) throw new ArgumentException($"Prefab description: {target.GetType().Name} has no member '{name}'");
            if (typeof(UnityEventBase).IsAssignableFrom(type) && value is JArray calls)
            {
                var ev = (UnityEventBase)(get() ?? Cloner.NewEmpty(type));
                foreach (string call in calls)
                {
                    int slash = call.LastIndexOf('/'), dot = call.LastIndexOf('.');
                    var go = slash < 0 ? self : Find(root, call.Substring(0, slash));
                    ev.AddPersistentListener(go.GetComponent(Type(call.Substring(slash + 1, dot - slash - 1))), call.Substring(dot + 1));
                }
                set(ev);
                return;
            }
            if (value.Type == JTokenType.Null) keptNull.GetOrCreateValue(target).Add(name);
            set(Convert(value, type, get(), root, self));
        }

        static object Convert(JToken tok, Type type, object existing, GameObject root, GameObject self)
        {
            if (tok.Type == JTokenType.Null) return null;
            if (typeof(Object).IsAssignableFrom(type)) return Reference((string)tok, type, root, self);
            if (type == typeof(LayerMask))
                return (LayerMask)(tok.Type == JTokenType.Integer ? (int)tok : LayerMask.GetMask(tok is JArray a ? a.Select(x => (string)x).ToArray() : ((string)tok).Split('|')));
            if (type.IsEnum) return tok.Type == JTokenType.String ? Enum.Parse(type, ((string)tok).Replace('|', ',')) : Enum.ToObject(type, (int)tok);
            if (type.IsArray || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var elem = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = tok.Type == JTokenType.Integer
                    ? Enumerable.Range(0, (int)tok).Select(_ => typeof(Object).IsAssignableFrom(elem) ? null : elem.IsValueType ? Activator.CreateInstance(elem) : Cloner.NewEmpty(elem)).ToList()
                    : tok.Select(x => Convert(x, elem, null, root, self)).ToList();
                if (type.IsArray) { var arr = Array.CreateInstance(elem, items.Count); for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i); return arr; }
                var list = (IList)Activator.CreateInstance(type);
                foreach (var x in items) list.Add(x);
                return list;
            }
            if (tok is JArray numbers && !type.IsPrimitive)
            {
                var ctor = type.GetConstructors().First(c => c.GetParameters().Length == numbers.Count && c.GetParameters().All(p => p.ParameterType.IsPrimitive));
                return ctor.Invoke(ctor.GetParameters().Select((p, i) => numbers[i].ToObject(p.ParameterType)).ToArray());
            }
            if (tok is JObject members && existing is not IDictionary)
            {   // a dictionary (e.g. Animator.triggerStates) is read whole below
                var obj = existing ?? (type.IsValueType ? Activator.CreateInstance(type) : Cloner.NewEmpty(type));
                foreach (var p in members.Properties()) SetMember(obj, p.Name, p.Value, root, self);
                return obj;
            }
            return tok.ToObject(type);
        }

        static GameObject Find(GameObject root, string path) =>
            path == "" ? root : root.transform.Find(path)?.gameObject ?? throw new ArgumentException($"Prefab description: no object '{path}' in '{root.name}'");

        static Object Reference(string s, Type type, GameObject root, GameObject self)
        {
            if (s.StartsWith("@")) return Resources.Load(s.Substring(1), type);
            GameObject go; Type component = type;
            if (s == ".") go = self;
            else if (s == "" || root.transform.Find(s) != null) go = Find(root, s);
            else { int slash = s.LastIndexOf('/'); go = Find(root, slash < 0 ? "" : s.Substring(0, slash)); component = Type(s.Substring(slash + 1)); }
            if (type == typeof(GameObject)) return go;
            return go.GetComponent(component) ?? throw new ArgumentException($"Prefab description: no {component.Name} on '{go.name}' for '{s}'");
        }

        // ---- filling what a prefab would have wired ----
        internal static void FillTree(GameObject go, List<Component> path)
        {
            var children = go.transform.children.ToArray();
            var here = path.Concat(go.components.Where(c => c is not Transform)).ToList();
            foreach (var c in go.components.ToArray())
                if (c.GetType().Assembly != typeof(Object).Assembly) FillObject(c, c, go, here, 0);
            foreach (var child in children) FillTree(child.gameObject, here);
        }

        static void FillObject(object target, Component self, GameObject owner, List<Component> path, int depth)
        {
            if (depth > 7) return;
            var fields = Cloner.CopiedFields(target.GetType());
            foreach (var f in fields)
            {
                var ft = f.FieldType;
                var value = f.GetValue(target);
                if (keptNull.TryGetValue(target, out var names) && names.Contains(f.Name)) continue;
                if (typeof(Object).IsAssignableFrom(ft))
                {
                    if (value == null && !f.DeclaringType.IsAssignableFrom(ft) && !fields.Any(p => p.Name == f.Name + "Prefab" && p.FieldType == ft))
                        f.SetValue(target, Make(ft, f.Name, self, owner, path));
                    continue;
                }
                if (value == null) f.SetValue(target, value = Cloner.NewEmpty(ft));
                if (value is IList list)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (list[i] == null && ElementType(ft) is Type et && typeof(Object).IsAssignableFrom(et)) list[i] = Make(et, $"{f.Name} ({i})", self, owner, path);
                        else if (list[i] != null && !(list[i] is Object) && !list[i].GetType().IsValueType && list[i] is not string) FillObject(list[i], self, owner, path, depth + 1);
                    }
                }
                else if (value != null && value is not string && !ft.IsValueType && ft.Assembly != typeof(Object).Assembly) FillObject(value, self, owner, path, depth + 1);
            }
        }
        static Type ElementType(Type t) => t.IsArray ? t.GetElementType() : t.IsGenericType ? t.GetGenericArguments()[0] : null;

        static Object Make(Type type, string field, Component self, GameObject owner, List<Component> path)
        {
            bool prefab = field.EndsWith("prefab", StringComparison.OrdinalIgnoreCase);
            if (type == typeof(GameObject)) return NewObject(field, prefab ? null : owner, prefab);
            if (typeof(Transform).IsAssignableFrom(type))
            {
                string n = field.Trim('_').ToLowerInvariant();
                return n == "transform" || n == "recttransform" ? owner.transform : NewObject(field, prefab ? null : owner, prefab).transform;
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (!prefab && owner.components.FirstOrDefault(c => type.IsInstanceOfType(c) && c != self) is Component own) return own;
                if (path.LastOrDefault(c => type.IsInstanceOfType(c) && c != self) is Component up) return up;
                var concrete = Cloner.Concrete(type);
                if (concrete == null) return null;
                var go = NewObject(field, prefab ? null : owner, prefab);
                var comp = Engine.AddComponent(go, concrete, false);
                FillTree(go, path);
                return comp;
            }
            if (type.IsAbstract || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, System.Type.EmptyTypes) == null) return null;
            var asset = (Object)Activator.CreateInstance(type, true);
            asset.name = field;
            return asset;
        }
    }
}
