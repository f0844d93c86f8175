// Stand-in for the engine's player loop (UnityEngine): the host API that tests and the example drive
// (scenes, frames, prefabs, input, data folder, reset), and the life cycle, messages, coroutines,
// Invoke and destruction behind the engine classes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>
        /// Every frame here lasts exactly this long in game time, while Unity measures each frame's
        /// real length, so its deltaTime varies from frame to frame.
        /// </summary>
        public const float FrameTime = 1f / 60f;
        public static int ScreenWidth = 1920, ScreenHeight = 1080;
        public static bool LogEnabled = true;
        public static string DataPath { get; set; } = Path.Combine(Path.GetTempPath(), "engine-standin-data");

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static bool building;                    // while a scene builder runs, life cycle waits
        static string pendingScene;
        internal static string activeScene = "";
        internal static readonly List<Invocation> Invokes = new List<Invocation>();
        static double fixedLag;

        internal sealed class Invocation
        {
            internal readonly MonoBehaviour owner;
            internal readonly string method;
            internal readonly double time;
            internal Invocation(MonoBehaviour owner, string method, double time) { this.owner = owner; this.method = method; this.time = time; }
        }

        // ---------------- host API ----------------

        /// <summary>A fresh world: every object destroyed (OnDisable/OnDestroy run), all stand-in statics reset.</summary>
        public static void Reset()
        {
            building = false;
            for (int round = 0; round < 3 && objects.Any(g => !g.destroyed); round++)
                foreach (var go in objects.ToArray())
                    if (!go.destroyed && go.transform.parent == null)
                    {
                        try { Kill(go); }
                        catch (Exception e) { Console.Error.WriteLine("Reset: " + e.GetBaseException().Message); }
                    }
            foreach (var go in objects)
            {
                go.destroyed = true;
                go.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear();
            behaviours.Clear();
            pendingStart.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            scenes.Clear();
            Invokes.Clear();
            pendingScene = null;
            activeScene = "";
            fixedLag = 0;
            ScreenWidth = 1920;
            ScreenHeight = 1080;
            foreach (var type in typeof(EngineHost).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
                type.GetMethod("ResetStatics", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null)
                    ?.Invoke(null, null);
        }

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        /// <summary>Loads the scene now, as SceneManager.LoadScene followed by the end of a frame.</summary>
        public static void LoadScene(string name)
        {
            CheckScene(name);
            DoLoad(name);
        }

        public static void Frames(int n)
        {
            for (int i = 0; i < n; i++)
                Frame();
        }

        public static void Advance(float seconds) { Frames((int)Math.Round(seconds / FrameTime)); }

        /// <summary>A GameObject outside every scene: nothing runs on it and no find sees it.</summary>
        public static GameObject CreatePrefab(string name) { return new GameObject(name, typeof(Transform), true); }

        public static void Seed(int seed) { Random.InitState(seed); }

        public static void SetLayerName(int layer, string name) { LayerMask.SetName(layer, name); }

        public static void ClickMouse(int button = 0) { Input.Click(button); }

        /// <summary>Live objects of the scenes (not destroyed, not prefabs), active or not.</summary>
        public static IEnumerable<GameObject> SceneObjects
        {
            get { return objects.Where(g => !g.destroyed && !g.IsPrefab).ToList(); }
        }

        // ---------------- the frame ----------------

        public static void Frame()
        {
            GUI.Labels.Clear();
            float dt = FrameTime * Time.timeScale;
            Time.Advance(dt, FrameTime);
            var starting = pendingStart.ToArray();
            pendingStart.Clear();
            foreach (var m in starting)
            {
                if (m.live && !m.started && !m.destroyed)
                {
                    m.started = true;
                    Call(m, "Start", null);
                }
            }
            fixedLag += dt;
            while (dt > 0 && fixedLag >= Time.fixedDeltaTime - 1e-6)
            {
                fixedLag -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                Physics2D.Step(Time.fixedDeltaTime);
            }
            Time.deltaTime = dt;
            Broadcast("Update");
            RunCoroutines(false);
            foreach (var inv in Invokes.Where(i => i.time <= Time.timeAsDouble + 1e-6).ToArray())
            {
                Invokes.Remove(inv);
                if (!inv.owner.destroyed)
                    Call(inv.owner, inv.method, null);
            }
            Broadcast("LateUpdate");
            Renderer.UpdateVisibility();
            // Unity calls OnGUI several times a frame, once for each GUI event such as layout,
            // repaint and input; here it runs once a frame.
            Broadcast("OnGUI");
            DG.Tweening.DOTween.Step(dt, FrameTime);
            RunCoroutines(true);
            ProcessDestroys();
            if (pendingScene != null)
                DoLoad(pendingScene);
            Input.EndFrame();
        }

        static void Broadcast(string message)
        {
            foreach (var m in behaviours.ToArray())
                if (m.live && m.started && !m.destroyed)
                    Call(m, message, null);
        }

        // ---------------- registration and life cycle ----------------

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour m)
                behaviours.Add(m);
        }

        static bool Dormant(GameObject go) { return building || go.destroyed || go.IsPrefab; }

        /// <summary>Brings the behaviours of go and its children in line with their active state:
        /// Awake on first activation, OnEnable/OnDisable as they turn on and off.</summary>
        internal static void Sync(GameObject go)
        {
            if (Dormant(go))
                return;
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour m)
                {
                    if (go.activeInHierarchy)
                        SyncBehaviour(m);
                    else
                    {
                        StopCoroutines(m, x => true);
                        if (m.live && !m.destroyed)
                        {
                            m.live = false;
                            Call(m, "OnDisable", null);
                        }
                    }
                }
            foreach (var child in go.transform.children.ToArray())
                Sync(child.gameObject);
        }

        internal static void SyncBehaviour(MonoBehaviour m)
        {
            GameObject go = m.gameObject;
            if (Dormant(go) || m.destroyed || !go.activeInHierarchy)
                return;
            if (!m.awoken)
            {
                m.awoken = true;
                Call(m, "Awake", null);
            }
            if (m.enabled && !m.live && go.activeInHierarchy && !m.destroyed)
            {
                m.live = true;
                if (!m.started)
                    pendingStart.Add(m);
                Call(m, "OnEnable", null);
            }
            else if (!m.enabled && m.live)
            {
                m.live = false;
                Call(m, "OnDisable", null);
            }
        }

        // ---------------- messages ----------------

        // The most derived declaration of a message (any access): its overload without and with one parameter.
        sealed class Message
        {
            internal MethodInfo none, one;
        }

        static readonly Dictionary<(Type, string), Message> messages = new Dictionary<(Type, string), Message>();

        static Message Find(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out var found))
                return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Object) && found == null; t = t.BaseType)
                foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && !mi.ContainsGenericParameters && mi.GetParameters().Length <= 1)
                    {
                        found = found ?? new Message();
                        if (mi.GetParameters().Length == 0)
                            found.none = mi;
                        else
                            found.one = mi;
                    }
            return messages[(type, name)] = found;
        }

        /// <summary>Calls the message on target (with arg if it takes one parameter); an IEnumerator
        /// result on a behaviour runs as its coroutine. Exceptions in game code propagate.</summary>
        internal static void Call(object target, string name, object arg)
        {
            var found = Find(target.GetType(), name);
            if (found == null)
                return;
            MethodInfo mi = (arg != null ? found.one ?? found.none : found.none ?? found.one);
            object result;
            try
            {
                result = mi.Invoke(target, mi == found.one ? new[] { arg } : null);
            }
            catch (TargetInvocationException e)
            {
                // Unity catches an exception thrown by a message such as Update, logs it and goes
                // on with the next behaviour; here the inner exception is rethrown with its stack
                // trace and aborts the rest of the frame.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
            // Unity runs only some messages, such as Start and the collision callbacks, as
            // coroutines when they return IEnumerator, and reports an error for Update; here any
            // message that returns one is started as a coroutine.
            if (result is IEnumerator routine && target is MonoBehaviour m)
                m.StartCoroutine(routine);
        }

        /// <summary>Calls method on every enabled MonoBehaviour of an active go.</summary>
        internal static void SendMessage(GameObject go, string method, object arg)
        {
            if (go == null || !go.activeInHierarchy || go.IsPrefab)
                return;
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour m && m.enabled && !m.destroyed && go.activeInHierarchy)
                    Call(m, method, arg);
        }

        // ---------------- coroutines ----------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Run(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in coroutines)
                if (ReferenceEquals(c.owner, owner) && which(c))
                    c.done = true;
        }

        static void Run(Coroutine c)
        {
            while (!c.done)
            {
                bool more;
                // In Unity an exception inside a coroutine also ends it, but Unity logs the
                // exception; here it is rethrown into the StartCoroutine call or the frame that
                // resumed the coroutine.
                try { more = c.routine.MoveNext(); }
                catch { c.done = true; throw; }
                if (c.done)
                    return;
                if (!more)
                {
                    c.done = true;
                    var w = c.waiter;
                    if (w != null && !w.done)
                    {
                        w.wait = null;
                        Run(w);
                    }
                    return;
                }
                object y = c.routine.Current;
                if (y is IEnumerator nested)
                    y = StartCoroutine(c.owner, nested);
                if (y is Coroutine other)
                {
                    if (other.done)
                        continue;
                    other.waiter = c;
                }
                c.wait = y;
                c.frame = Time.frameCount;
                if (y is WaitForSeconds ws)
                    c.until = Time.timeAsDouble + ws.seconds;
                else if (y is WaitForSecondsRealtime wr)
                    c.until = Time.realtime + wr.seconds;
                return;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.done || c.frame >= Time.frameCount && !endOfFrame || c.wait is Coroutine)
                    continue;
                bool ready = c.wait is WaitForEndOfFrame ? endOfFrame
                    : endOfFrame ? false
                    : c.wait is WaitForSeconds ? Time.timeAsDouble + 1e-6 >= c.until
                    : c.wait is WaitForSecondsRealtime ? Time.realtime + 1e-6 >= c.until
                    : true;
                if (ready && !c.owner.destroyed)
                    Run(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ---------------- destruction ----------------

        internal static void QueueDestroy(Object obj, float delay)
        {
            destroyQueue.Add(new KeyValuePair<Object, double>(obj, delay > 0 ? Time.timeAsDouble + delay : double.MinValue));
        }

        static void ProcessDestroys()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                var due = destroyQueue.Where(p => p.Value <= Time.timeAsDouble + 1e-6).ToList();
                if (due.Count == 0)
                    break;
                destroyQueue.RemoveAll(p => p.Value <= Time.timeAsDouble + 1e-6);
                foreach (var p in due)
                    DestroyNow(p.Key);
            }
            Compact();
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            if (obj is GameObject go)
                Kill(go);
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour m)
                    Retire(m);
                c.gameObject.components.RemoveAll(x => ReferenceEquals(x, c));
                c.destroyed = true;
            }
            else
                obj.destroyed = true;
        }

        // OnDisable if on, coroutines and invokes ended, OnDestroy if it ever woke.
        static void Retire(MonoBehaviour m)
        {
            StopCoroutines(m, x => true);
            Invokes.RemoveAll(i => ReferenceEquals(i.owner, m));
            if (m.live)
            {
                m.live = false;
                Call(m, "OnDisable", null);
            }
            if (m.awoken)
                Call(m, "OnDestroy", null);
        }

        static void Kill(GameObject go)
        {
            if (go.destroyed)
                return;
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour m && !m.destroyed)
                    Retire(m);
            foreach (var child in go.transform.children.ToArray())
                Kill(child.gameObject);
            go.destroyed = true;
            foreach (var c in go.components)
                c.destroyed = true;
            go.transform.Link(null, -1);
        }

        static void Compact()
        {
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(m => m.destroyed);
        }

        // ---------------- scenes ----------------

        internal static void CheckScene(string name)
        {
            if (name == null || !scenes.ContainsKey(name))
                throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
        }

        internal static void RequestScene(string name)
        {
            CheckScene(name);
            pendingScene = name;
        }

        static void DoLoad(string name)
        {
            pendingScene = null;
            foreach (var go in objects.ToArray())
                if (!go.destroyed && go.transform.parent == null && !go.prefab && !go.keepOnLoad)
                    Kill(go);
            Compact();
            activeScene = name;
            Time.LevelLoaded();
            building = true;
            try { scenes[name](); }
            finally { building = false; }
            foreach (var go in objects.ToArray())
                if (go.transform.parent == null)
                    Sync(go);
            SceneManager.OnLoaded(new Scene(name));
        }
    }
}
