// Stand-in for the Unity engine's object model: Object (name, a destroyed object equals null,
// Destroy, Instantiate, FindObjectOfType, DontDestroyOnLoad), GameObject, Component, Behaviour and
// MonoBehaviour. The engine's work behind them (lifecycle, scenes, placeholders, copies) is in EngineHost.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal string objName = "";
        internal bool destroyed;

        public string name
        {
            get => this is Component c ? c.go.objName : objName;
            set { if (this is Component c) c.go.objName = value; else objName = value; }
        }

        internal Object CloneRaw() => (Object)MemberwiseClone();
        public override string ToString() => name + " (" + GetType().FullName + ")";
        public override bool Equals(object other) => other is Object o ? this == o : other == null && Dead(this);
        public override int GetHashCode() => base.GetHashCode();

        static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);

        public static void Destroy(Object obj) => EngineHost.QueueDestroy(obj);
        public static void DontDestroyOnLoad(Object target) => EngineHost.KeepOnLoad(target);
        public static T FindObjectOfType<T>() where T : Object =>
            EngineHost.LiveComponents().OfType<T>().FirstOrDefault(t => (t as Component).go.activeInHierarchy);
        public static Object Instantiate(Object original) => EngineHost.Copy(original, null);
        public static T Instantiate<T>(T original) where T : Object => (T)EngineHost.Copy(original, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)EngineHost.Copy(original, t => { t.position = position; t.rotation = rotation; });
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeField = true, sceneContent, persistent, inScene;

        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool inCurrentScene)
        {
            objName = name;
            // Every GameObject made here starts with a RectTransform, where Unity gives a
            // GameObject made with new GameObject a plain Transform.
            var t = new RectTransform { go = this };
            components.Add(t);
            transform = t;
            if (inCurrentScene) EngineHost.AddRoot(t);
        }

        public Transform transform { get; internal set; }
        public GameObject gameObject => this;
        /// <summary>
        /// Internal on GameObject in this stub, while Unity's GameObject.tag is public; outside
        /// code reaches it through a component's tag.
        /// </summary>
        internal string tag = "Untagged";
        public bool activeSelf => activeField;
        public bool activeInHierarchy => activeField && (transform.parentField == null || transform.parentField.go.activeInHierarchy);
        public bool active => activeInHierarchy;

        public void SetActive(bool value)
        {
            if (activeField == value) return;
            activeField = value;
            EngineHost.Sync(this);
        }

        public T AddComponent<T>() where T : Component => (T)EngineHost.Add(this, typeof(T), false);

        internal Component Existing(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        /// <summary>
        /// On a GameObject flagged sceneContent, a component that is not attached is added as a
        /// placeholder; Unity's GetComponent gives null when none is attached.
        /// </summary>
        public Component GetComponent(Type type) => Existing(type) ?? (sceneContent ? EngineHost.AddPlaceholder(this, type) : null);

        public T GetComponentInChildren<T>()
        {
            foreach (Component c in EngineHost.Tree(this, false)) if (c is T t) return t;
            // As in GetComponent, scene content gets a placeholder added to this object when no
            // match is found, where Unity would give null.
            return sceneContent ? (T)(object)EngineHost.AddPlaceholder(this, typeof(T)) : default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => EngineHost.Tree(this, includeInactive).OfType<T>().ToArray();

        public static GameObject Find(string name) => EngineHost.Find(name);
        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) =>
            EngineHost.LiveComponents().OfType<Transform>().Select(t => t.go).FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public string tag { get => go.tag; set => go.tag = value; }
        public bool CompareTag(string tag) => go.tag == tag;
        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);

        /// <summary>Called on a copy made by Instantiate: drop state a copy must not share.</summary>
        internal virtual void OnCopied() { }
        /// <summary>Called when made as scene content (table, placeholder): take the blank values a scene would hold.</summary>
        internal virtual void OnPlaceholder() { }
    }

    public class Behaviour : Component
    {
        bool enabledField = true;
        public bool enabled
        {
            get => enabledField;
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                if (this is MonoBehaviour mb) EngineHost.Sync(mb);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, onEnabled, started;
        public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartCoroutine(this, routine);
        public void StopCoroutine(string methodName) => EngineHost.StopCoroutines(this, methodName);
        internal override void OnCopied() => awoken = onEnabled = started = false;
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal string method;
        internal IEnumerator routine;
        internal object wait;
        internal int waitFrame;
        internal float until;
        internal bool done;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitForEndOfFrame { }

    public sealed class AsyncOperation
    {
        internal string sceneName;
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }
}
