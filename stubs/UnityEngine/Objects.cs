// Stand-in for the Unity engine's object model (UnityEngine): Object, GameObject, Component, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        int id = ++lastId;
        internal bool destroyed;
        string objName = "";
        public virtual string name { get => objName; set => objName = value; }
        internal Object Clone() { var c = (Object)MemberwiseClone(); c.id = ++lastId; c.destroyed = false; return c; }
        static bool Dead(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object o) => o is Object ob ? this == ob : o is null && destroyed;
        public override int GetHashCode() => id;
        public override string ToString() => $"{name} ({GetType().FullName})";

        public static void Destroy(Object o) => Destroy(o, 0f);
        public static void Destroy(Object o, float t) { if (!Dead(o)) Engine.QueueDestroy(o, t); }
        public static void DestroyImmediate(Object o) { if (!Dead(o)) Engine.DestroyNow(o); }
        /// <summary>
        /// Any GameObject or Component here marks the root of its hierarchy to be kept, so the
        /// whole tree survives even when called on a child. Unity acts only on root GameObjects, or
        /// on components of root GameObjects, and warns otherwise.
        /// </summary>
        public static void DontDestroyOnLoad(Object o) { var g = (o as GameObject) ?? (o as Component)?.gameObject; if (g) g.transform.root.gameObject.keep = true; }
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type t) => FindObjectsOfType(t).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        /// <summary>
        /// Searching for GameObject, or for any type GameObject derives from (Object included),
        /// returns only the active GameObjects and none of their components. Unity's
        /// FindObjectsOfType(typeof(Object)) also returns the components.
        /// </summary>
        public static Object[] FindObjectsOfType(Type t) =>
            Engine.AllObjects.Where(g => g.activeInHierarchy).SelectMany(g => t.IsAssignableFrom(typeof(GameObject)) ? new Object[] { g } : g.comps.Where(t.IsInstanceOfType).ToArray()).ToArray();

        public static Object Instantiate(Object o, Transform parent, bool worldPositionStays) => Engine.Instantiate(o, parent, worldPositionStays);
        public static T Instantiate<T>(T o, Transform parent, bool worldPositionStays) where T : Object => (T)Instantiate((Object)o, parent, worldPositionStays);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool selfActive = true, keep, isAsset;
        internal string prefabName;
        public Transform transform { get; }
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public GameObject(string name, params Type[] components)
        {
            this.name = name; isAsset = Engine.MakingAsset;
            Engine.Register(this);
            transform = (Transform)AddComponent(typeof(Transform));
            foreach (var t in components) AddComponent(t);
        }
        public GameObject gameObject => this;
        public bool activeSelf => selfActive;
        public bool activeInHierarchy => selfActive && !destroyed && (transform?.par is null || transform.par.gameObject.activeInHierarchy);
        public void SetActive(bool value)
        {
            if (value == selfActive) return;
            bool was = activeInHierarchy; selfActive = value;
            Engine.ActiveChanged(this, was);
        }

        public Component AddComponent(Type t) => Engine.AddComponent(this, t);
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component GetComponent(Type t) => comps.FirstOrDefault(t.IsInstanceOfType);
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(string type) => comps.FirstOrDefault(c => c.GetType().Name == type || c.GetType().FullName == type);
        public T[] GetComponents<T>() => comps.OfType<T>().ToArray();
        internal IEnumerable<GameObject> Tree(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var c in transform.children.ToArray()) foreach (var g in c.gameObject.Tree(includeInactive)) yield return g;
        }
        public Component GetComponentInChildren(Type t, bool includeInactive = false) => Tree(includeInactive).SelectMany(g => g.comps).FirstOrDefault(t.IsInstanceOfType);
        public T GetComponentInChildren<T>(bool includeInactive = false) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Tree(includeInactive).SelectMany(g => g.comps).OfType<T>().ToArray();

        public void SendMessage(string method)
        {
            if (!Engine.Send(new[] { this }, method, null))
                Debug.LogError($"SendMessage {method} has no receiver!");
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, started, onEnabled, pendingAwake;
        public Component() { go = Engine.Adding; }
        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public string tag { get => go.tag; set => go.tag = value; }
        public override string name { get => go != null ? go.name : base.name; set { if (go != null) go.name = value; else base.name = value; } }
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(string type) => go.GetComponent(type);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        internal virtual void EngineEnabled() { }
    }

    public class Behaviour : Component
    {
        bool on = true;
        public bool enabled
        {
            get => on;
            set { if (on == value) return; on = value; if (go != null && go.activeInHierarchy && !pendingAwake) { if (value) Engine.Activate(this); else Engine.Deactivate(this); } }
        }
        public bool isActiveAndEnabled => on && go != null && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Engine.FindMethod(GetType(), methodName, value != null);
            if (m == null) { Debug.LogError($"Coroutine '{methodName}' couldn't be started!"); return null; }
            var r = Engine.Invoke(this, m, value);
            return r is IEnumerator it ? Engine.StartCoroutine(this, it) : null;
        }
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine; internal MonoBehaviour owner;
        internal object wait; internal float resumeAt; internal int lastFrame; internal bool done;
    }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
}
