// Stand-in for the engine's physics, plain: a Rigidbody integrates its velocity with drag and
// sleeps when slow; no gravity, no collisions, and raycasts find nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public class Collider : Component
    {
        public bool enabled = true;
    }
    public class SphereCollider : Collider { }
    public class MeshCollider : Collider { public Mesh sharedMesh; }

    public class Rigidbody : Component
    {
        /// <summary>Speed below which a moving body falls asleep.</summary>
        public static float sleepSpeed = 0.1f;

        private Vector3 velocityValue;
        private bool sleeping = true;
        private bool kinematic;

        public float mass = 1;
        public float drag;
        public float angularDrag = 0.05f;
        public Vector3 angularVelocity;
        public float maxAngularVelocity = 7;

        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
        public Vector3 velocity { get => velocityValue; set { velocityValue = value; if (value != Vector3.zero) { sleeping = false; } } }
        public bool isKinematic { get => kinematic; set { kinematic = value; if (value) { sleeping = true; } } }

        public bool IsSleeping() => sleeping;
        public void Sleep() { sleeping = true; velocityValue = Vector3.zero; angularVelocity = Vector3.zero; }
        /// <summary>
        /// The body jumps to the new position at once, whereas in Unity MovePosition takes effect
        /// during the next physics step.
        /// </summary>
        public void MovePosition(Vector3 value) { position = value; }
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (kinematic) { return; }
            float dt = Time.fixedDeltaTime;
            switch (mode)
            {
                case ForceMode.Force: velocity += force / mass * dt; break;
                case ForceMode.Acceleration: velocity += force * dt; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                default: velocity += force; break;
            }
        }

        internal void Integrate(float dt)
        {
            if (kinematic || sleeping || dt <= 0) { return; }
            velocityValue *= Mathf.Clamp01(1 - drag * dt);
            angularVelocity *= Mathf.Clamp01(1 - angularDrag * dt);
            angularVelocity = Vector3.ClampMagnitude(angularVelocity, maxAngularVelocity);
            // Angular velocity is damped and clamped above but never turns the transform, unlike
            // Unity, which rotates the body by it.
            transform.position += velocityValue * dt;
            if (velocityValue.magnitude < sleepSpeed) { Sleep(); }
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public int triangleIndex;
        public Collider collider;
        public Transform transform => collider != null ? collider.transform : null;
        public Rigidbody rigidbody => collider != null ? collider.GetComponent<Rigidbody>() : null;
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = -1)
        {
            hitInfo = default;
            return false;
        }

        internal static void Simulate(float dt)
        {
            var bodies = new List<Rigidbody>();
            foreach (var go in Engine.objects.ToArray())
            {
                if (go.activeInHierarchy) { bodies.AddRange(go.GetComponents<Rigidbody>()); }
            }
            foreach (var body in bodies) { body.Integrate(dt); }
        }
    }

    public struct LayerMask
    {
        private static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null };

        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };

        /// <summary>Names beyond the built-in ones get the next free number on first use.</summary>
        public static int NameToLayer(string layerName)
        {
            int i = names.IndexOf(layerName);
            if (i >= 0) { return i; }
            if (names.Count >= 32) { return -1; }
            // A name not yet listed is added and given a number here, while Unity's NameToLayer
            // returns -1 for a layer not defined in the project.
            names.Add(layerName);
            return names.Count - 1;
        }
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (var n in layerNames) { int l = NameToLayer(n); if (l >= 0) { mask |= 1 << l; } }
            return mask;
        }
    }
}
