// Stand-in for Unity's serializer as used by Instantiate and AddComponent: which fields are serialized, deep copy of a
// hierarchy with references inside it remapped, type lookup by name across the loaded assemblies.
#pragma warning disable SYSLIB0050 // Type.IsSerializable / FieldInfo.IsNotSerialized: what Unity's serializer looks at
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // stand-in (engine) types keep all their state; game types only what Unity serializes
        static bool IsEngine(Type t) => t.Assembly == typeof(Object).Assembly;

        internal static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && !IsCollection(t.GetElementType()) && IsSerializableType(t.GetElementType());
            if (IsList(t)) return !IsCollection(t.GetGenericArguments()[0]) && IsSerializableType(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || typeof(YieldInstruction).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || t.Assembly == typeof(object).Assembly) return false;
            return IsEngine(t) || t.IsSerializable;
        }
        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        static bool IsCollection(Type t) => t.IsArray || IsList(t);

        internal static bool IsSerializedField(FieldInfo f) =>
            !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && IsSerializableType(f.FieldType);

        // the fields a copy carries for an object of type t (base bookkeeping classes of the stand-in excluded)
        static readonly Dictionary<Type, FieldInfo[]> copied = new Dictionary<Type, FieldInfo[]>();
        internal static FieldInfo[] CopiedFields(Type type)
        {
            if (copied.TryGetValue(type, out var list)) return list;
            var result = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                    if (IsEngine(t) ? !f.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(f.FieldType) : IsSerializedField(f)) result.Add(f);
            return copied[type] = result.ToArray();
        }

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, (Vector3 pos, Quaternion rot)? place)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                // Objects that are neither GameObjects nor components get a shallow memberwise
                // copy here, so their reference fields, lists and arrays are shared with the
                // original. Unity instead copies such an object through its serializer, which
                // gives the copy its own serialized data.
                var copy = (Object)memberwiseClone.Invoke(original, null);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var root = CopyTree(src, map);
            foreach (var pair in map.ToArray())
                if (pair.Key is Component c && c is not Transform) CopyFields(c, pair.Value, map);
            root.name = src.name + "(Clone)";
            if (place != null)
            {
                root.transform.SetParentRaw(parent);
                root.transform.position = place.Value.pos; root.transform.rotation = place.Value.rot;
            }
            else
            {
                root.transform.SetParentRaw(parent);
                if (parent == null || worldPositionStays) { root.transform.position = src.transform.position; root.transform.rotation = src.transform.rotation; }
            }
            Engine.Activate(root);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            var dst = new GameObject(src.name) { activeSelfFlag = src.activeSelfFlag, tag = src.tag, layer = src.layer };
            map[src] = dst;
            map[src.transform] = dst.transform;
            RectTransform s = (RectTransform)src.transform, d = (RectTransform)dst.transform;
            d.localPosition = s.localPosition; d.localRotation = s.localRotation; d.localScale = s.localScale;
            d.pivot = s.pivot; d.anchorMin = s.anchorMin; d.anchorMax = s.anchorMax; d.sizeDelta = s.sizeDelta;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)copy)._enabled = b._enabled;
                dst.Attach(copy);
                map[c] = copy;
            }
            foreach (var child in src.transform.children) CopyTree(child.gameObject, map).transform.SetParentRaw(dst.transform);
            return dst;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (var f in CopiedFields(src.GetType())) f.SetValue(dst, CopyValue(f.GetValue(src), map));
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsValueType)
            {
                if (!HasReferences(t)) return v;
                object boxed = memberwiseClone.Invoke(v, null);   // a boxed copy; its reference fields remapped
                CopyFields(v, boxed, map);
                return boxed;
            }
            if (map.TryGetValue(v, out var seen)) return seen;
            if (v is Array a)
            {
                var copy = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = copy;
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
                return copy;
            }
            if (v is IList list && t.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(t);
                map[v] = copy;
                foreach (var e in list) copy.Add(CopyValue(e, map));
                return copy;
            }
            if (v is IDictionary dict)
            {
                var copy = (IDictionary)Activator.CreateInstance(t);
                map[v] = copy;
                foreach (DictionaryEntry e in dict) copy[CopyValue(e.Key, map)] = CopyValue(e.Value, map);
                return copy;
            }
            if (!IsSerializableType(t)) return v;
            var obj = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            map[v] = obj;
            CopyFields(v, obj, map);
            return obj;
        }

        static readonly Dictionary<Type, bool> hasRefs = new Dictionary<Type, bool>();
        static bool HasReferences(Type t)
        {
            if (hasRefs.TryGetValue(t, out var r)) return r;
            hasRefs[t] = false;
            r = CopiedFields(t).Any(f => !f.FieldType.IsPrimitive && !f.FieldType.IsEnum && (!f.FieldType.IsValueType || HasReferences(f.FieldType)) && f.FieldType != typeof(string));
            return hasRefs[t] = r;
        }

        // what AddComponent leaves non-null: serialized strings, lists, arrays and [Serializable] class fields
        internal static void InitSerialized(object target, int depth = 0)
        {
            // Recursion stops past depth 7 here, while Unity's serializer nests serializable class
            // fields down to its depth limit of 10.
            if (IsEngine(target.GetType()) || depth > 7) return;
            foreach (var f in CopiedFields(target.GetType()))
            {
                var ft = f.FieldType;
                if (f.GetValue(target) is object existing) { if (!ft.IsValueType && !typeof(Object).IsAssignableFrom(ft) && !IsCollection(ft) && ft != typeof(string)) InitSerialized(existing, depth + 1); continue; }
                if (typeof(Object).IsAssignableFrom(ft)) continue;
                var value = NewEmpty(ft);
                f.SetValue(target, value);
                if (value != null && !IsCollection(ft) && ft != typeof(string)) InitSerialized(value, depth + 1);
            }
        }

        internal static object NewEmpty(Type t)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsValueType || t.IsAbstract) return null;
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
        }

        // ---- types by name ----
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        static Type[] allTypes;

        // every type of the assemblies in the program's folder (the game's included, even before it is touched)
        static Type[] AllTypes()
        {
            if (allTypes != null) return allTypes;
            foreach (var dll in System.IO.Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
                try { Assembly.Load(AssemblyName.GetAssemblyName(dll)); } catch (Exception) { }
            return allTypes = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(a =>
            {
                try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); }
            }).ToArray();
        }

        // a game type (global namespace) wins over an engine type of the same short name
        internal static Type FindType(string name)
        {
            if (types.TryGetValue(name, out var t)) return t;
            t = AllTypes().Where(x => x.FullName == name || x.Name == name && !x.IsNested)
                .OrderBy(x => x.FullName == name ? 0 : IsEngine(x) ? 2 : 1).FirstOrDefault();
            return types[name] = t;
        }

        static readonly Dictionary<Type, Type> concrete = new Dictionary<Type, Type>();
        // a component type that can be added for a requested (maybe abstract) type
        internal static Type Concrete(Type t)
        {
            if (!t.IsAbstract && !t.IsInterface) return t;
            if (concrete.TryGetValue(t, out var c)) return c;
            c = AllTypes().Where(x => t.IsAssignableFrom(x) && !x.IsAbstract && !x.IsGenericType && typeof(Component).IsAssignableFrom(x))
                .OrderBy(x => x.Name.Length).ThenBy(x => x.Name, StringComparer.Ordinal).FirstOrDefault();
            return concrete[t] = c;
        }
    }
}
