// Stand-in for the Unity player loop that runs a scene: the host builds the scene whole, wakes it
// (Awake and OnEnable for each object in the order made), then runs fixed 0.02 s frames: Start,
// FixedUpdate with the 2D physics step, Update, coroutines, LateUpdate, the camera's visibility
// messages and, at the end of the frame, the deferred Destroy. Messages are found by reflection,
// private ones too. Task continuations the game schedules run on this loop's thread each frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Engine
    {
        public static TextWriter Out = Console.Out;
        static readonly object printLock = new object();

        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
        static readonly List<Action> endOfFrame = new List<Action>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly MainThreadScheduler scheduler = new MainThreadScheduler();
        static bool woken;

        public static bool BuildingPrefab { get; private set; }
        public static bool Running { get; private set; } = true;
        public static int ExceptionCount { get; private set; }

        public static void Print(string line)
        {
            lock (printLock) Out.WriteLine(line);
        }

        /// <summary>Clears the scene and every stand-in's state, as a new start of the player does.</summary>
        public static void Reset(string persistentDataPath)
        {
            objects.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            endOfFrame.Clear();
            woken = false;
            Running = true;
            ExceptionCount = 0;
            BuildingPrefab = false;
            Application.persistentDataPath = persistentDataPath;
            Time.Reset();
            Input.Reset();
            Random.Reset();
            PlayerPrefs.Reset();
            Resources.Reset();
            DG.Tweening.DOTween.Reset();
            Heyzap.HZIncentivizedAd.Reset();
            UnityEngine.Purchasing.UnityPurchasing.Reset();
            UTNotifications.Manager.Reset();
        }

        /// <summary>Runs the host inside the loop's task scheduler, so the game's task continuations
        /// come back to this thread and run at the start of the next frame.</summary>
        public static void Run(Action body)
        {
            var task = new Task(body);
            task.RunSynchronously(scheduler);
            if (task.IsFaulted) ExceptionDispatchInfo.Capture(task.Exception.InnerException).Throw();
        }

        /// <summary>Objects made inside build are prefabs: outside the scene, with no lifecycle.</summary>
        public static T BuildPrefab<T>(Func<T> build)
        {
            bool old = BuildingPrefab;
            BuildingPrefab = true;
            try
            {
                return build();
            }
            finally
            {
                BuildingPrefab = old;
            }
        }

        public static void Wake()
        {
            woken = true;
            foreach (var go in objects.ToArray()) Refresh(go, false);
        }

        public static void Frame()
        {
            if (!Running) return;
            Time.Advance();
            scheduler.Pump();
            foreach (var mb in Behaviours())
            {
                if (mb.awoken && !mb.started && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    if (Call(mb, "Start") is IEnumerator routine) StartCoroutine(mb, routine);
                }
            }
            CallStarted("FixedUpdate");
            Physics2D.Step();
            CallStarted("Update");
            RunCoroutines();
            CallStarted("LateUpdate");
            CheckVisibility();
            EndFrame();
        }

        public static void Wait(float seconds)
        {
            int frames = (int)Math.Round(seconds / Time.deltaTime);
            for (int i = 0; i < frames && Running; i++) Frame();
        }

        /// <summary>The app goes to the background (true) or comes back (false).</summary>
        public static void Pause(bool paused)
        {
            Print(paused ? "[app] paused" : "[app] resumed");
            if (paused)
            {
                SendToAll("OnApplicationFocus", false);
                SendToAll("OnApplicationPause", true);
            }
            else
            {
                SendToAll("OnApplicationPause", false);
                SendToAll("OnApplicationFocus", true);
            }
        }

        internal static void Quit()
        {
            if (!Running) return;
            SendToAll("OnApplicationQuit");
            Running = false;
            Print("[app] quit");
        }

        internal static void AtEndOfFrame(Action action) => endOfFrame.Add(action);

        internal static void Register(GameObject go)
        {
            if (go.inScene) objects.Add(go);
        }

        internal static void ComponentAdded(Component component)
        {
            if (component is MonoBehaviour && woken && component.go.activeInHierarchy) Refresh(component.go, false);
        }

        internal static void Awaken(IEnumerable<GameObject> made)
        {
            if (!woken) return;
            foreach (var go in made) Refresh(go, false);
        }

        internal static void ActivationChanged(GameObject go, bool was)
        {
            if (woken && go.inScene && was != go.activeInHierarchy) Refresh(go, true);
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            if (behaviour is MonoBehaviour mb && woken && mb.go.inScene) Reconcile(mb);
        }

        /// <summary>Brings each script of the object (and, when deep, of its children) in line with
        /// its active and enabled state: Awake once, OnEnable / OnDisable on changes.</summary>
        static void Refresh(GameObject go, bool deep)
        {
            foreach (var c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb) Reconcile(mb);
            }
            if (!deep) return;
            foreach (var child in go.transform.children.ToArray()) Refresh(child.go, true);
        }

        static void Reconcile(MonoBehaviour mb)
        {
            if (mb.destroyed) return;
            bool active = mb.go.activeInHierarchy;
            if (active && !mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (active && mb.enabled && !mb.enableSent && mb.awoken)
            {
                mb.enableSent = true;
                Call(mb, "OnEnable");
            }
            else if ((!active || !mb.enabled) && mb.enableSent)
            {
                mb.enableSent = false;
                Call(mb, "OnDisable");
            }
            if (!active) StopCoroutines(mb);
        }

        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var go in objects)
            {
                if (go.destroyed) continue;
                foreach (var c in go.components)
                {
                    if (c is MonoBehaviour mb && !mb.destroyed) list.Add(mb);
                }
            }
            return list;
        }

        internal static IEnumerable<Object> FindAll(Type type, bool includeInactive)
        {
            foreach (var go in objects.ToArray())
            {
                if (go.destroyed || (!includeInactive && !go.activeInHierarchy)) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (var c in go.components.ToArray())
                {
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
                }
            }
        }

        static void CallStarted(string message)
        {
            foreach (var mb in Behaviours())
            {
                if (mb.started && mb.isActiveAndEnabled) Call(mb, message);
            }
        }

        static void SendToAll(string message, params object[] args)
        {
            foreach (var mb in Behaviours())
            {
                if (mb.awoken && mb.isActiveAndEnabled) Call(mb, message, args);
            }
        }

        internal static void SendToObject(GameObject go, string message, params object[] args)
        {
            foreach (var c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Call(mb, message, args);
            }
        }

        static MethodInfo Find(Type type, string message, int argCount)
        {
            var key = (type, message, argCount);
            if (methods.TryGetValue(key, out var found)) return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == message && m.GetParameters().Length == argCount)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null) break;
            }
            methods[key] = found;
            return found;
        }

        static object Call(MonoBehaviour mb, string message, params object[] args)
        {
            var method = Find(mb.GetType(), message, args.Length);
            if (method == null) return null;
            try
            {
                return method.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                ReportException(e.InnerException);
                return null;
            }
        }

        internal static void ReportException(Exception e)
        {
            ExceptionCount++;
            Print("[exception] " + e);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var co in coroutines)
            {
                if (co.owner == (object)owner) co.done = true;
            }
        }

        static void Step(Coroutine co)
        {
            while (true)
            {
                var top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    ReportException(e);
                    co.done = true;
                    return;
                }
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        co.done = true;
                        return;
                    }
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.resumeFrame = Time.frameCount + 1;
                co.resumeAt = yielded is WaitForSeconds wait ? Time.timeD + wait.seconds : 0;
                co.waitingFor = yielded as Coroutine;
                return;
            }
        }

        static void RunCoroutines()
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.go.activeInHierarchy)
                {
                    co.done = true;
                    continue;
                }
                if (Time.frameCount < co.resumeFrame || Time.timeD + 1e-6 < co.resumeAt) continue;
                if (co.waitingFor != null && !co.waitingFor.done) continue;
                Step(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        static void CheckVisibility()
        {
            // Only Camera.main is tested here, against the position of the renderer's transform.
            // Unity sends these messages from each renderer's bounds as seen by any camera.
            var camera = Camera.main;
            if (camera == null) return;
            foreach (Renderer renderer in FindAll(typeof(Renderer), false))
            {
                bool visible = renderer.enabled && camera.Sees(renderer.transform.position);
                if (visible == renderer.visible) continue;
                renderer.visible = visible;
                SendToObject(renderer.go, visible ? "OnBecameVisible" : "OnBecameInvisible");
            }
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            if ((object)obj != null) destroyQueue.Add(new KeyValuePair<Object, double>(obj, Time.timeD + delay));
        }

        static void EndFrame()
        {
            foreach (var action in endOfFrame.ToArray()) action();
            endOfFrame.Clear();
            foreach (var entry in destroyQueue.ToArray())
            {
                if (entry.Value > Time.timeD + 1e-6) continue;
                destroyQueue.Remove(entry);
                DestroyNow(entry.Key);
            }
            objects.RemoveAll(go => go.destroyed);
            Input.EndFrame();
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                go.transform.parentTransform?.children.Remove(go.transform);
                go.transform.parentTransform = null;
                DestroyTree(go);
            }
            else if (obj is Component component && !(obj is Transform))
            {
                DestroyComponent(component);
                component.go.components.Remove(component);
            }
            else if (!(obj is Transform))
            {
                obj.destroyed = true;
            }
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var child in go.transform.children.ToArray()) DestroyTree(child.go);
            foreach (var c in go.components.ToArray()) DestroyComponent(c);
            go.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.enableSent)
                {
                    mb.enableSent = false;
                    Call(mb, "OnDisable");
                }
                if (mb.awoken) Call(mb, "OnDestroy");
                StopCoroutines(mb);
            }
            c.destroyed = true;
        }

        sealed class MainThreadScheduler : TaskScheduler
        {
            readonly Queue<Task> queue = new Queue<Task>();

            protected override void QueueTask(Task task)
            {
                lock (queue) queue.Enqueue(task);
            }

            protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued) => TryExecuteTask(task);

            protected override IEnumerable<Task> GetScheduledTasks()
            {
                lock (queue) return queue.ToArray();
            }

            public void Pump()
            {
                while (true)
                {
                    Task task;
                    lock (queue)
                    {
                        if (queue.Count == 0) return;
                        task = queue.Dequeue();
                    }
                    TryExecuteTask(task);
                    if (task.IsFaulted) ReportException(task.Exception.InnerException);
                }
            }
        }
    }
}
