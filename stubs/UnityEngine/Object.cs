// Stand-in for UnityEngine's Object and ScriptableObject: names, null checks that see destroyed objects, Instantiate (tree cloning), Destroy and FindObjectsOfType.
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

        public virtual string name { get; set; } = "";

        /// <summary>A destroyed object equals null.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed, bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

        /// <summary>
        /// A destroyed object does not Equals null here, because only reference identity counts,
        /// whereas Unity's Equals compares as its == operator does and reports a destroyed object
        /// as equal to null.
        /// </summary>
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

        public static Object Instantiate(Object original) => Cloner.Clone(original, Cloner.Place.Original, null, default, default);
        public static Object Instantiate(Object original, Transform parent) => Instantiate(original, parent, false);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) =>
            Cloner.Clone(original, instantiateInWorldSpace ? Cloner.Place.KeepWorld : Cloner.Place.KeepLocal, parent, default, default);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Instantiate(original, position, rotation, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) =>
            Cloner.Clone(original, Cloner.Place.At, parent, position, rotation);

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Instantiate((Object)original, parent, worldPositionStays);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Instantiate((Object)original, position, rotation, parent);

        /// <summary>Destroys at the end of the frame, or after t seconds of game time.</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj) UnityStub.Engine.destroys.Add((obj, Time.timeD + t));
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj) DestroyNow(obj);
        }

        /// <summary>OnDisable for the whole tree, then OnDestroy (only where Awake ran), then detached and null.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                var tree = new List<GameObject>();
                Gather(go, tree);
                foreach (var g in tree)
                {
                    foreach (var c in g.components.ToArray())
                    {
                        if (c is MonoBehaviour mb && !mb.destroyed) mb.Sleep();
                    }
                }
                foreach (var g in tree)
                {
                    foreach (var c in g.components.ToArray())
                    {
                        if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Messages.Send(mb, "OnDestroy");
                    }
                }
                go.transform.SetParentRaw(null);
                foreach (var g in tree)
                {
                    foreach (var c in g.components)
                    {
                        c.destroyed = true;
                        if (c is MonoBehaviour mb) UnityStub.Engine.behaviours.Remove(mb);
                    }
                    g.destroyed = true;
                    UnityStub.Engine.objects.Remove(g);
                }
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
            }
            else if (obj is Component comp)
            {
                if (comp is MonoBehaviour mb)
                {
                    mb.Sleep();
                    if (mb.awoken) Messages.Send(mb, "OnDestroy");
                    UnityStub.Engine.behaviours.Remove(mb);
                }
                comp.gameObject.components.Remove(comp);
                comp.destroyed = true;
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void Gather(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (var child in go.transform.children) Gather(child.gameObject, tree);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            var all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }

        /// <summary>Components of type T on objects that are active in the hierarchy.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var go in UnityStub.Engine.objects)
            {
                if (go is T g && go.activeInHierarchy) list.Add(g);
                bool active = false, checkedActive = false;
                foreach (var c in go.components)
                {
                    if (c is T t && !c.destroyed)
                    {
                        if (!checkedActive)
                        {
                            active = go.activeInHierarchy;
                            checkedActive = true;
                        }
                        if (active) list.Add(t);
                    }
                }
            }
            return list.ToArray();
        }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// The instance is only constructed here and no Awake or OnEnable is called, while Unity's
        /// CreateInstance calls Awake and OnEnable on the new ScriptableObject.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }

    /// <summary>
    /// Instantiate's copy: the GameObject tree with names, layers, tags, active flags and local transforms, and each
    /// component as a new instance with its serialized fields copied (references into the tree remapped).
    /// </summary>
    internal static class Cloner
    {
        internal enum Place { Original, KeepLocal, KeepWorld, At }

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static readonly Assembly standIn = typeof(Object).Assembly;

        internal static Object Clone(Object original, Place place, Transform parent, Vector3 position, Quaternion rotation)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                var type = original.GetType();
                var copy = (Object)(type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true)
                    : RuntimeHelpers.GetUninitializedObject(type));
                CopyFields(original, copy, new Dictionary<Object, Object>());
                copy.name = original.name + " (Clone)";
                return copy;
            }

            var map = new Dictionary<Object, Object>();
            var root = CloneTree(source, map);
            foreach (var pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
            }
            root.name = source.name + " (Clone)";

            var t = root.transform;
            // With no parent given, the clone goes under the stub engine's build root when one is
            // set, whereas Unity places it at the root of the scene.
            if (parent == null && UnityStub.Engine.buildRoot != null) parent = UnityStub.Engine.buildRoot.transform;
            t.SetParentRaw(parent);
            switch (place)
            {
                case Place.Original:
                    t.position = source.transform.position;
                    t.rotation = source.transform.rotation;
                    break;
                case Place.KeepWorld:
                    t.position = source.transform.position;
                    t.rotation = source.transform.rotation;
                    var s = source.transform.lossyScale;
                    var ps = parent == null ? Vector3.one : parent.lossyScale;
                    t.localScale = new Vector3(ps.x == 0 ? 0 : s.x / ps.x, ps.y == 0 ? 0 : s.y / ps.y, ps.z == 0 ? 0 : s.z / ps.z);
                    break;
                case Place.At:
                    t.position = position;
                    t.rotation = rotation;
                    break;
            }
            if (root.activeInHierarchy) GameObject.Activate(root);
            return original is GameObject ? root : map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, true);
            map[source] = go;
            go.layer = source.layer;
            go.tag = source.tag;
            go.SetActiveRaw(source.activeSelf);
            var st = source.transform;
            go.transform.localPosition = st.localPosition;
            go.transform.localRotation = st.localRotation;
            go.transform.localScale = st.localScale;
            map[st] = go.transform;
            foreach (var c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = go.AddComponentRaw(c.GetType());
                if (c is Behaviour b) ((Behaviour)copy).enabled = b.enabled;
                map[c] = copy;
            }
            foreach (var child in st.children)
            {
                CloneTree(child.gameObject, map).transform.SetParentRaw(go.transform);
            }
            return go;
        }

        /// <summary>
        /// Game classes: public and [SerializeField] fields. Stand-in classes: every instance field not marked
        /// [NonSerialized] (their hidden state is what Unity would copy). The base bookkeeping is never copied.
        /// </summary>
        static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var fields)) return fields;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (t.Assembly == standIn || f.IsPublic || f.IsDefined(typeof(SerializeField), true)) list.Add(f);
                }
            }
            fields = list.ToArray();
            fieldCache[type] = fields;
            return fields;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (var f in Fields(from.GetType()))
            {
                if (TryCopy(f.GetValue(from), f.FieldType, map, depth, out var value)) f.SetValue(to, value);
            }
        }

        /// <summary>False when the value is of a kind Unity does not serialize (the new instance keeps its default).</summary>
        static bool TryCopy(object value, Type type, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = null;
            if (typeof(Delegate).IsAssignableFrom(type) || depth > 10) return false;
            // A null list, array or serializable class field stays null in the clone, while Unity
            // does not keep such a null and gives an empty collection or a newly constructed
            // instance.
            if (value == null) return !type.IsValueType;
            if (value is Object o)
            {
                result = map.TryGetValue(o, out var mapped) ? mapped : o;
                return true;
            }
            var vt = value.GetType();
            if (vt.IsPrimitive || vt.IsEnum || value is string || value is decimal)
            {
                result = value;
                return true;
            }
            // Any struct is copied as it is, even one without [Serializable], whose field Unity
            // would leave at its default.
            if (vt.IsValueType)
            {
                result = value;
                return true;
            }
            if (vt.IsArray)
            {
                var source = (Array)value;
                var element = vt.GetElementType();
                if (source.Rank != 1 || typeof(Delegate).IsAssignableFrom(element)) return false;
                var copy = Array.CreateInstance(element, source.Length);
                for (int i = 0; i < source.Length; i++)
                {
                    if (TryCopy(source.GetValue(i), element, map, depth + 1, out var item)) copy.SetValue(item, i);
                }
                result = copy;
                return true;
            }
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                var element = vt.GetGenericArguments()[0];
                if (typeof(Delegate).IsAssignableFrom(element)) return false;
                var copy = (IList)Activator.CreateInstance(vt);
                foreach (var e in (IList)value)
                {
                    copy.Add(TryCopy(e, element, map, depth + 1, out var item) ? item : null);
                }
                result = copy;
                return true;
            }
            if (vt.IsDefined(typeof(SerializableAttribute), false) && !vt.IsAbstract && !vt.IsGenericType && !(value is IEnumerable))
            {
                object copy = vt.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(vt, true)
                    : RuntimeHelpers.GetUninitializedObject(vt);
                CopyFields(value, copy, map, depth + 1);
                result = copy;
                return true;
            }
            return false;
        }
    }
}
