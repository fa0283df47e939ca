// Stand-in for the engine's base object: identity, destruction that reads as null, and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        private string objectName;

        public virtual string name { get => objectName; set => objectName = value; }
        /// <summary>
        /// Unity gives each object its own instance ID, but here the ID is the runtime identity
        /// hash, which two live objects can share.
        /// </summary>
        public int GetInstanceID() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().Name + ")";

        #region Null semantics
        private static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = ReferenceEquals(a, null), bn = ReferenceEquals(b, null);
            if (an && bn) { return true; }
            if (bn) { return IsNull(a); }
            if (an) { return IsNull(b); }
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => GetInstanceID();
        #endregion

        #region Destroy
        public static void Destroy(Object obj, float t = 0)
        {
            if (IsNull(obj)) { return; }
            if (t > 0) { Engine.delayedDestroy.Add((obj, Time.time + t)); return; }
            // With no delay, the object is destroyed here at once and reads as null straight away.
            // Unity's Destroy leaves it usable until the current frame's update loop ends.
            DestroyImmediate(obj);
        }
        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj)) { return; }
            // A Transform falls through to the last branch and is only flagged destroyed, so its
            // GameObject stays in place. Unity refuses to destroy a Transform and logs an error
            // instead.
            if (obj is GameObject go) { go.DestroyObject(); }
            else if (obj is Component c && !(c is Transform)) { c.gameObject.RemoveComponent(c); }
            else { obj.destroyed = true; }
        }
        #endregion

        #region Find
        public static T FindObjectOfType<T>() where T : Object
        {
            var all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var go in Engine.objects)
            {
                if (!go.activeInHierarchy) { continue; }
                if (go is T g) { list.Add(g); }
                foreach (var c in go.components) { if (c is T t) { list.Add(t); } }
            }
            return list.ToArray();
        }
        #endregion

        #region Instantiate
        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, null, null, parent);
        /// <summary>
        /// worldPositionStays is ignored, and the copy always keeps its local position under the
        /// parent. In Unity, true makes the copy keep the original's world position.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Clone(original, null, null, parent);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, position, rotation, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Clone(original, position, rotation, parent);
        public static Object Instantiate(Object original) => Clone(original, null, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, position, rotation, null);

        /// <summary>
        /// Deep-copies the object with its children and components; references inside the copy to
        /// parts of the original point at the matching parts of the copy.
        /// </summary>
        private static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent)
        {
            if (IsNull(original)) { throw new ArgumentException("The Object you want to instantiate is null."); }
            var map = new Dictionary<Object, Object>();
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                map[so] = copy;
                CopyFields(so, copy, map);
                copy.name = so.name + "(Clone)";
                return copy;
            }
            var source = original is Component comp ? comp.gameObject : (GameObject)original;
            var clone = CloneHierarchy(source, map);
            foreach (var pair in new List<KeyValuePair<Object, Object>>(map))
            {
                if (pair.Key is Component && !(pair.Key is Transform)) { CopyFields(pair.Key, pair.Value, map); }
            }
            clone.name = source.name + "(Clone)";
            if (parent != null) { clone.transform.SetParent(parent, false); }
            if (position.HasValue) { clone.transform.position = position.Value; }
            if (rotation.HasValue) { clone.transform.rotation = rotation.Value; }
            clone.Register();
            clone.Activate();
            return original is Component ? map[original] : clone;
        }

        private static GameObject CloneHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, false, false);
            map[source] = go;
            go.layer = source.layer; go.tag = source.tag; go.isStatic = source.isStatic;
            go.activeSelfValue = source.activeSelf;
            Transform st = source.transform, dt = go.transform;
            map[st] = dt;
            dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
            if (st is RectTransform sr && dt is RectTransform dr) { dr.anchoredPosition = sr.anchoredPosition; }
            foreach (var c in source.components)
            {
                if (c is Transform) { continue; }
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.Attach(go);
                go.components.Add(nc);
                map[c] = nc;
            }
            for (int i = 0; i < st.childCount; i++)
            {
                CloneHierarchy(st.GetChild(i).gameObject, map).transform.SetParent(dt, false);
            }
            return go;
        }

        private static readonly HashSet<Type> engineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject) };

        /// <summary>
        /// The engine's own components copy all their state; a script copies its public and
        /// [SerializeField] fields, as the engine serializes them.
        /// </summary>
        private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && !engineBases.Contains(t); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Object).Assembly && t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly && !engineType) { continue; }
                    if (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) { continue; }
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) { continue; }
                    f.SetValue(to, CopyValue(f.GetValue(from), map, f.GetValue(to)));
                }
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, object fresh)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return value;
                // A listener on the copied objects calls the copy, as a saved listener does.
                case Delegate d: return d.Target is Object t && map.TryGetValue(t, out var mt) ? Delegate.CreateDelegate(d.GetType(), mt, d.Method) : d;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) { arr.SetValue(CopyValue(a.GetValue(i), map, null), i); }
                    return arr;
                case IList list when value.GetType().IsGenericType:
                    var nl = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) { nl.Add(CopyValue(item, map, null)); }
                    return nl;
            }
            Type type = value.GetType();
            if (type.IsValueType) { return value; }
            if (type.IsSerializable && type.GetConstructor(Type.EmptyTypes) != null)
            {
                var copy = Activator.CreateInstance(type);
                CopyFields(value, copy, map);
                return copy;
            }
            // Runtime-only state (events, callbacks) is not copied: the copy keeps its own.
            return fresh;
        }
        #endregion
    }

    /// <summary>An asset made in code.</summary>
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }
}
