// Stand-in for the engine's input: the host (example, tests) sets axes, buttons, keys and the mouse.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Return = 13, Space = 32,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282,
        Mouse0 = 323, Mouse1, Mouse2,
        JoystickButton4 = 334, JoystickButton5
    }

    /// <summary>
    /// Held state is what the host set; "down" is held now and not in the previous frame. Press*
    /// holds for one frame only.
    /// </summary>
    public static class Input
    {
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        private static readonly HashSet<object> held = new HashSet<object>();
        private static readonly HashSet<object> heldBefore = new HashSet<object>();
        private static readonly HashSet<object> once = new HashSet<object>();

        public static Vector3 mousePosition;
        public static Vector2 mouseScrollDelta;
        public static bool mousePresent;
        public static bool touchSupported;
        public static int touchCount;
        public static bool multiTouchEnabled;
        public static bool simulateMouseWithTouches;

        #region Host side
        public static void SetAxis(string name, float value) { axes[name] = value; }
        public static void SetKey(KeyCode key, bool down) { Set(key, down); }
        public static void SetButton(string name, bool down) { Set(name, down); }
        public static void SetMouseButton(int button, bool down) { Set(KeyCode.Mouse0 + button, down); }
        public static void PressKey(KeyCode key) { Set(key, true); once.Add(key); }
        public static void PressButton(string name) { Set(name, true); once.Add(name); }
        private static void Set(object input, bool down) { if (down) { held.Add(input); } else { held.Remove(input); } }

        internal static void EndFrame()
        {
            heldBefore.Clear();
            heldBefore.UnionWith(held);
            held.ExceptWith(once);
            once.Clear();
            mouseScrollDelta = Vector2.zero;
        }
        internal static void Reset()
        {
            axes.Clear(); held.Clear(); heldBefore.Clear(); once.Clear();
            mousePosition = Vector3.zero; mouseScrollDelta = Vector2.zero;
            mousePresent = false; touchSupported = false; touchCount = 0;
        }
        #endregion

        /// <summary>
        /// An axis never set reads 0 here, while the engine throws when the name is not a
        /// configured input axis.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0;
        public static bool GetKeyDown(KeyCode key) => Down(key);
        /// <summary>
        /// A button name never set reads false here, while the engine throws for a button missing
        /// from its input settings.
        /// </summary>
        public static bool GetButtonDown(string buttonName) => Down(buttonName);
        public static bool GetMouseButton(int button) => held.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => Down(KeyCode.Mouse0 + button);
        private static bool Down(object input) => held.Contains(input) && !heldBefore.Contains(input);
    }
}
