// Stand-in for the Unity engine's player loop (host API, not a Unity type): Engine.Tick runs one frame, Engine.Reset clears the world.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(Object obj, float due)> destroys = new List<(Object, float)>();
        internal static readonly List<(MonoBehaviour owner, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static readonly MainThread main = new MainThread();

        // Runs host code on the main thread's scheduler: task continuations queued there (ContinueWith without a
        // scheduler) run at the end of each Run / Tick.
        public static void Run(Action action)
        {
            var task = new Task(action);
            task.RunSynchronously(main);
            main.Drain();
            if (task.IsFaulted) ExceptionDispatchInfo.Capture(task.Exception.InnerException).Throw();
        }

        public static void Tick(float deltaTime) => Run(() => Frame(deltaTime));

        static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.unscaledTime += deltaTime;
            // fixedTime simply copies time each frame in this stub; in Unity it advances in
            // fixed-timestep steps.
            Time.fixedTime = Time.time;
            Time.frameCount++;

            var scripts = new List<MonoBehaviour>(Live<MonoBehaviour>());
            foreach (var m in scripts)
                if (m.on && !m.started) { m.started = true; Send(m, "Start"); }
            // Physics (trigger messages) between Start and Update, as in Unity's player loop.
            Physics2D.Step();
            // Each frame sends only Start, Update and OnGUI; Unity also sends FixedUpdate and
            // LateUpdate, which never run in this stub.
            foreach (var m in scripts)
                if (m.on && m.started) Send(m, "Update");

            foreach (var c in coroutines.ToArray()) if (!c.done) c.Step();
            coroutines.RemoveAll(c => c.done);
            // OnGUI after Update, as in Unity's player loop.
            GUILayout.BeginFrame();
            foreach (var m in scripts)
                if (m.on && m.started) Send(m, "OnGUI");
            GUILayout.EndFrame();

            var dueInvokes = invokes.FindAll(i => i.due <= Time.time);
            invokes.RemoveAll(i => i.due <= Time.time);
            dueInvokes.Sort((a, b) => a.due.CompareTo(b.due));
            foreach (var i in dueInvokes) if (i.owner) Send(i.owner, i.method);

            DueDestroys();
            SceneManager.EndFrame();
            // Destroys asked for while the old scene unloaded take effect with it.
            DueDestroys();
            Input.EndFrame();
        }

        static void DueDestroys()
        {
            var dueDestroys = destroys.FindAll(d => d.due <= Time.time);
            destroys.RemoveAll(d => d.due <= Time.time);
            foreach (var d in dueDestroys) DestroyNow(d.obj);
        }

        public static void Reset()
        {
            main.Clear();
            foreach (var go in objects.ToArray()) if (go.transform.parent == null) go.Kill();
            foreach (var go in objects) go.destroyed = true;
            objects.Clear(); destroys.Clear(); invokes.Clear(); coroutines.Clear();
            Physics2D.Reset();
            SceneManager.Reset();
            Time.Reset();
            PlayerPrefs.Forget();
        }

        internal static void DestroyNow(Object o)
        {
            if (o is GameObject go) go.Kill();
            else if (o is Component c && !(c is Transform) && !c.destroyed)
            {
                if (c is Behaviour b) { c.destroyed = true; b.Sync(); c.destroyed = false; }
                if (c is MonoBehaviour m) m.StopAllCoroutines();
                if (c.awoken) Send(c, "OnDestroy");
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else o.destroyed = true;
        }

        // Live components of type T on active GameObjects, in creation order (disabled components included).
        internal static IEnumerable<T> Live<T>()
        {
            foreach (var go in objects)
                if (go.activeInHierarchy)
                    foreach (var c in go.components)
                        if (c is T t && !c.destroyed) yield return t;
        }

        // Calls a message method (any access, declared anywhere up the class chain) like Unity's SendMessage;
        // exceptions are logged and swallowed, as Unity does.
        internal static void Send(object target, string name, params object[] args)
        {
            var type = target.GetType();
            if (!methods.TryGetValue((type, name), out var mi))
            {
                for (var t = type; t != null && mi == null; t = t.BaseType)
                    foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == name && m.GetParameters().Length == args.Length) { mi = m; break; }
                methods[(type, name)] = mi;
            }
            if (mi == null) return;
            try { mi.Invoke(target, args); }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine("Exception in " + type.Name + "." + name + ": " + e.InnerException);
            }
        }
    }

    sealed class MainThread : TaskScheduler
    {
        readonly List<Task> queue = new List<Task>();

        protected override void QueueTask(Task task) { lock (queue) queue.Add(task); }
        protected override bool TryExecuteTaskInline(Task task, bool wasQueued) => TryExecuteTask(task);
        protected override IEnumerable<Task> GetScheduledTasks() { lock (queue) return queue.ToArray(); }
        internal void Clear() { lock (queue) queue.Clear(); }

        internal void Drain()
        {
            while (true)
            {
                Task[] ready;
                lock (queue) { ready = queue.ToArray(); queue.Clear(); }
                if (ready.Length == 0) return;
                foreach (var t in ready) TryExecuteTask(t);
            }
        }
    }

    public static class Time
    {
        /// <summary>
        /// These are plain writable fields; in Unity these Time values are read-only properties,
        /// and timeScale is the only one of them that scripts can set.
        /// </summary>
        public static float deltaTime, time, unscaledTime, fixedTime, timeScale = 1f;
        public static int frameCount;

        internal static void Reset()
        {
            deltaTime = time = unscaledTime = fixedTime = 0f;
            timeScale = 1f;
            frameCount = 0;
        }
    }
}
