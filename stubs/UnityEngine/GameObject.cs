// Stand-in for UnityEngine's GameObject and Component: a named, tagged, layered object holding components in a transform hierarchy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool active = true;

        public Transform transform { get; }
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";

        public GameObject(string name) : this(name, true)
        {
            if (UnityStub.Engine.buildRoot != null) transform.SetParentRaw(UnityStub.Engine.buildRoot.transform);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (var t in components) AddComponent(t);
        }

        /// <summary>Registered object with a transform and nothing else (Instantiate and the scene root use it).</summary>
        internal GameObject(string name, bool register)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            UnityStub.Engine.objects.Add(this);
        }

        public bool activeSelf => active;

        public bool activeInHierarchy
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    if (!t.gameObject.active) return false;
                }
                return !destroyed;
            }
        }

        /// <summary>Switching on wakes or enables the hierarchy at once; switching off disables it and stops its coroutines.</summary>
        public void SetActive(bool value)
        {
            if (active == value || destroyed) return;
            bool was = activeInHierarchy;
            active = value;
            ActiveChanged(was);
        }

        internal void SetActiveRaw(bool value) { active = value; }

        internal void ActiveChanged(bool wasActiveInHierarchy)
        {
            bool now = activeInHierarchy;
            if (now && !wasActiveInHierarchy) Activate(this);
            else if (!now && wasActiveInHierarchy) Deactivate(this);
        }

        /// <summary>Depth first, own components before children; re-checked before each step because game code switches objects while this runs.</summary>
        internal static void Activate(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (c is MonoBehaviour mb && !mb.destroyed) mb.Wake();
            }
            foreach (var child in go.transform.children.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (child.parent == go.transform && child.gameObject.activeSelf) Activate(child.gameObject);
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                if (go.activeInHierarchy) return;
                if (c is MonoBehaviour mb) mb.Sleep();
            }
            foreach (var child in go.transform.children.ToArray())
            {
                if (go.activeInHierarchy) return;
                if (child.parent == go.transform && child.gameObject.activeSelf) Deactivate(child.gameObject);
            }
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>Adds a new component; it wakes (Awake, OnEnable) at once when the object is active in the hierarchy.</summary>
        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform)) return transform;
            var c = AddComponentRaw(componentType);
            if (c is MonoBehaviour mb && activeInHierarchy) mb.Wake();
            return c;
        }

        internal Component AddComponentRaw(Type componentType)
        {
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour mb) UnityStub.Engine.behaviours.Add(mb);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
            {
                if (c is T t && !c.destroyed) return t;
            }
            return default;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);

        /// <summary>This object first, then its descendants depth first; inactive objects only when asked.</summary>
        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            var list = new List<Component>();
            Collect(type, includeInactive, list, true);
            return list.Count > 0 ? list[0] : null;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<Component>();
            Collect(typeof(T), includeInactive, list, false);
            var result = new T[list.Count];
            for (int i = 0; i < result.Length; i++) result[i] = (T)(object)list[i];
            return result;
        }

        void Collect(Type type, bool includeInactive, List<Component> list, bool firstOnly)
        {
            if (includeInactive || activeInHierarchy)
            {
                foreach (var c in components)
                {
                    if (!c.destroyed && type.IsInstanceOfType(c))
                    {
                        list.Add(c);
                        if (firstOnly) return;
                    }
                }
            }
            foreach (var child in transform.children)
            {
                child.gameObject.Collect(type, includeInactive, list, firstOnly);
                if (firstOnly && list.Count > 0) return;
            }
        }

        /// <summary>This object first, then its ancestors; inactive objects only when asked.</summary>
        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            for (var t = transform; t != null; t = t.parent)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        /// <summary>The first object active in the hierarchy with this tag, or null.</summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (var go in UnityStub.Engine.objects)
            {
                if (go.tag == tag && go.activeInHierarchy) return go;
            }
            return null;
        }

        /// <summary>Sends a message (e.g. OnTriggerEnter) to every MonoBehaviour here, enabled or not.</summary>
        internal void SendMessageToAll(string method, object arg)
        {
            foreach (var c in components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed && !destroyed) Messages.Send(mb, method, true, arg);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive = false) => gameObject.GetComponentInChildren(type, includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>(bool includeInactive = false) => gameObject.GetComponentInParent<T>(includeInactive);
    }
}
