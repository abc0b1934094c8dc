// Stand-in for the engine's player loop and scene loading: the host part that the start calls
// (frames, scenes), and the lifecycle the engine gives scripts (Awake, OnEnable, Start, Update,
// OnDisable, coroutines). Game time advances 1/30 s a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> sceneRoots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static bool loading;
        internal static int frameCount;
        public const float FrameTime = 1f / 30f;

        /// <summary>The objects at the top of the scene, in creation order.</summary>
        public static IReadOnlyList<GameObject> Roots { get { return sceneRoots; } }

        /// <summary>The scripts that have woken, in waking order.</summary>
        public static IReadOnlyList<MonoBehaviour> Behaviours { get { return behaviours; } }

        /// <summary>Makes a detached object for a prefab: it is not in the scene and runs no script.</summary>
        public static GameObject Prefab(string name) { return new GameObject(name, true); }

        /// <summary>One frame: pending Starts, then Updates, then the routines that are due.</summary>
        public static void Frame()
        {
            frameCount++;
            foreach (MonoBehaviour mb in behaviours.ToList())
            {
                if (mb.destroyed || mb.started || !mb.isActiveAndEnabled) continue;
                mb.started = true;
                object result = Call(mb, "Start");
                if (result is IEnumerator routine) mb.StartCoroutine(routine);
            }
            foreach (MonoBehaviour mb in behaviours.ToList())
                if (!mb.destroyed && mb.started && mb.isActiveAndEnabled) Call(mb, "Update");
            foreach (Coroutine c in routines.ToList())
                if (!c.done && c.Ready()) c.Step();
            routines.RemoveAll(c => c.done);
        }

        /// <summary>Lets the given game time pass, one frame each 1/30 s.</summary>
        public static void Wait(float seconds)
        {
            int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / FrameTime));
            for (int i = 0; i < frames; i++) Frame();
        }

        /// <summary>Destroys everything, kept objects too, and starts time again (for tests).</summary>
        public static void Reset()
        {
            foreach (GameObject root in sceneRoots.ToList()) root.DestroyTree();
            behaviours.Clear();
            routines.Clear();
            frameCount = 0;
        }

        /// <summary>Builds a scene: nothing wakes while it is built, then every active object wakes.</summary>
        internal static void Build(Action builder)
        {
            List<GameObject> before = sceneRoots.ToList();
            loading = true;
            try { builder(); }
            finally { loading = false; }
            foreach (GameObject root in sceneRoots.ToList())
                if (!before.Contains(root) && root.activeInHierarchy) Activated(root);
        }

        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.awoken || mb.destroyed) return;
            mb.awoken = true;
            behaviours.Add(mb);
            Call(mb, "Awake");
            if (mb.enabled && !mb.destroyed) Call(mb, "OnEnable");
        }

        internal static void Activated(GameObject go)
        {
            if (loading || go.destroyed || !go.activeSelf) return;
            foreach (Component c in go.components.ToList())
            {
                if (!(c is MonoBehaviour mb) || go.destroyed) continue;
                if (!mb.awoken) Wake(mb);
                else if (mb.enabled) Call(mb, "OnEnable");
            }
            foreach (Transform child in go.transform.children.ToList()) Activated(child.gameObject);
        }

        internal static void Deactivated(GameObject go, bool top = true)
        {
            if (!top && !go.activeSelf) return;
            foreach (Component c in go.components.ToList())
            {
                if (!(c is MonoBehaviour mb) || !mb.awoken) continue;
                if (mb.enabled) Call(mb, "OnDisable");
                mb.StopAllCoroutines();
            }
            foreach (Transform child in go.transform.children.ToList()) Deactivated(child.gameObject, false);
        }

        internal static void Forget(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                behaviours.Remove(mb);
                foreach (Coroutine r in routines) if (r.owner == mb) r.done = true;
            }
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Calls a script's message method (Awake, Start, OnPress, ...) by name, as the engine does.</summary>
        public static object Call(MonoBehaviour mb, string method, params object[] args)
        {
            MethodInfo m = FindMethod(mb.GetType(), method, args.Length);
            if (m == null) return null;
            try { return m.Invoke(mb, args); }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
            return null;
        }

        static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            if (methods.TryGetValue((type, name + argCount), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount);
            methods[(type, name + argCount)] = found;
            return found;
        }

        internal static void LogException(Exception e)
        {
            Console.WriteLine("[exception] " + e.GetType().Name + ": " + e.Message);
        }
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>A running routine: a stack of enumerators, resumed by the player loop when its wait is over.</summary>
    public class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        int readyFrame;
        float readyTime;
        object waitingOn;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool Ready()
        {
            if (owner.destroyed) { done = true; return false; }
            if (Engine.frameCount < readyFrame || Time.time + 0.0001f < readyTime) return false;
            if (waitingOn is WWW www) return www.isDone;
            if (waitingOn is Coroutine other) return other.done;
            return true;
        }

        internal void Step()
        {
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Engine.LogException(e);
                    done = true;
                    return;
                }
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0) done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { stack.Push(nested); continue; }
                readyFrame = Engine.frameCount + 1;
                readyTime = y is WaitForSeconds w ? Time.time + w.seconds : 0f;
                waitingOn = y;
                return;
            }
        }
    }

    public static class Time
    {
        public static float time { get { return Engine.frameCount * Engine.FrameTime; } }
        public static float deltaTime { get { return Engine.FrameTime; } }
        public static float smoothDeltaTime { get { return Engine.FrameTime; } }
        public static float realtimeSinceStartup { get { return time; } }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();

        /// <summary>Host part: the start registers how each scene is built.</summary>
        public static void Register(string sceneName, Action builder) { builders[sceneName] = builder; }

        /// <summary>Destroys every object that is not kept across loads, then builds the named scene.</summary>
        public static void LoadScene(string sceneName)
        {
            if (!builders.TryGetValue(sceneName, out Action builder))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (GameObject root in Engine.sceneRoots.ToList())
                if (!root.dontDestroyOnLoad) root.DestroyTree();
            Engine.Build(builder);
        }
    }
}
