// Stand-in for the engine's Transform hierarchy and RectTransform.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        private readonly List<Transform> children = new List<Transform>();
        private Transform parentValue;

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        #region Hierarchy
        public Transform parent { get => parentValue; set => SetParent(value, true); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
        internal void RemoveChild(Transform child) { children.Remove(child); child.parentValue = null; }

        public void SetParent(Transform newParent) { SetParent(newParent, true); }
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 pos = position; Quaternion rot = rotation;
            bool wasActive = gameObject.activeInHierarchy;
            parentValue?.children.Remove(this);
            parentValue = newParent;
            newParent?.children.Add(this);
            // Only position and rotation are restored here and localScale is left as it was,
            // whereas Unity also adjusts the local scale to keep the world scale.
            if (worldPositionStays) { position = pos; rotation = rot; }
            // A child of an asset (prefab) is part of the asset.
            if (newParent != null && newParent.gameObject.isAsset)
            {
                gameObject.ForHierarchy(go => { go.isAsset = true; go.persistent = true; go.registered = false; Engine.objects.Remove(go); });
            }
            else if (gameObject.registered && !wasActive && gameObject.activeInHierarchy) { gameObject.Activate(); }
        }

        /// <summary>
        /// Matches only a direct child's exact name, whereas Unity reads a name containing '/' as a
        /// path down the hierarchy; such a name gives null here.
        /// </summary>
        public Transform Find(string name)
        {
            foreach (var child in children) { if (child.name == name) { return child; } }
            return null;
        }
        #endregion

        #region World space
        public Vector3 position
        {
            get => parentValue == null ? localPosition : parentValue.TransformPoint(localPosition);
            set => localPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentValue == null ? localRotation : parentValue.rotation * localRotation;
            set => localRotation = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 local = localPosition + localRotation * Vector3.Scale(localScale, point);
            return parentValue == null ? local : parentValue.TransformPoint(local);
        }
        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = parentValue == null ? point : parentValue.InverseTransformPoint(point);
            p = Quaternion.Inverse(localRotation) * (p - localPosition);
            return new Vector3(Div(p.x, localScale.x), Div(p.y, localScale.y), Div(p.z, localScale.z));
        }
        private static float Div(float a, float b) => b == 0 ? 0 : a / b;

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) { localRotation = localRotation * q; }
            else { rotation = q * rotation; }
        }
        public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) { Rotate(new Vector3(x, y, z), relativeTo); }
        #endregion
    }

    /// <summary>Every object's transform here is a RectTransform, so UI code finds one anywhere.</summary>
    public class RectTransform : Transform
    {
        /// <summary>
        /// A plain field here, not tied to localPosition, whereas setting Unity's anchoredPosition
        /// moves the object.
        /// </summary>
        public Vector2 anchoredPosition;
    }
}
