// Stand-in for the game engine's player loop: the host (example, tests) calls Step() once a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// The frame loop. Each Step: a pending scene load, time, Start, physics, Update, coroutines,
    /// LateUpdate, the frame event (tweens), end-of-frame coroutines, then input's frame end.
    /// </summary>
    public static class Engine
    {
        /// <summary>Fixed unscaled length of one frame in seconds.</summary>
        public static float frameTime = 1f / 60f;
        /// <summary>Raised once a frame after every Update and LateUpdate.</summary>
        public static event Action frame;
        /// <summary>Raised by Reset so stand-ins clear their static state.</summary>
        public static event Action reset;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Object obj, float time)> delayedDestroy = new List<(Object, float)>();
        internal static string pendingScene;

        public static void Step()
        {
            if (pendingScene != null) { SceneManager.Load(pendingScene); }
            Time.Advance(frameTime);
            StartPending();
            Physics.Simulate(Time.deltaTime);
            foreach (var b in Behaviours()) { if (b.started && b.isActiveAndEnabled) { b.Call("Update"); } }
            RunCoroutines(false);
            foreach (var d in delayedDestroy.ToArray()) { if (Time.time >= d.time) { delayedDestroy.Remove(d); Object.DestroyImmediate(d.obj); } }
            foreach (var b in Behaviours()) { if (b.started && b.isActiveAndEnabled) { b.Call("LateUpdate"); } }
            frame?.Invoke();
            RunCoroutines(true);
            Input.EndFrame();
        }

        public static void Step(int frames)
        {
            for (int i = 0; i < frames; i++) { Step(); }
        }

        /// <summary>Steps frames until the given unscaled seconds have passed.</summary>
        public static void Run(float seconds)
        {
            Step(Mathf.CeilToInt(seconds / frameTime));
        }

        /// <summary>Steps until the condition holds, at most maxFrames; returns whether it held.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 36000)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) { return true; }
                Step();
            }
            return condition();
        }

        /// <summary>
        /// An asset object: never awakened, updated or found, and kept across scene loads, as a prefab
        /// is. Instantiate makes live copies of it.
        /// </summary>
        public static GameObject Prefab(string name)
        {
            return new GameObject(name, true);
        }

        /// <summary>Destroys every object and clears time, input, scene and stand-in state.</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToArray()) { if (go.transform.parent == null) { Object.DestroyImmediate(go); } }
            objects.Clear();
            pendingStart.Clear();
            coroutines.Clear();
            delayedDestroy.Clear();
            pendingScene = null;
            SceneManager.Reset();
            Time.Reset();
            Input.Reset();
            reset?.Invoke();
        }

        internal static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var go in objects.ToArray())
            {
                if (!go.activeInHierarchy) { continue; }
                foreach (var c in go.components) { if (c is MonoBehaviour b) { list.Add(b); } }
            }
            return list;
        }

        internal static void StartPending()
        {
            while (pendingStart.Count > 0)
            {
                var batch = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (var b in batch)
                {
                    if (b.started || b == null) { continue; }
                    if (!b.isActiveAndEnabled) { continue; }
                    b.started = true;
                    object result = b.Call("Start");
                    if (result is IEnumerator e) { b.StartCoroutine(e); }
                }
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.done) { continue; }
                if (c.owner == null || !c.owner.gameObject.activeInHierarchy) { c.Stop(); continue; }
                if (c.Ready(endOfFrame)) { c.Advance(); }
            }
            coroutines.RemoveAll(c => c.done);
        }

        // Lifecycle methods are found by name, public or not, as the engine does.
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) { return m; }
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null) { break; }
            }
            methods[(type, name)] = m;
            return m;
        }
    }
}
