// Stand-in for UnityEngine.Object (Unity engine): destroyed objects compare equal to null; Destroy, Find, Instantiate, DontDestroyOnLoad.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objName;

        public virtual string name { get => objName; set => objName = value; }

        static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().Name + ")";

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (Alive(obj)) Engine.destroys.Add((obj, Time.time + t));
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.kept = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var c in Engine.Live<T>()) return c;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object => new List<T>(Engine.Live<T>()).ToArray();

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var srcGo = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component from, Component to)>();
            var root = CloneTree(srcGo, map, pairs);
            root.name = srcGo.name + "(Clone)";
            foreach (var (from, to) in pairs) CopyFields(from, to, map);
            if (parent != null) root.transform.SetParentRaw(parent);
            else root.transform.localPosition = srcGo.transform.position;
            root.Refresh();
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.name) { tag = src.tag };
            go.self = src.activeSelf;
            if (src.transform.GetType() != typeof(Transform)) go.ReplaceTransform(src.transform.GetType());
            map[src] = go;
            foreach (var c in src.components)
            {
                var copy = c is Transform ? go.transform : (Component)Activator.CreateInstance(c.GetType(), true);
                if (!(c is Transform)) { copy.gameObject = go; go.components.Add(copy); }
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (var child in src.transform.children)
                CloneTree(child.gameObject, map, pairs).transform.SetParentRaw(go.transform);
            return go;
        }

        static readonly Assembly engineAsm = typeof(Object).Assembly;
        static readonly HashSet<Type> coreBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour) };
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // As Unity's serializer: only public / [SerializeField] fields of serializable types are copied;
        // Object references into the cloned hierarchy point at the copies.
        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            if (from is Behaviour b) ((Behaviour)to).enabledField = b.enabledField;
            foreach (var f in SerializedFields(from.GetType())) f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && !coreBases.Contains(t); t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                    if (!f.IsInitOnly && SerializableType(f.FieldType) &&
                        (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                        yield return f;
        }

        // Unity's serializer never leaves a serialized string, array, list or serializable class null.
        internal static void FillNulls(object o)
        {
            foreach (var f in SerializedFields(o.GetType()))
            {
                if (f.DeclaringType.Assembly == engineAsm || f.GetValue(o) != null || f.FieldType.IsValueType || typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                var t = f.FieldType;
                if (t == typeof(string)) f.SetValue(o, "");
                else if (t.IsArray) f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.GetConstructor(Type.EmptyTypes) != null)
                {
                    var v = Activator.CreateInstance(t);
                    f.SetValue(o, v);
                    FillNulls(v);
                }
            }
        }

        static bool SerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // An array or List of arrays or Lists passes this check here, whereas Unity does not
            // serialize such nested collections.
            if (t.IsArray) return SerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
            if (t.Assembly == engineAsm) return true;
            return !typeof(IEnumerable).IsAssignableFrom(t) && !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false);
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsValueType || v is string) return v;
            // Shared references stay shared here because copies are looked up in map; Unity's
            // serializer copies plain serializable objects inline, so two fields pointing at one
            // object get separate copies after Instantiate.
            if (map.TryGetValue(v, out var done)) return done;
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = na;
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                return na;
            }
            if (v is IList l && t.IsGenericType)
            {
                var nl = (IList)Activator.CreateInstance(t);
                map[v] = nl;
                foreach (var e in l) nl.Add(CopyValue(e, map));
                return nl;
            }
            if (!(t.Assembly == engineAsm || t.IsDefined(typeof(SerializableAttribute), false))) return v;
            var n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            map[v] = n;
            CopyFields(v, n, map);
            return n;
        }
    }
}
