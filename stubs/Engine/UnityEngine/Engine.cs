// Stand-in for the Unity engine: the player loop. One frame is: Start for new behaviours, fixed
// steps of Time.fixedDeltaTime (FixedUpdate, the physics step, WaitForFixedUpdate), queued work
// (input, network replies), Update, coroutines, LateUpdate, end of frame, then the destroys.
// An exception thrown by a callback is logged and the frame goes on.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<Timer> s_Timers = new List<Timer>();
        static readonly List<Object> s_DestroyQueue = new List<Object>();
        static readonly ConcurrentQueue<Action> s_Posted = new ConcurrentQueue<Action>();
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();
        static int s_Suspended;
        static float s_FixedAccumulator;
        internal static int CurrentScene;
        internal static bool InFixedStep;

        class Timer { public float at; public Action action; public object owner; public string name; }

        /// <summary>The physics step, run after each FixedUpdate.</summary>
        public static Action PhysicsStep;

        internal static void Register(GameObject go) => s_GameObjects.Add(go);
        internal static void Register(MonoBehaviour mb) => s_Behaviours.Add(mb);
        public static IEnumerable<GameObject> AllGameObjects() => s_GameObjects.Where(g => !g.m_Destroyed).ToList();
        public static IEnumerable<GameObject> RootObjects() => AllGameObjects().Where(g => g.transform.parent == null);

        /// <summary>Marks a hierarchy as an asset (a prefab): never active, kept across scene loads; its copies are live.</summary>
        public static void MakeAsset(GameObject go) { go.m_IsAsset = true; }

        /// <summary>Runs an action on the frame loop (safe from any thread).</summary>
        public static void Post(Action action) => s_Posted.Enqueue(action);

        /// <summary>While building a scene, added components wait to be woken until the build ends.</summary>
        public static void BeginBuild() { s_Suspended++; }
        public static void EndBuild()
        {
            if (--s_Suspended > 0) return;
            foreach (GameObject root in RootObjects().ToList()) Sync(root);
        }

        internal static void Sync(GameObject go)
        {
            if (s_Suspended > 0 || go == null || go.m_Destroyed) return;
            foreach (Transform t in go.transform.SelfAndDescendants().ToList())
            {
                if (t.m_Destroyed) continue;
                bool active = t.gameObject.activeInHierarchy;
                foreach (MonoBehaviour mb in t.gameObject.m_Components.OfType<MonoBehaviour>().ToList())
                {
                    if (mb.m_Destroyed) continue;
                    if (active && !mb.m_Awoken) { mb.m_Awoken = true; Call(mb, "Awake", null); }
                    if (mb.m_Destroyed) continue;
                    bool run = active && mb.enabled;
                    if (run && !mb.m_Running) { mb.m_Running = true; Call(mb, "OnEnable", null); }
                    else if (!run && mb.m_Running)
                    {
                        mb.m_Running = false;
                        Call(mb, "OnDisable", null);
                        if (!active) mb.StopAllCoroutines();
                    }
                }
            }
        }

        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            var key = (type, name, args);
            if (s_Methods.TryGetValue(key, out MethodInfo m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
                if (m != null) break;
            }
            return s_Methods[key] = m;
        }

        /// <summary>Calls a message method by name; an exception is logged. False if there is none.</summary>
        internal static bool Call(MonoBehaviour mb, string name, object[] args)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, args?.Length ?? 0);
            if (m == null && args != null) m = FindMethod(mb.GetType(), name, 0);
            if (m == null) return false;
            try
            {
                object r = m.Invoke(mb, m.GetParameters().Length == 0 ? null : args);
                if (r is IEnumerator e && mb.gameObject.activeInHierarchy) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return true;
        }

        /// <summary>Sends a message (such as OnTriggerEnter2D) to every active behaviour of a GameObject.</summary>
        public static void Send(GameObject go, string name, object arg)
        {
            if (go == null) return;
            // Only active, enabled behaviours get the message here, whereas Unity also sends
            // trigger and collision messages to disabled behaviours.
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
                if (mb.isActiveAndEnabled) Call(mb, name, new[] { arg });
        }

        /// <summary>Runs an action safely: an exception is logged.</summary>
        public static void Safe(Action a)
        {
            try { a(); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static void After(float seconds, Action action, object owner = null, string name = null) =>
            s_Timers.Add(new Timer { at = Time.time + seconds, action = action, owner = owner, name = name });
        internal static void CancelTimers(object owner, string name) => s_Timers.RemoveAll(t => t.owner == owner && (name == null || t.name == name));
        internal static bool HasTimer(object owner, string name) => s_Timers.Any(t => t.owner == owner && t.name == name);

        internal static void StartCoroutine(Coroutine c)
        {
            s_Coroutines.Add(c);
            c.Resume();
        }

        internal static void QueueDestroy(Object o) { if (!s_DestroyQueue.Contains(o)) s_DestroyQueue.Add(o); }

        internal static void DestroyNow(Object o)
        {
            if (o.m_Destroyed) return;
            if (o is GameObject go)
            {
                go.transform.m_Parent?.m_Children.Remove(go.transform);
                foreach (Transform t in go.transform.SelfAndDescendants().Reverse().ToList())
                {
                    foreach (Component c in t.gameObject.m_Components.ToList()) DestroyComponent(c);
                    t.gameObject.m_Destroyed = true;
                    s_GameObjects.Remove(t.gameObject);
                }
            }
            else if (o is Transform) Debug.LogError("Destroying the transform component is not allowed.");
            else if (o is Component c) DestroyComponent(c);
            else o.m_Destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.m_Destroyed) return;
            if (c is MonoBehaviour mb)
            {
                if (mb.m_Running) { mb.m_Running = false; Call(mb, "OnDisable", null); }
                mb.StopAllCoroutines();
                CancelTimers(mb, null);
                if (mb.m_Awoken) Call(mb, "OnDestroy", null);
                s_Behaviours.Remove(mb);
            }
            c.m_Destroyed = true;
            if (!(c is Transform)) c.gameObject.m_Components.Remove(c);
        }

        /// <summary>Destroys every root object of the loaded scenes, except those kept by DontDestroyOnLoad.</summary>
        internal static void UnloadScene()
        {
            foreach (GameObject root in RootObjects().Where(g => !g.m_DontDestroy && !g.m_IsAsset).ToList()) DestroyNow(root);
        }

        /// <summary>Destroys everything and resets the clock (between tests).</summary>
        public static void Reset()
        {
            foreach (GameObject root in RootObjects().ToList()) DestroyNow(root);
            s_Coroutines.Clear(); s_Timers.Clear(); s_DestroyQueue.Clear();
            while (s_Posted.TryDequeue(out _)) { }
            s_Suspended = 0; s_FixedAccumulator = 0;
            Time.Reset();
        }

        static void ForEachBehaviour(string message)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToList())
                if (mb.m_Started && mb.isActiveAndEnabled) Call(mb, message, null);
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToList())
                if (!mb.m_Started && mb.isActiveAndEnabled) { mb.m_Started = true; Call(mb, "Start", null); }
        }

        static void RunCoroutines(Func<Coroutine, bool> ready)
        {
            foreach (Coroutine c in s_Coroutines.ToList())
                if (!c.m_Done && ready(c)) c.Resume();
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        /// <summary>Runs one frame of dt seconds (unscaled).</summary>
        public static void Step(float dt)
        {
            Time.BeginFrame(dt);
            Input.NextFrame();
            RunStarts();
            s_FixedAccumulator += Time.deltaTime;
            while (s_FixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                s_FixedAccumulator -= Time.fixedDeltaTime;
                InFixedStep = true;
                Time.BeginFixed();
                ForEachBehaviour("FixedUpdate");
                // Physics runs only through this hook, and with none set nothing is simulated,
                // unlike Unity, which steps its physics after FixedUpdate.
                Safe(() => PhysicsStep?.Invoke());
                RunCoroutines(c => c.m_Wait is WaitForFixedUpdate);
                InFixedStep = false;
                Time.EndFixed();
            }
            while (s_Posted.TryDequeue(out Action a)) Safe(a);
            RunStarts();
            ForEachBehaviour("Update");
            foreach (Timer t in s_Timers.Where(t => t.at <= Time.time).ToList())
                if (s_Timers.Remove(t)) Safe(t.action);
            RunCoroutines(c => c.ReadyInUpdate());
            ForEachBehaviour("LateUpdate");
            RunCoroutines(c => c.m_Wait is WaitForEndOfFrame);
            foreach (Object o in s_DestroyQueue.ToList()) { s_DestroyQueue.Remove(o); DestroyNow(o); }
        }

        /// <summary>Runs frames of 1/60 s until the given game time has passed.</summary>
        public static void Run(float seconds, float dt = 1f / 60f)
        {
            for (float t = 0; t < seconds - 1e-5f; t += dt) Step(dt);
        }

        /// <summary>Runs frames until the condition holds or the time is up; true if it holds.</summary>
        public static bool RunUntil(Func<bool> condition, float seconds = 10f, float dt = 1f / 60f)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (!condition())
            {
                if (clock.Elapsed.TotalSeconds > seconds) return false;
                Step(dt);
                System.Threading.Thread.Sleep(1);
            }
            return true;
        }
    }
}
