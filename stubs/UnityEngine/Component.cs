// Stand-in for UnityEngine.Component and UnityEngine.Behaviour (Unity engine): a part of a GameObject; enabled with OnEnable/OnDisable.
namespace UnityEngine
{
    public class Component : Object
    {
        internal bool awoken;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        /// <summary>
        /// This only compares the strings, so an undefined tag simply gives false; Unity reports an
        /// error for a tag missing from its tag list.
        /// </summary>
        public bool CompareTag(string t) => gameObject.tag == t;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true, on;

        public bool enabled
        {
            get => enabledField;
            set { if (enabledField == value) return; enabledField = value; Sync(); }
        }

        internal void Sync()
        {
            bool want = enabledField && awoken && !destroyed && gameObject.activeInHierarchy;
            if (want == on) return;
            on = want;
            Engine.Send(this, want ? "OnEnable" : "OnDisable");
        }
    }
}
