// Stand-in for the Lean touch-input library: the finger events exist, but no device raises them.
using System;
using UnityEngine;

namespace Lean
{
    public static class LeanTouch
    {
        public static event Action<LeanFinger> OnFingerDrag;
        public static event Action<LeanFinger> OnFingerUp;

        static LeanTouch()
        {
            Engine.reset += () =>
            {
                OnFingerDrag = null;
                OnFingerUp = null;
            };
        }

        /// <summary>Pinch zoom factor of this frame; 1 means no pinch.</summary>
        public static float PinchScale => 1f;

        /// <summary>Whether a finger is over the UI; never, as there are no fingers.</summary>
        public static bool GuiInUse => false;
    }

    /// <summary>One finger on the screen.</summary>
    public class LeanFinger
    {
        public bool StartedOverGui;
        public Vector2 ScaledDeltaScreenPosition;
    }
}
