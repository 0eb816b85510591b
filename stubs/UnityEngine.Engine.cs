// Stand-in for Unity's player loop: Engine.Step runs one frame (Start, Update, coroutines, Invoke timers, tweens, physics, LateUpdate, destroys) on simulated Time (Unity is not on this machine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        internal static double timeD;

        public static float deltaTime { get; internal set; }
        public static float time => (float)timeD;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }

    /// <summary>The frame loop the host and the tests drive.</summary>
    public static class Engine
    {
        enum Phase
        {
            Idle,
            Start,
            Update,
            Coroutines,
            Timers,
            Physics,
            LateUpdate,
            EndOfFrame,
            Destroy,
        }

        sealed class Timer
        {
            public MonoBehaviour owner;
            public string methodName;
            public Action action;
            public double due;
            public float repeat;
            public bool cancelled;
        }

        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider> colliders = new List<Collider>();
        internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Timer> timers = new List<Timer>();
        static readonly List<Action> nextFrame = new List<Action>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
        static Phase phase = Phase.Idle;

        /// <summary>Runs one frame of dt seconds (unscaled).</summary>
        public static void Step(float dt)
        {
            Time.frameCount++;
            Time.deltaTime = dt * Time.timeScale;
            Time.timeD += Time.deltaTime;
            Input.NewFrame();

            phase = Phase.Start;
            Action[] queued = nextFrame.ToArray();
            nextFrame.Clear();
            foreach (Action a in queued)
            {
                Run(a);
            }
            for (int i = 0; i < behaviours.Count; i++)
            {
                MonoBehaviour b = behaviours[i];
                if (!b.destroyed && b.awoken && !b.started && b.isActiveAndEnabled)
                {
                    b.started = true;
                    if (Call(b, "Start") is IEnumerator routine)
                    {
                        StartCoroutine(b, routine, "Start");
                    }
                }
            }

            phase = Phase.Update;
            // Only Update and LateUpdate are broadcast each Step, and no FixedUpdate message is
            // ever sent. Unity calls FixedUpdate on each fixed physics step.
            RunMessage("Update");

            phase = Phase.Coroutines;
            ResumeCoroutines(false);

            phase = Phase.Timers;
            RunTimers();
            DG.Tweening.DOTween.Tick(Time.deltaTime);

            phase = Phase.Physics;
            // Physics advances once per Step by the whole scaled delta, after Update, coroutines
            // and timers. Unity instead steps physics at a fixed interval, zero or more times per
            // frame, before Update.
            Physics.Simulate(Time.deltaTime);

            phase = Phase.LateUpdate;
            RunMessage("LateUpdate");

            phase = Phase.EndOfFrame;
            ResumeCoroutines(true);

            // Queued destroys take effect only after the end-of-frame coroutines have run, so
            // those coroutines still see objects destroyed earlier in the frame. In Unity,
            // destruction happens before rendering, and WaitForEndOfFrame resumes after rendering.
            phase = Phase.Destroy;
            ProcessDestroys();
            phase = Phase.Idle;
        }

        /// <summary>Sends OnApplicationQuit to every live MonoBehaviour.</summary>
        public static void Quit()
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (!b.destroyed)
                {
                    Call(b, "OnApplicationQuit");
                }
            }
        }

        /// <summary>Sends OnApplicationPause(paused) to every live MonoBehaviour.</summary>
        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (!b.destroyed)
                {
                    SendMessage(b, "OnApplicationPause", paused);
                }
            }
        }

        /// <summary>Runs the action at the start of the next Step.</summary>
        internal static void RunNextFrame(Action a) => nextFrame.Add(a);

        // ---- scene registry ----

        internal static IEnumerable<GameObject> Roots => roots.ToArray();

        internal static void AddRoot(GameObject g)
        {
            if (!roots.Contains(g))
            {
                roots.Add(g);
            }
        }

        internal static void RemoveRoot(GameObject g) => roots.Remove(g);

        internal static void SetRootIndex(GameObject g, int index)
        {
            if (roots.Remove(g))
            {
                roots.Insert(Mathf.Clamp(index, 0, roots.Count), g);
            }
        }

        internal static IEnumerable<Object> LiveComponents(Type type)
        {
            var stack = new Stack<Transform>(roots.Select(g => g.transform).Reverse());
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                if (t.go.destroyed || !t.go.activeSelf)
                {
                    continue;
                }
                if (type == typeof(GameObject))
                {
                    yield return t.go;
                }
                foreach (Component c in t.go.components.ToArray())
                {
                    if (!c.destroyed && type.IsInstanceOfType(c))
                    {
                        yield return c;
                    }
                }
                for (int i = t.children.Count - 1; i >= 0; i--)
                {
                    stack.Push(t.children[i]);
                }
            }
        }

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour b)
            {
                behaviours.Add(b);
            }
            else if (c is Collider col)
            {
                colliders.Add(col);
            }
            else if (c is Rigidbody body)
            {
                bodies.Add(body);
            }
        }

        /// <summary>Makes a freshly built hierarchy live: registers it, then Awake and OnEnable for each active component, in hierarchy order.</summary>
        internal static void MakeLive(GameObject root)
        {
            var all = new List<Transform>();
            CollectTree(root.transform, all);
            foreach (Transform t in all)
            {
                t.go.isLive = true;
                foreach (Component c in t.go.components)
                {
                    Register(c);
                }
            }
            if (root.transform.parent == null)
            {
                AddRoot(root);
            }
            foreach (Transform t in all)
            {
                foreach (Component c in t.go.components.ToArray())
                {
                    Awaken(c);
                }
            }
        }

        static void CollectTree(Transform t, List<Transform> into)
        {
            into.Add(t);
            foreach (Transform c in t.children.ToArray())
            {
                CollectTree(c, into);
            }
        }

        /// <summary>Awake (once, when first active in the hierarchy), then OnEnable if enabled.</summary>
        internal static void Awaken(Component c)
        {
            if (c is not Behaviour b || b.destroyed || !b.go.isLive || !b.go.activeInHierarchy)
            {
                return;
            }
            if (!b.awoken)
            {
                b.awoken = true;
                if (b is MonoBehaviour m)
                {
                    Call(m, "Awake");
                }
            }
            RefreshEnabled(b);
        }

        internal static void RefreshEnabled(Behaviour b)
        {
            if (b.destroyed || !b.awoken || !b.go.isLive)
            {
                return;
            }
            bool want = b.isActiveAndEnabled;
            if (want == b.enableSent)
            {
                return;
            }
            b.enableSent = want;
            if (b is MonoBehaviour m)
            {
                Call(m, want ? "OnEnable" : "OnDisable");
            }
        }

        internal static void HierarchyActivationChanged(GameObject g)
        {
            if (!g.isLive)
            {
                return;
            }
            var all = new List<Transform>();
            CollectTree(g.transform, all);
            foreach (Transform t in all)
            {
                foreach (Component c in t.go.components.ToArray())
                {
                    if (c is MonoBehaviour m && !m.go.activeInHierarchy)
                    {
                        // Deactivating an object stops its coroutines, even those of disabled behaviours.
                        StopCoroutines(m, x => true);
                    }
                    if (c is Behaviour b)
                    {
                        if (b.awoken)
                        {
                            RefreshEnabled(b);
                        }
                        else
                        {
                            Awaken(b);
                        }
                    }
                }
            }
        }

        // ---- destroy ----

        internal static void QueueDestroy(Object o)
        {
            if (!destroyQueue.Contains(o))
            {
                destroyQueue.Add(o);
            }
        }

        static void ProcessDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                Object[] batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in batch)
                {
                    if (o is GameObject g)
                    {
                        DestroyGameObject(g);
                    }
                    else if (o is Component c)
                    {
                        DestroyComponent(c);
                        c.go.components.Remove(c);
                    }
                }
            }
            behaviours.RemoveAll(b => b.destroyed);
            colliders.RemoveAll(c => c.destroyed);
            bodies.RemoveAll(b => b.destroyed);
            coroutines.RemoveAll(c => c.done || c.owner.destroyed);
            timers.RemoveAll(t => t.cancelled || (t.owner is not null && t.owner.destroyed));
        }

        static void DestroyGameObject(GameObject g)
        {
            if (g.destroyed)
            {
                return;
            }
            var all = new List<Transform>();
            CollectTree(g.transform, all);
            foreach (Transform t in all)
            {
                foreach (Component c in t.go.components.ToArray())
                {
                    DestroyComponent(c);
                }
            }
            if (g.transform.parentTransform != null)
            {
                g.transform.parentTransform.children.Remove(g.transform);
                g.transform.parentTransform = null;
            }
            roots.Remove(g);
            foreach (Transform t in all)
            {
                t.go.destroyed = true;
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed)
            {
                return;
            }
            if (c is MonoBehaviour m && m.go.isLive)
            {
                if (m.enableSent)
                {
                    m.enableSent = false;
                    Call(m, "OnDisable");
                }
                if (m.awoken)
                {
                    Call(m, "OnDestroy");
                }
                StopCoroutines(m, x => true);
            }
            c.destroyed = true;
        }

        // ---- messages ----

        /// <summary>An instance method by name with that many parameters, private allowed, on the type or its bases.</summary>
        internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            var key = (type, name, parameterCount);
            if (!methodCache.TryGetValue(key, out MethodInfo found))
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                for (Type t = type; t != null && found == null; t = t.BaseType)
                {
                    found = t.GetMethods(flags).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameterCount && !m.IsGenericMethodDefinition);
                }
                methodCache[key] = found;
            }
            return found;
        }

        static object Call(MonoBehaviour b, string name) => Invoke(b, FindMethod(b.GetType(), name, 0), null);

        internal static object Invoke(Object target, MethodInfo m, object[] args)
        {
            if (m == null)
            {
                return null;
            }
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        /// <summary>Calls the named method with the argument if it takes one, else without.</summary>
        internal static void SendMessage(MonoBehaviour b, string name, object arg)
        {
            MethodInfo m = FindMethod(b.GetType(), name, 1);
            if (m != null)
            {
                Invoke(b, m, new[] { arg });
                return;
            }
            Invoke(b, FindMethod(b.GetType(), name, 0), null);
        }

        static void RunMessage(string name)
        {
            int count = behaviours.Count;
            for (int i = 0; i < count; i++)
            {
                MonoBehaviour b = behaviours[i];
                if (!b.destroyed && b.started && b.isActiveAndEnabled)
                {
                    Call(b, name);
                }
            }
        }

        static void Run(Action a)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: routine is null");
                return null;
            }
            if (!owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            if (c.done)
            {
                return;
            }
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (c.done)
            {
                return;
            }
            if (!more)
            {
                Finish(c);
                return;
            }
            c.waitUntil = -1;
            c.waitEndOfFrame = false;
            c.waitingOn = null;
            c.nestedChild = null;
            c.readyFrame = Time.frameCount + 1;
            switch (c.routine.Current)
            {
                case WaitForSeconds w:
                    c.waitUntil = Time.timeD + w.seconds;
                    break;
                case WaitForEndOfFrame:
                    c.waitEndOfFrame = true;
                    bool beforeEnd = phase != Phase.Idle && phase < Phase.EndOfFrame;
                    c.readyFrame = beforeEnd ? Time.frameCount : Time.frameCount + 1;
                    break;
                case Coroutine other:
                    if (!other.done)
                    {
                        c.waitingOn = other;
                        other.waiters.Add(c);
                    }
                    break;
                case IEnumerator nested:
                    var child = new Coroutine { owner = c.owner, routine = nested };
                    c.waitingOn = child;
                    c.nestedChild = child;
                    child.waiters.Add(c);
                    coroutines.Add(child);
                    Advance(child);
                    break;
            }
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            foreach (Coroutine waiter in c.waiters.ToArray())
            {
                if (!waiter.done && waiter.waitingOn == c)
                {
                    waiter.waitingOn = null;
                    Advance(waiter);
                }
            }
        }

        static void Kill(Coroutine c)
        {
            c.done = true;
            if (c.nestedChild != null && !c.nestedChild.done)
            {
                Kill(c.nestedChild);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.owner == owner && !c.done && match(c))
                {
                    Kill(c);
                }
            }
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done)
                {
                    continue;
                }
                if (c.owner.destroyed)
                {
                    Kill(c);
                    continue;
                }
                if (c.waitingOn != null || c.readyFrame > Time.frameCount || c.waitEndOfFrame != endOfFrame)
                {
                    continue;
                }
                if (c.waitUntil >= 0 && Time.timeD + 1e-6 < c.waitUntil)
                {
                    continue;
                }
                Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ---- timers (Invoke, InvokeRepeating, scheduled actions) ----

        internal static void AddInvoke(MonoBehaviour owner, string methodName, float time, float repeat)
        {
            timers.Add(new Timer { owner = owner, methodName = methodName, due = Time.timeD + time, repeat = repeat });
        }

        /// <summary>Runs the action after delay seconds of scaled time.</summary>
        internal static void Schedule(float delay, Action action)
        {
            timers.Add(new Timer { action = action, due = Time.timeD + delay });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string methodName)
        {
            foreach (Timer t in timers)
            {
                if (t.owner == owner && t.methodName == methodName)
                {
                    t.cancelled = true;
                }
            }
        }

        static void RunTimers()
        {
            foreach (Timer t in timers.ToArray())
            {
                if (t.cancelled)
                {
                    continue;
                }
                if (t.owner is not null && t.owner.destroyed)
                {
                    t.cancelled = true;
                    continue;
                }
                if (Time.timeD + 1e-6 < t.due)
                {
                    continue;
                }
                if (t.repeat > 0)
                {
                    t.due += t.repeat;
                }
                else
                {
                    t.cancelled = true;
                }
                if (t.action != null)
                {
                    Run(t.action);
                }
                else
                {
                    MethodInfo m = FindMethod(t.owner.GetType(), t.methodName, 0);
                    if (m == null)
                    {
                        Debug.LogError("Trying to Invoke method: " + t.owner.GetType().Name + "." + t.methodName + " couldn't be called.");
                    }
                    Invoke(t.owner, m, null);
                }
            }
            timers.RemoveAll(t => t.cancelled);
        }
    }
}
