// Stand-in for the engine's GameObject: active state, layer, components and the lifecycle they start.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool isAsset;
        internal bool persistent;
        internal bool registered;
        private readonly Transform transformValue;

        public int layer;
        /// <summary>
        /// Any string is taken as a tag here, while the engine throws when a tag is set that its
        /// tag list does not define.
        /// </summary>
        public string tag = "Untagged";
        public bool isStatic;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (var t in components) { if (!typeof(Transform).IsAssignableFrom(t)) { AddComponent(t); } }
        }
        internal GameObject(string name, bool asset, bool register = true)
        {
            this.name = name;
            isAsset = asset;
            persistent = asset;
            // Every object gets a RectTransform here, where the engine gives a plain Transform
            // unless the object is a UI element.
            transformValue = new RectTransform();
            transformValue.Attach(this);
            components.Add(transformValue);
            if (register && !asset) { Register(); }
        }

        public Transform transform => transformValue;
        public GameObject gameObject => this;
        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy => !destroyed && !isAsset && activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// This always gives the active scene, while the engine reports the scene the object
        /// belongs to, which can differ when several scenes are loaded.
        /// </summary>
        public UnityEngine.SceneManagement.Scene scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene();

        #region Components
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (var t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (t != null && GetComponent(t) == null) { AddComponent(ConcreteType(t)); }
                }
            }
            if (typeof(Transform).IsAssignableFrom(type)) { return transform; }
            var c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            components.Add(c);
            if (activeInHierarchy && registered) { Wake(c); }
            return c;
        }
        private static Type ConcreteType(Type t)
        {
            if (t == typeof(Collider)) { return typeof(SphereCollider); }
            if (t == typeof(Renderer)) { return typeof(MeshRenderer); }
            return t;
        }
        internal void RemoveComponent(Component c)
        {
            if (c is Behaviour b && activeInHierarchy && b.awoken && b.enabled) { b.Call("OnDisable"); }
            if (c is MonoBehaviour m && m.awoken) { m.Call("OnDestroy"); }
            c.destroyed = true;
            components.Remove(c);
        }

        public T GetComponent<T>() { foreach (var c in components) { if (c is T t) { return t; } } return default; }
        public Component GetComponent(Type type) { foreach (var c in components) { if (type.IsInstanceOfType(c)) { return c; } } return null; }
        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in components) { if (c is T t) { list.Add(t); } }
            return list.ToArray();
        }
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, list, includeInactive);
            return list.ToArray();
        }
        private static void Collect<T>(GameObject go, List<T> list, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy && !go.isAsset) { return; }
            foreach (var c in go.components) { if (c is T t) { list.Add(t); } }
            for (int i = 0; i < go.transform.childCount; i++) { Collect(go.transform.GetChild(i).gameObject, list, includeInactive); }
        }
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) { return c; }
            }
            return default;
        }
        #endregion

        #region Active state and lifecycle
        public void SetActive(bool value)
        {
            if (activeSelfValue == value) { return; }
            bool was = activeInHierarchy;
            if (!value && was) { ForHierarchy(go => go.Deactivated()); }
            activeSelfValue = value;
            if (value && !was && activeInHierarchy) { Activate(); }
        }

        /// <summary>Awakes and enables everything under this object that is now active.</summary>
        internal void Activate()
        {
            if (!activeInHierarchy || !registered) { return; }
            foreach (var c in components.ToArray()) { if (!c.destroyed) { Wake(c); } }
            for (int i = 0; i < transform.childCount; i++)
            {
                var child = transform.GetChild(i).gameObject;
                if (child.activeSelf) { child.Activate(); }
            }
        }
        private void Wake(Component c)
        {
            if (!(c is Behaviour b) || !activeInHierarchy) { return; }
            if (!b.awoken)
            {
                b.awoken = true;
                b.Call("Awake");
                if (c.destroyed || !activeInHierarchy) { return; }
            }
            if (b.enabled && !b.enabledCalled)
            {
                b.enabledCalled = true;
                b.Call("OnEnable");
                if (b is MonoBehaviour m && !m.started) { Engine.pendingStart.Add(m); }
            }
        }
        private void Deactivated()
        {
            if (!activeInHierarchy) { return; }
            foreach (var c in components.ToArray())
            {
                if (c is Behaviour b && b.enabledCalled)
                {
                    b.enabledCalled = false;
                    b.Call("OnDisable");
                }
                if (c is MonoBehaviour m) { m.StopAllCoroutines(); }
            }
        }
        internal void ForHierarchy(Action<GameObject> action)
        {
            action(this);
            for (int i = 0; i < transform.childCount; i++) { transform.GetChild(i).gameObject.ForHierarchy(action); }
        }
        internal void Register()
        {
            ForHierarchy(go => { if (!go.registered) { go.registered = true; Engine.objects.Add(go); } });
            Activate();
        }
        internal void DestroyObject()
        {
            if (activeInHierarchy) { ForHierarchy(go => go.Deactivated()); }
            ForHierarchy(go =>
            {
                foreach (var c in go.components.ToArray())
                {
                    if (c is MonoBehaviour m && m.awoken) { m.Call("OnDestroy"); }
                    c.destroyed = true;
                }
                go.destroyed = true;
                Engine.objects.Remove(go);
            });
            if (transform.parent != null) { transform.parent.RemoveChild(transform); }
        }
        #endregion

        #region Find
        /// <summary>The first active object with this name.</summary>
        public static GameObject Find(string name)
        {
            // Only an exact name match is found here, while the engine's Find also takes a path
            // made of a parent name, a slash and a child name.
            foreach (var go in Engine.objects)
            {
                if (go.name == name && go.activeInHierarchy) { return go; }
            }
            return null;
        }
        #endregion
    }
}
