// Stand-in for the Unity engine's runtime (UnityEngine): the frame loop, lifecycle messages, coroutines, destroys, scenes and prefabs.
// Control class for the player program, tests and sibling stand-ins; input is injected through Input (see Input.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> templates = new Dictionary<string, GameObject>();
        static readonly Dictionary<(Type, string), Object> placeholders = new Dictionary<(Type, string), Object>();
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object o, float at)> doomed = new List<(Object, float)>();
        static readonly List<Component> deferred = new List<Component>();
        static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
        static int buildDepth;
        static string pendingScene;
        internal static GameObject Adding;
        internal static bool MakingAsset;

        public static bool Quitting { get; private set; }
        /// <summary>
        /// Each frame advances time by this fixed step, unlike Unity, where frame time is measured.
        /// </summary>
        public static float FrameStep = 1f / 60f;
        public static event Action LateFrame, Resetting;
        public static IEnumerable<GameObject> AllObjects => objects.ToArray();

        public static void RegisterScene(string name, Action build) => scenes[name] = build;
        public static void RegisterPrefab(string name, Func<GameObject> build) { prefabs[name] = build; templates.Remove(name); }
        public static void LoadScene(string name) { pendingScene = null; DoLoad(name); }
        internal static void RequestLoad(string name) => pendingScene = name;
        internal static bool LoadPending => pendingScene != null || unloading;
        static bool unloading; // while a load destroys the old scene

        public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }
        public static void Frame()
        {
            Time.Advance(); Input.BeginFrame();
            for (bool again = true; again;)
            {
                again = false;
                foreach (var s in scripts.ToArray())
                    if (!s.started && s.awoken && Live(s)) { s.started = true; again = true; Call(s, "Start"); }
            }
            Each("Update", true);
            RunCoroutines(false);
            Each("LateUpdate", true);
            LateFrame?.Invoke();
            GUI.LastBoxes.Clear();
            // Called once per frame here; Unity calls OnGUI several times a frame, once per GUI
            // event.
            Each("OnGUI", false);
            // Sent to every live script here, whereas Unity sends OnPostRender only to scripts on
            // a camera.
            Each("OnPostRender", false);
            // This pass resumes no coroutine and only drops finished ones and those whose owner is
            // gone or inactive, so a coroutine yielding anything but a timed wait, a coroutine or
            // a WWW resumes in the next frame's Update pass, never at end of frame as Unity's
            // WaitForEndOfFrame does.
            RunCoroutines(true);
            var due = doomed.Where(d => Time.time >= d.at).ToList();
            doomed.RemoveAll(d => Time.time >= d.at);
            foreach (var d in due) DestroyNow(d.o);
            if (pendingScene != null) { var n = pendingScene; pendingScene = null; DoLoad(n); }
            // A quit only runs OnApplicationQuit, saves the prefs and sets Quitting; later Frame
            // calls still run, whereas a Unity player exits.
            if (quitPending) DoQuit();
        }

        public static void Reset()
        {
            foreach (var g in objects.ToArray()) if (g.transform.parent is null) DestroyNow(g);
            objects.Clear(); scripts.Clear(); coroutines.Clear(); doomed.Clear(); deferred.Clear();
            templates.Clear(); placeholders.Clear();
            buildDepth = 0; pendingScene = null; Quitting = quitPending = false;
            Application.loadedLevelName = "";
            Time.Reset(); Input.Reset(); GUI.LastBoxes.Clear(); PlayerPrefs.Load(); Random.Reseed(); AudioListener.volume = 1f;
            Resetting?.Invoke();
        }

        // As in Unity, a quit takes effect at the end of the frame (the next one, when asked between frames).
        static bool quitPending;
        internal static void Quit() => quitPending = true;
        static void DoQuit()
        {
            quitPending = false;
            if (Quitting) return;
            foreach (var s in scripts.ToArray()) if (s.awoken && !s.destroyed) Call(s, "OnApplicationQuit");
            PlayerPrefs.Save();
            Quitting = true;
        }

        static bool Live(MonoBehaviour s) => !s.destroyed && s.enabled && s.go.activeInHierarchy;
        static void Each(string message, bool needStart)
        {
            foreach (var s in scripts.ToArray())
                if ((s.started || !needStart) && s.awoken && Live(s) && Message(s.GetType(), message) != null) Call(s, message);
        }

        static void DoLoad(string name)
        {
            if (!scenes.TryGetValue(name, out var build)) { Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been registered."); return; }
            unloading = true;
            try { foreach (var g in objects.ToArray()) if (g.transform.parent is null && !g.keep) DestroyNow(g); }
            finally { unloading = false; }
            Application.loadedLevelName = name;
            Build(build);
        }

        static T Build<T>(Func<T> f)
        {
            buildDepth++;
            try { return f(); }
            finally
            {
                if (--buildDepth == 0)
                {
                    var list = deferred.ToArray(); deferred.Clear();
                    foreach (var c in list) c.pendingAwake = false;
                    foreach (var c in list) if (!c.destroyed && c.go.activeInHierarchy) Activate(c);
                }
            }
        }
        static void Build(Action a) => Build(() => { a(); return 0; });

        // objects and components
        internal static void Register(GameObject g) { if (!g.isAsset) objects.Add(g); }

        internal static Component AddComponent(GameObject g, Type t)
        {
            if (t == typeof(Transform) && g.transform != null) return g.transform;
            var prev = Adding; Adding = g;
            Component c;
            try { c = (Component)Activator.CreateInstance(t, true); }
            catch (TargetInvocationException e) { throw e.InnerException; }
            finally { Adding = prev; }
            c.go = g; g.comps.Add(c);
            if (g.isAsset) { c.pendingAwake = true; return c; }
            if (c is MonoBehaviour m) scripts.Add(m);
            if (buildDepth > 0) { c.pendingAwake = true; deferred.Add(c); }
            else if (g.activeInHierarchy) Activate(c);
            return c;
        }

        internal static void Activate(Component c)
        {
            if (c.destroyed || c.pendingAwake || !c.go.activeInHierarchy) return;
            if (!c.awoken) { c.awoken = true; Call(c, "Awake"); }
            if (c is Behaviour b && b.enabled && !c.onEnabled && !c.destroyed && c.go.activeInHierarchy) { c.onEnabled = true; c.EngineEnabled(); Call(c, "OnEnable"); }
        }
        internal static void Deactivate(Component c) { if (c.onEnabled) { c.onEnabled = false; Call(c, "OnDisable"); } }

        internal static void ActiveChanged(GameObject g, bool was)
        {
            bool now = g.activeInHierarchy;
            if (now == was || g.isAsset) return;
            void Walk(GameObject x)
            {
                foreach (var c in x.comps.ToArray())
                {
                    if (now) Activate(c);
                    else { Deactivate(c); if (c is MonoBehaviour m) StopCoroutines(k => k.owner == m); }
                }
                foreach (var ch in x.transform.children.ToArray()) if (ch.gameObject.selfActive) Walk(ch.gameObject);
            }
            Walk(g);
        }

        internal static void QueueDestroy(Object o, float t) => doomed.Add((o, Time.time + t));
        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            switch (o)
            {
                case GameObject g:
                    var all = g.Tree(true).ToList();
                    foreach (var c in all.SelectMany(x => x.comps).ToArray()) Deactivate(c);
                    foreach (var c in all.SelectMany(x => x.comps).ToArray()) if (c.awoken && !c.destroyed) Call(c, "OnDestroy");
                    foreach (var x in all)
                    {
                        x.destroyed = true; objects.Remove(x);
                        foreach (var c in x.comps) { c.destroyed = true; if (c is MonoBehaviour m) scripts.Remove(m); }
                    }
                    g.transform.par?.children.Remove(g.transform);
                    break;
                case Transform _: Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); break;
                case Component c:
                    Deactivate(c);
                    if (c.awoken) Call(c, "OnDestroy");
                    c.destroyed = true; c.go?.comps.Remove(c);
                    if (c is MonoBehaviour mb) scripts.Remove(mb);
                    break;
                default: o.destroyed = true; break;
            }
        }

        // prefabs, resources and instantiation
        static string Key<T>(Dictionary<string, T> d, string path)
        {
            if (d.ContainsKey(path)) return path;
            string Last(string p) => p.Substring(p.LastIndexOf('/') + 1);
            return d.ContainsKey(Last(path)) ? Last(path) : d.Keys.FirstOrDefault(k => Last(k) == Last(path));
        }
        internal static Object LoadAsset(string path, Type type)
        {
            var key = Key(prefabs, path);
            if (key != null && (type.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(type)))
            {
                if (!templates.TryGetValue(key, out var tpl) || !tpl)
                {
                    MakingAsset = true;
                    try { tpl = prefabs[key](); } finally { MakingAsset = false; }
                    tpl.prefabName = key; templates[key] = tpl;
                }
                return type.IsAssignableFrom(typeof(GameObject)) ? tpl : tpl.GetComponent(type);
            }
            var name = path.Substring(path.LastIndexOf('/') + 1);
            // Any other path gives a placeholder asset (a blank 100 by 100 texture or sprite, a
            // material with the path's last name, or a new instance) instead of the null Unity's
            // Resources.Load gives for a path it cannot find; Object, GameObject, component and
            // abstract types give null.
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || type.IsAbstract) return null;
            if (placeholders.TryGetValue((type, path), out var o) && o) return o;
            try
            {
                o = type == typeof(Sprite) ? Sprite.Create(new Texture2D(100, 100), new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f))
                    : type.IsAssignableFrom(typeof(Texture2D)) ? new Texture2D(100, 100) : type == typeof(Material) ? new Material(name) : (Object)Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException) { return null; }
            o.name = name;
            return placeholders[(type, path)] = o;
        }

        internal static Object Instantiate(Object o, Transform parent, bool stays)
        {
            if (!o) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = o as GameObject ?? (o as Component)?.gameObject;
            if (src == null) { var c = o.Clone(); c.name = o.name + "(Clone)"; return c; }
            // Only objects from a registered prefab can be copied here; Unity's Instantiate also
            // clones any scene object, which throws here.
            if (src.prefabName == null || !prefabs.TryGetValue(src.prefabName, out var make))
                throw new NotSupportedException($"Instantiate: '{src.name}' is not a registered prefab (use Resources.Load of a name given to Engine.RegisterPrefab).");
            var g = Build(() =>
            {
                var x = make(); x.name = src.name + "(Clone)";
                if (parent != null) x.transform.SetParent(parent, stays);
                return x;
            });
            if (!(o is Component comp)) return g;
            var idx = new List<int>();
            for (var t = comp.transform; t != src.transform; t = t.par) idx.Insert(0, t.par.children.IndexOf(t));
            var tt = g.transform; foreach (var i in idx) tt = tt.GetChild(i);
            int n = comp.go.comps.Where(x => x.GetType() == comp.GetType()).ToList().IndexOf(comp);
            return tt.gameObject.comps.Where(x => x.GetType() == comp.GetType()).ElementAtOrDefault(n);
        }

        // messages by reflection
        static MethodInfo[] Methods(Type t, string name)
        {
            if (methods.TryGetValue((t, name), out var r)) return r;
            var l = new List<MethodInfo>();
            for (var x = t; x != null && x != typeof(object); x = x.BaseType)
                l.AddRange(x.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1));
            return methods[(t, name)] = l.ToArray();
        }
        static MethodInfo Message(Type t, string name) => Methods(t, name).FirstOrDefault(m => m.GetParameters().Length == 0);
        internal static MethodInfo FindMethod(Type t, string name, bool withArg)
        {
            var ms = Methods(t, name);
            return ms.FirstOrDefault(m => m.GetParameters().Length == (withArg ? 1 : 0)) ?? ms.FirstOrDefault();
        }
        internal static object Invoke(object target, MethodInfo m, object arg)
        {
            var ps = m.GetParameters();
            object[] args = null;
            if (ps.Length == 1)
            {
                var pt = ps[0].ParameterType;
                if (arg != null && !pt.IsInstanceOfType(arg) && arg is IConvertible && pt.IsPrimitive) arg = Convert.ChangeType(arg, pt);
                args = new[] { arg ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
            }
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }
        static void Result(MonoBehaviour owner, object r) { if (r is IEnumerator e && owner) StartCoroutine(owner, e); }
        static void Call(Component c, string message)
        {
            var m = Message(c.GetType(), message);
            if (m != null) Result(c as MonoBehaviour, Invoke(c, m, null));
        }
        internal static bool Send(GameObject[] gos, string method, object value)
        {
            bool any = false;
            foreach (var g in gos)
            {
                if (!g.activeInHierarchy) continue;
                foreach (var c in g.comps.OfType<MonoBehaviour>().ToArray())
                {
                    var m = FindMethod(c.GetType(), method, value != null);
                    if (m != null) { any = true; Result(c, Invoke(c, m, value)); }
                }
            }
            return any;
        }

        // coroutines
        internal static void StopCoroutines(Predicate<Coroutine> which) { foreach (var c in coroutines) if (which(c)) c.done = true; }
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.go.activeInHierarchy) { Debug.LogError($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!"); return null; }
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Step(c);
            return c;
        }
        static void Step(Coroutine c)
        {
            for (;;)
            {
                c.lastFrame = Time.frameCount; c.wait = null;
                bool more;
                try { more = c.routine.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); more = false; }
                if (!more || c.done)
                {
                    c.done = true;
                    foreach (var k in coroutines.Where(k => k.wait == c && !k.done).ToArray()) Step(k);
                    return;
                }
                var y = c.routine.Current;
                if (y is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
                else if (y is IEnumerator e) y = StartCoroutine(c.owner, e);
                c.wait = y;
                if (!(y is Coroutine n && n.done)) return;
                c.wait = null;
            }
        }
        static bool Ready(Coroutine c) => c.wait switch
        {
            WaitForSeconds _ => Time.time >= c.resumeAt,
            Coroutine n => n.done,
            WWW w => w.isDone,
            _ => true,
        };
        static void RunCoroutines(bool endOfFrame)
        {
            // timed waits that end in the same frame resume in the order of their end times, as Unity's
            foreach (var c in coroutines.ToArray().OrderBy(c => c.wait is WaitForSeconds ? c.resumeAt : float.MinValue))
            {
                if (c.done) continue;
                if (!c.owner || !c.owner.go.activeInHierarchy) { c.done = true; continue; }
                if (!endOfFrame && c.lastFrame < Time.frameCount && Ready(c)) Step(c);
            }
            coroutines.RemoveAll(c => c.done);
        }
    }
}
