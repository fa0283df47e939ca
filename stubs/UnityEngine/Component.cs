// Stand-in for the engine's components, behaviours and scripts with their coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        private GameObject owner;
        internal void Attach(GameObject go) { owner = go; }

        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public override string name { get => owner.name; set => owner.name = value; }
        public string tag { get => owner.tag; set => owner.tag = value; }

        public T GetComponent<T>() => owner.GetComponent<T>();
        public Component GetComponent(Type type) => owner.GetComponent(type);
        public T[] GetComponents<T>() => owner.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => owner.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => owner.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        private bool enabledValue = true;
        internal bool awoken;
        internal bool enabledCalled;

        public bool enabled
        {
            get => enabledValue;
            set
            {
                if (enabledValue == value) { return; }
                enabledValue = value;
                if (!awoken || gameObject == null || !gameObject.activeInHierarchy) { return; }
                if (value && !enabledCalled)
                {
                    enabledCalled = true;
                    Call("OnEnable");
                    if (this is MonoBehaviour m && !m.started) { Engine.pendingStart.Add(m); }
                }
                else if (!value && enabledCalled)
                {
                    enabledCalled = false;
                    Call("OnDisable");
                }
            }
        }
        public bool isActiveAndEnabled => enabledValue && !destroyed && gameObject.activeInHierarchy;

        internal object Call(string method)
        {
            var m = Engine.Find(GetType(), method);
            return m?.Invoke(this, null);
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        /// <summary>
        /// Unlike the engine, which refuses to start a coroutine on an inactive object, this runs
        /// the routine at once to its first yield whatever the object's state. RunCoroutines stops
        /// it at its next pass if the object is still inactive then.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine(this, routine);
            Engine.coroutines.Add(c);
            c.Advance();
            return c;
        }
        public void StopCoroutine(Coroutine routine) { routine?.Stop(); }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in Engine.coroutines) { if (c.owner == this && c.Holds(routine)) { c.Stop(); } }
        }
        public void StopAllCoroutines()
        {
            foreach (var c in Engine.coroutines) { if (c.owner == this) { c.Stop(); } }
        }
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>A running coroutine: a stack of iterators and what the top one waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private object wait;
        private float resumeAt;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool Holds(IEnumerator routine) => stack.Contains(routine);
        internal void Stop() { done = true; stack.Clear(); }

        internal bool Ready(bool endOfFrame)
        {
            switch (wait)
            {
                case WaitForEndOfFrame _: return endOfFrame;
                case WaitForSeconds _: return !endOfFrame && Time.time >= resumeAt;
                case Coroutine c: return !endOfFrame && c.done;
                default: return !endOfFrame;
            }
        }

        /// <summary>Runs the coroutine to its next yield.</summary>
        internal void Advance()
        {
            while (!done && stack.Count > 0)
            {
                var top = stack.Peek();
                bool more = top.MoveNext();
                // Stopped during its own step (e.g. it deactivated its object): it ends there.
                if (done) { return; }
                if (!more)
                {
                    stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested) { stack.Push(nested); continue; }
                wait = current;
                if (current is WaitForSeconds ws) { resumeAt = Time.time + ws.seconds; }
                return;
            }
            done = true;
        }
    }
}
