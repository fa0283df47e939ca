// Stand-in for the EZCameraShake library: a short decaying shake of the transform's local position.
using System.Collections.Generic;
using UnityEngine;

namespace EZCameraShake
{
    /// <summary>
    /// Shakes its own transform. While shakes run, Update offsets localPosition from the rest
    /// position it had when the first of them started; when all are over it goes back to rest.
    /// </summary>
    public class CameraShaker : MonoBehaviour
    {
        /// <summary>The shaker that woke up last.</summary>
        public static CameraShaker Instance;

        private readonly List<CameraShakeInstance> shakes = new List<CameraShakeInstance>();
        private Vector3 restPosition;

        static CameraShaker()
        {
            Engine.reset += () => Instance = null;
        }

        private void Awake()
        {
            Instance = this;
        }

        private void OnDestroy()
        {
            if (ReferenceEquals(Instance, this))
            {
                Instance = null;
            }
        }

        public CameraShakeInstance Shake(CameraShakeInstance shake)
        {
            if (shakes.Count == 0)
            {
                restPosition = transform.localPosition;
            }
            shakes.Add(shake);
            return shake;
        }

        private void Update()
        {
            if (shakes.Count == 0)
            {
                return;
            }

            Vector3 offset = Vector3.zero;
            foreach (var shake in shakes)
            {
                offset += shake.Advance(Time.deltaTime);
            }
            shakes.RemoveAll(shake => shake.IsFinished);

            transform.localPosition = shakes.Count == 0 ? restPosition : restPosition + offset;
        }
    }

    /// <summary>One shake: it fades in to full strength, then fades out to nothing.</summary>
    public class CameraShakeInstance
    {
        /// <summary>Strength of the shake.</summary>
        public float Magnitude;
        /// <summary>How fast the shake wobbles.</summary>
        public float Roughness;
        /// <summary>How far the full-strength shake moves the position on each axis.</summary>
        public Vector3 PositionInfluence = new Vector3(0.15f, 0.15f, 0.15f);

        private readonly float fadeInDuration;
        private readonly float fadeOutDuration;
        private float elapsed;
        private float tick;

        public CameraShakeInstance(float magnitude, float roughness, float fadeInDuration, float fadeOutDuration)
        {
            Magnitude = magnitude;
            Roughness = roughness;
            this.fadeInDuration = fadeInDuration;
            this.fadeOutDuration = fadeOutDuration;
        }

        public bool IsFinished => elapsed >= fadeInDuration + fadeOutDuration;

        /// <summary>Moves the shake on by the given seconds and returns its position offset.</summary>
        internal Vector3 Advance(float deltaTime)
        {
            elapsed += deltaTime;
            tick += deltaTime * Roughness;

            float strength;
            if (elapsed < fadeInDuration)
            {
                strength = elapsed / fadeInDuration;
            }
            else if (fadeOutDuration > 0f)
            {
                strength = Mathf.Clamp01(1f - (elapsed - fadeInDuration) / fadeOutDuration);
            }
            else
            {
                strength = 0f;
            }

            // Three out-of-step waves stand in for noise.
            var wobble = new Vector3(Mathf.Sin(tick * 7.1f), Mathf.Sin(tick * 5.3f + 1.7f), Mathf.Sin(tick * 6.2f + 3.1f));
            float amount = Magnitude * strength;
            return new Vector3(wobble.x * PositionInfluence.x, wobble.y * PositionInfluence.y, wobble.z * PositionInfluence.z) * amount;
        }
    }

    /// <summary>Ready-made shakes.</summary>
    public static class CameraShakePresets
    {
        /// <summary>A short, sharp knock.</summary>
        public static CameraShakeInstance Bump => new CameraShakeInstance(2.5f, 4f, 0.1f, 0.75f);
    }
}
