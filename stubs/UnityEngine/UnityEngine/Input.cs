// Stand-in for UnityEngine.Input, KeyCode, Touch and TouchPhase (Unity engine), for running the
// game without Unity. The example sets the state; GetKeyDown/Up and GetMouseButtonDown/Up are true
// only in the frame the state changed.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static Vector3 mouse;
        private static Vector2 scroll;
        private static Touch[] currentTouches = new Touch[0];
        private static string[] joystickNames = new string[0];
        private static readonly bool[] buttonsSet = new bool[3], buttonsNow = new bool[3], buttonsBefore = new bool[3];
        private static readonly HashSet<KeyCode> keysSet = new HashSet<KeyCode>(), keysNow = new HashSet<KeyCode>(), keysBefore = new HashSet<KeyCode>();

        /// <summary>
        /// Always true here, whereas Unity reports whether a mouse device is attached.
        /// </summary>
        public static bool mousePresent { get { return true; } }
        public static Vector3 mousePosition { get { return mouse; } }
        public static Vector2 mouseScrollDelta { get { return scroll; } }
        public static Touch[] touches { get { return (Touch[])currentTouches.Clone(); } }
        public static int touchCount { get { return currentTouches.Length; } }

        public static Touch GetTouch(int index) { return currentTouches[index]; }
        public static bool GetMouseButton(int button) { return buttonsNow[button]; }
        public static bool GetMouseButtonDown(int button) { return buttonsNow[button] && !buttonsBefore[button]; }
        public static bool GetMouseButtonUp(int button) { return !buttonsNow[button] && buttonsBefore[button]; }
        public static bool GetKey(KeyCode key) { return keysNow.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return keysNow.Contains(key) && !keysBefore.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !keysNow.Contains(key) && keysBefore.Contains(key); }
        public static string[] GetJoystickNames() { return (string[])joystickNames.Clone(); }

        // No input axes are set up here.
        public static float GetAxis(string axisName) { return 0f; }

        public static void SetMousePosition(Vector3 position) { mouse = position; }
        public static void SetMouseButton(int button, bool down) { buttonsSet[button] = down; }
        public static void SetMouseScrollDelta(Vector2 delta) { scroll = delta; }

        public static void SetKey(KeyCode key, bool down)
        {
            if (down)
                keysSet.Add(key);
            else
                keysSet.Remove(key);
        }

        public static void SetTouches(Touch[] touches) { currentTouches = (Touch[])touches.Clone(); }
        public static void SetJoystickNames(string[] names) { joystickNames = (string[])names.Clone(); }

        internal static void BeginFrame()
        {
            for (int i = 0; i < buttonsSet.Length; i++)
            {
                buttonsBefore[i] = buttonsNow[i];
                buttonsNow[i] = buttonsSet[i];
            }
            keysBefore.Clear();
            keysBefore.UnionWith(keysNow);
            keysNow.Clear();
            keysNow.UnionWith(keysSet);
        }

        internal static void EndFrame() { scroll = Vector2.zero; }

        internal static void Reset()
        {
            mouse = Vector3.zero;
            scroll = Vector2.zero;
            currentTouches = new Touch[0];
            joystickNames = new string[0];
            for (int i = 0; i < buttonsSet.Length; i++)
                buttonsSet[i] = buttonsNow[i] = buttonsBefore[i] = false;
            keysSet.Clear();
            keysNow.Clear();
            keysBefore.Clear();
        }
    }

    // Unity's numbering.
    public enum KeyCode
    {
        /// <summary>
        /// Only a handful of Unity's key codes are present in this stub.
        /// </summary>
        Escape = 27,
        A = 97, D = 100, S = 115, W = 119,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F3 = 284,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4,
        JoystickButton5, JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9,
        JoystickButton10, JoystickButton11, JoystickButton12, JoystickButton13, JoystickButton14,
        JoystickButton15, JoystickButton16, JoystickButton17, JoystickButton18, JoystickButton19
    }

    /// <summary>
    /// Carries only fingerId, position and phase; Unity's Touch has more, such as deltaPosition and
    /// tapCount.
    /// </summary>
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }
}
