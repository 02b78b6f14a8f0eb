// A stand-in for the Unity engine: the player loop. Messages found by name, Start before the first Update,
// coroutines, deferred Destroy, scene loading by build index and quitting. The start (example/) registers
// its scene builders here and drives the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static bool buildingPrefabs;
        static bool loadingScene;
        static readonly List<GameObject> all = new List<GameObject>();
        static int deadCount;
        internal static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<MonoBehaviour> updaters = new List<MonoBehaviour>();
        static readonly Queue<MonoBehaviour> startQueue = new Queue<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static readonly List<Action> actions = new List<Action>();
        static int pendingScene = -1;
        static AsyncOperation pendingOp;
        internal static bool quitRequested;

        /// <summary>False once the game has quit.</summary>
        public static bool Running { get; private set; } = true;
        /// <summary>Build index of the loaded scene.</summary>
        public static int ActiveScene { get; private set; } = -1;
        public static int FrameCount { get; private set; }

        public static void AddScene(int buildIndex, Action build) => scenes[buildIndex] = build;

        /// <summary>Objects made inside the using block are prefabs: templates that get no messages.</summary>
        public static IDisposable Prefabs()
        {
            buildingPrefabs = true;
            return new PrefabScope();
        }
        sealed class PrefabScope : IDisposable { public void Dispose() => buildingPrefabs = false; }

        /// <summary>Live scene objects, in creation order.</summary>
        public static IEnumerable<GameObject> Objects
        {
            get { foreach (GameObject g in all.ToArray()) if (!g.destroyed) yield return g; }
        }

        /// <summary>Runs an action inside the next frame, before the scripts' Update (as a UI click is).</summary>
        public static void Do(Action action) => actions.Add(action);

        public static void Boot(int buildIndex)
        {
            Running = true;
            quitRequested = false;
            Load(buildIndex);
        }

        // ---- messages ----
        internal sealed class Messages
        {
            /// <summary>
            /// Only these messages are looked up, so a script's FixedUpdate or LateUpdate is never
            /// called here, whereas Unity sends both every frame (FixedUpdate once per fixed
            /// physics step).
            /// </summary>
            public MethodInfo Awake, OnEnable, Start, Update, OnDisable, OnDestroy, OnApplicationQuit,
                OnTriggerEnter, OnTriggerStay, OnTriggerExit, OnCollisionEnter;
        }
        static readonly Dictionary<Type, Messages> messages = new Dictionary<Type, Messages>();

        internal static Messages Of(Type type)
        {
            if (messages.TryGetValue(type, out var m)) return m;
            // OnCollisionEnter is found only when it takes a Collision parameter, whereas Unity
            // also calls the parameterless form.
            m = new Messages
            {
                Awake = Find(type, "Awake"), OnEnable = Find(type, "OnEnable"), Start = Find(type, "Start"),
                Update = Find(type, "Update"), OnDisable = Find(type, "OnDisable"), OnDestroy = Find(type, "OnDestroy"),
                OnApplicationQuit = Find(type, "OnApplicationQuit"),
                OnTriggerEnter = Find(type, "OnTriggerEnter", typeof(Collider)),
                OnTriggerStay = Find(type, "OnTriggerStay", typeof(Collider)),
                OnTriggerExit = Find(type, "OnTriggerExit", typeof(Collider)),
                OnCollisionEnter = Find(type, "OnCollisionEnter", typeof(Collision)),
            };
            return messages[type] = m;
        }

        static MethodInfo Find(Type type, string name, params Type[] args)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args, null);
                if (m != null) return m;
            }
            return null;
        }

        internal static void Call(MonoBehaviour mb, MethodInfo m, params object[] args)
        {
            if (m == null) return;
            try { m.Invoke(mb, args.Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static void Send(GameObject go, Func<Messages, MethodInfo> pick, object arg)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    if (arg == null) Call(mb, pick(Of(mb.GetType())));
                    else Call(mb, pick(Of(mb.GetType())), arg);
                }
        }

        // ---- life cycle ----
        internal static void Created(GameObject go)
        {
            if (!go.isPrefab) all.Add(go);
        }

        internal static void Attach(Component c)
        {
            if (c.gameObject.isPrefab) return;
            Register(c);
            if (c is MonoBehaviour mb && !loadingScene && c.gameObject.activeInHierarchy) ActivateOne(c.gameObject, mb);
        }

        static void Register(Component c)
        {
            if (c is Collider col) PhysicsWorld.Add(col);
            if (c is CharacterController || c is Rigidbody) PhysicsWorld.AddBody(c);
            if (c is MonoBehaviour mb && Of(mb.GetType()).Update != null) updaters.Add(mb);
        }

        internal static void Introduce(GameObject root)
        {
            if (root.isPrefab) return;
            var tree = new List<GameObject>();
            root.Tree(tree, false);
            foreach (GameObject g in tree)
                foreach (Component c in g.components) Register(c);
            if (!loadingScene && root.activeInHierarchy) Activate(root);
        }

        internal static void Activate(GameObject go)
        {
            if (go.isPrefab) return;
            var tree = new List<GameObject>();
            go.Tree(tree, true);
            foreach (GameObject g in tree) ActivateOne(g, null);
        }

        static void ActivateOne(GameObject g, MonoBehaviour only)
        {
            foreach (Component c in g.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || (only != null && mb != only) || mb.destroyed) continue;
                if (!g.activeInHierarchy) return;
                if (!mb.awoken)
                {
                    mb.awoken = true;
                    Call(mb, Of(mb.GetType()).Awake);
                }
                if (mb.enabled && !mb.enableCalled && g.activeInHierarchy && !mb.destroyed) Enable(mb);
            }
        }

        internal static void Deactivate(GameObject go)
        {
            if (go.isPrefab) return;
            var tree = new List<GameObject>();
            go.Tree(tree, false);
            DisableAll(tree, true);
        }

        /// <summary>Stops the coroutines of the scripts in a hierarchy and, when it was active, sends OnDisable.</summary>
        static void DisableAll(List<GameObject> tree, bool active)
        {
            foreach (GameObject g in tree)
                foreach (Component c in g.components.ToArray())
                    if (c is MonoBehaviour mb)
                    {
                        mb.StopAllCoroutines();
                        if (mb.enableCalled && active) Disable(mb);
                    }
        }

        internal static void Enable(MonoBehaviour mb)
        {
            mb.enableCalled = true;
            var m = Of(mb.GetType());
            Call(mb, m.OnEnable);
            if (!mb.started && (m.Start != null || m.Update != null)) startQueue.Enqueue(mb);
        }

        internal static void Disable(MonoBehaviour mb)
        {
            mb.enableCalled = false;
            Call(mb, Of(mb.GetType()).OnDisable);
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                bool active = go.activeInHierarchy;
                var tree = new List<GameObject>();
                go.Tree(tree, false);
                DisableAll(tree, active);
                foreach (GameObject g in tree)
                    foreach (Component c in g.components.ToArray())
                        if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Call(mb, Of(mb.GetType()).OnDestroy);
                go.transform.parent_?.children.Remove(go.transform);
                go.transform.parent_ = null;
                foreach (GameObject g in tree)
                {
                    g.destroyed = true;
                    deadCount++;
                    foreach (Component c in g.components) Forget(c);
                }
            }
            else if (o is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour mb)
                {
                    mb.StopAllCoroutines();
                    if (mb.enableCalled) Disable(mb);
                    if (mb.awoken) Call(mb, Of(mb.GetType()).OnDestroy);
                }
                c.gameObject.components.Remove(c);
                Forget(c);
            }
        }

        static void Forget(Component c)
        {
            c.destroyed = true;
            if (c is Collider col) PhysicsWorld.Remove(col);
            if (c is CharacterController || c is Rigidbody) PhysicsWorld.RemoveBody(c);
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { routine = routine, owner = owner };
            (owner.coroutines ??= new List<Coroutine>()).Add(co);
            Step(co);
            if (!co.done) coroutines.Add(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            co.frame = FrameCount;
            try
            {
                if (!co.routine.MoveNext()) { co.done = true; return; }
                // Only WaitForSeconds delays a coroutine here. Any other yielded value, including
                // a nested Coroutine or IEnumerator, resumes it on the next frame, whereas Unity
                // waits for the nested routine to finish.
                co.waitUntil = co.routine.Current is WaitForSeconds w ? Time.time + w.seconds : -1;
            }
            catch (Exception e)
            {
                co.done = true;
                Debug.LogException(e);
            }
        }

        // ---- the frame ----
        public static void Frame()
        {
            if (!Running) return;
            FrameCount++;
            Input.BeginFrame();
            Time.Advance();
            while (startQueue.Count > 0)
            {
                MonoBehaviour mb = startQueue.Dequeue();
                if (mb.started || mb.destroyed || !mb.enabled || !mb.gameObject.activeInHierarchy) continue;
                mb.started = true;
                Call(mb, Of(mb.GetType()).Start);
            }
            foreach (Action a in actions.ToArray())
            {
                try { a(); } catch (Exception e) { Debug.LogException(e); }
            }
            actions.Clear();
            int n = updaters.Count;
            for (int i = 0; i < n; i++)
            {
                MonoBehaviour mb = updaters[i];
                if (mb.destroyed || !mb.started || !mb.enabled || !mb.gameObject.activeInHierarchy) continue;
                Call(mb, Of(mb.GetType()).Update);
            }
            n = coroutines.Count;
            for (int i = 0; i < n; i++)
            {
                Coroutine co = coroutines[i];
                if (co.done || co.frame == FrameCount) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
                if (co.waitUntil >= 0 && Time.time < co.waitUntil) continue;
                Step(co);
            }
            coroutines.RemoveAll(c => c.done);
            // Physics advances once per frame, after Update and the coroutines, by that frame's
            // delta time. Unity instead steps physics in its fixed-timestep loop ahead of Update.
            PhysicsWorld.Step(Time.deltaTime);
            EndOfFrame();
        }

        static void EndOfFrame()
        {
            while (destroyQueue.Count > 0)
            {
                var batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
            if (quitRequested)
            {
                quitRequested = false;
                foreach (GameObject g in Objects)
                    if (g.activeInHierarchy) Send(g, m => m.OnApplicationQuit, null);
                Unload();
                Running = false;
                return;
            }
            if (pendingScene >= 0)
            {
                int s = pendingScene;
                pendingScene = -1;
                Load(s);
                if (pendingOp != null) pendingOp.isDone = true;
                pendingOp = null;
            }
            if (deadCount > 5000 || deadCount > all.Count / 4)
            {
                all.RemoveAll(g => g.destroyed);
                updaters.RemoveAll(mb => mb.destroyed);
                deadCount = 0;
            }
        }

        internal static AsyncOperation RequestScene(int buildIndex)
        {
            pendingScene = buildIndex;
            return pendingOp = new AsyncOperation();
        }

        static void Unload()
        {
            foreach (GameObject g in all.ToArray())
                if (!g.destroyed && g.transform.parent_ == null) DestroyNow(g);
            all.Clear();
            updaters.Clear();
            startQueue.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            deadCount = 0;
            PhysicsWorld.Clear();
        }

        static void Load(int buildIndex)
        {
            Unload();
            ActiveScene = buildIndex;
            if (!scenes.TryGetValue(buildIndex, out Action build))
            {
                Debug.LogError("Scene with build index " + buildIndex + " is not in the build");
                return;
            }
            loadingScene = true;
            try { build(); }
            finally { loadingScene = false; }
            int n = all.Count;
            for (int i = 0; i < n; i++)
                if (!all[i].destroyed && all[i].activeInHierarchy) ActivateOne(all[i], null);
        }
    }

    public sealed class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal float waitUntil = -1;
        internal int frame;
        internal bool done;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
