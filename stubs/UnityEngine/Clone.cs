// Stand-in for Unity's serialization-based cloning (Object.Instantiate) and for the scene data that is not written (blank placeholders).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Clone
    {
        internal static Transform TransformOf(Object o) => (o as GameObject)?.transform ?? (o as Component)?.transform;

        internal static Object Of(Object original, Transform parent, bool worldSpace)
        {
            var src = original as GameObject ?? (original as Component)?.gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (src == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var root = Build(src, map, true);
            foreach (var pair in map.ToArray())
                if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
            // Components are registered once their fields are copied; they wake when the placed clone activates.
            foreach (var copy in map.Values) if (copy is Component c) Engine.Added(c);
            root.name = src.name + "(Clone)";
            if (parent != null)
            {
                var t = root.transform;
                var pos = t.position; var rot = t.rotation;
                t.parentT = parent;
                parent.children.Add(t);
                if (worldSpace) { t.position = pos; t.rotation = rot; }
            }
            root.asset = false;
            if (root.activeInHierarchy) Engine.ActiveChanged(root, true);
            return (Object)map[original];
        }

        static GameObject Build(GameObject src, Dictionary<object, object> map, bool isRoot)
        {
            var go = isRoot ? new GameObject(src.name, true) : new GameObject(src.name);
            go.tag = src.tag; go.layer = src.layer; go.activeSelfValue = src.activeSelfValue; go.placeholder = src.placeholder;
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (var c in src.components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in src.transform.children)
            {
                var cgo = Build(child.gameObject, map, false);
                cgo.transform.parentT = go.transform;
                go.transform.children.Add(cgo.transform);
            }
            return go;
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && Serializable(f.FieldType))
                        yield return f;
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericType;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (var f in SerializedFields(src.GetType())) f.SetValue(dst, Value(f.GetValue(src), map));
        }

        static object Value(object v, Dictionary<object, object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(Value(a.GetValue(i), map), i);
                    return arr;
                case IList list:
                    var copy = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var item in list) copy.Add(Value(item, map));
                    return copy;
            }
            var type = v.GetType();
            // A struct value is handed over whole here, with its unserialized fields and with any
            // object references inside it still pointing at the originals. Unity copies only the
            // struct's serialized fields and remaps its references into the clone.
            if (type.IsValueType) return v;
            // Plain class values are copied at every depth of nesting here, while Unity's
            // serializer stops nesting them at a depth of ten.
            var n = Activator.CreateInstance(type, true);
            CopyFields(v, n, map);
            return n;
        }
    }

    /// <summary>Blank placeholders for the scene data that is not written: the host fills a built component's null references.</summary>
    public static class Blank
    {
        static int depth;

        /// <summary>The host's inspector values, applied to each component once its placeholders are in.</summary>
        public static Action<Component> Filled;

        /// <summary>Gives each serialized reference of c that is still null a blank placeholder; returns c.</summary>
        public static T Fill<T>(T c) where T : Component
        {
            if (depth > 3) return c;
            depth++;
            try
            {
                foreach (var f in Clone.SerializedFields(c.GetType()))
                {
                    if (f.GetValue(c) != null || f.FieldType.IsAbstract) continue;
                    // Unity never leaves a serialized string, array, list or plain class null.
                    if (f.FieldType == typeof(string)) f.SetValue(c, "");
                    else if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                    else if (!typeof(Object).IsAssignableFrom(f.FieldType)) f.SetValue(c, Activator.CreateInstance(f.FieldType, true));
                    else if (f.IsDefined(typeof(HideInInspector))) continue; // no inspector wiring: only the code sets it
                    else if (f.FieldType == typeof(GameObject)) f.SetValue(c, Child(c.gameObject, f.Name, null));
                    else if (typeof(Transform).IsAssignableFrom(f.FieldType)) f.SetValue(c, Child(c.gameObject, f.Name, null).transform);
                    else if (typeof(Component).IsAssignableFrom(f.FieldType)) f.SetValue(c, Child(c.gameObject, f.Name, f.FieldType).GetComponent(f.FieldType));
                    else { var o = (Object)Activator.CreateInstance(f.FieldType, true); o.name = f.Name; f.SetValue(c, o); }
                }
            }
            finally { depth--; }
            Filled?.Invoke(c);
            return c;
        }

        /// <summary>Marks an object built from unwritten scene data: it answers GetChild and GetComponent with blanks.</summary>
        public static void Mark(GameObject go) => go.placeholder = true;

        /// <summary>A blank child object named after a field, carrying the given component type.</summary>
        public static GameObject Child(GameObject parent, string name, Type type)
        {
            var go = new GameObject(name) { placeholder = true };
            go.transform.parentT = parent.transform;
            parent.transform.children.Add(go.transform);
            if (type != null) Add(go, type);
            return go;
        }

        internal static Component Add(GameObject go, Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = go;
            go.components.Add(c);
            Fill(c);
            Engine.Added(c);
            return c;
        }
    }
}
