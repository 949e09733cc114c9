// Stand-in for UnityEngine.GameObject (Unity engine): components, activation with OnEnable/OnDisable, tags, Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool self = true, dying, kept;
        internal string sceneName;
        public Transform transform { get; private set; }
        public string tag { get; set; } = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            sceneName = SceneManagement.SceneManager.building ?? SceneManagement.SceneManager.CurrentScene ?? "";
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public bool activeSelf => self;
        public bool activeInHierarchy => !destroyed && !dying && self && (transform.parentT == null || transform.parentT.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (self == value) return;
            self = value;
            Refresh();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return ReplaceTransform(type);
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            FillNulls(c);
            components.Add(c);
            RefreshSelf();
            return c;
        }

        // Unity swaps the Transform for a RectTransform when one is added.
        internal Transform ReplaceTransform(Type type)
        {
            var old = transform;
            var t = (Transform)Activator.CreateInstance(type, true);
            t.gameObject = this;
            t.localPosition = old.localPosition; t.localScale = old.localScale; t.rotation = old.rotation;
            t.parentT = old.parentT; t.children = old.children;
            foreach (var ch in t.children) ch.parentT = t;
            if (t.parentT != null) t.parentT.children[t.parentT.children.IndexOf(old)] = t;
            components[components.IndexOf(old)] = t;
            old.destroyed = true;
            return transform = t;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t) return t;
            return default;
        }
        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in components) if (c is T t) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            foreach (var c in Collect<T>(includeInactive)) return c;
            return default;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Collect<T>(includeInactive).ToArray();

        List<T> Collect<T>(bool includeInactive, List<T> into = null)
        {
            into = into ?? new List<T>();
            if (!includeInactive && !activeInHierarchy) return into;
            foreach (var c in components) if (c is T t) into.Add(t);
            foreach (var ch in transform.children) ch.gameObject.Collect(includeInactive, into);
            return into;
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parentT)
                if (t.gameObject.activeInHierarchy)
                    foreach (var c in t.gameObject.components) if (c is T r) return r;
            return default;
        }

        public static GameObject Find(string name)
        {
            // This matches the whole name only; Unity's Find treats a name containing '/' as a
            // path through the hierarchy.
            foreach (var go in Engine.objects) if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // An undefined tag simply finds nothing in this stub, whereas Unity throws for a tag
            // that is not defined in its tag list.
            foreach (var go in Engine.objects) if (go.tag == tag && go.activeInHierarchy) return go;
            return null;
        }

        // Sends Awake / OnEnable / OnDisable down the hierarchy so each component matches its active state.
        internal void Refresh()
        {
            if (destroyed) return;
            RefreshSelf();
            foreach (var ch in transform.children.ToArray()) ch.gameObject.Refresh();
        }

        void RefreshSelf()
        {
            foreach (var c in components.ToArray())
            {
                if (c.destroyed) continue;
                if (!c.awoken && activeInHierarchy) { c.awoken = true; Engine.Send(c, "Awake"); }
                if (c is Behaviour b) b.Sync();
                if (!activeInHierarchy && c is MonoBehaviour m) m.StopAllCoroutines();
            }
        }

        internal void Kill()
        {
            if (destroyed) return;
            var all = new List<GameObject>();
            Gather(all);
            foreach (var go in all) go.dying = true;
            foreach (var go in all) go.RefreshSelf();
            foreach (var go in all)
                foreach (var c in go.components.ToArray())
                    if (c.awoken && !c.destroyed) Engine.Send(c, "OnDestroy");
            foreach (var go in all)
            {
                go.destroyed = true;
                foreach (var c in go.components) c.destroyed = true;
                Engine.objects.Remove(go);
            }
            transform.parentT?.children.Remove(transform);
        }

        void Gather(List<GameObject> all)
        {
            all.Add(this);
            foreach (var ch in transform.children) ch.gameObject.Gather(all);
        }
    }
}
