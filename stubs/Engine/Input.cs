// Stand-in for Unity's UnityEngine.Input, Touch, TouchPhase and KeyCode. What Input reports is set by the
// tests through UnityEngine.StandIn.InputState; by default it is idle (no touches, no keys).
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Input
    {
        /// <summary>True during the frame in which the key was pressed (InputState.PressKey).</summary>
        public static bool GetKeyDown(KeyCode key)
        {
            return InputState.IsDown(key);
        }

        public static bool GetKey(KeyCode key)
        {
            return InputState.IsDown(key);
        }

        public static int touchCount
        {
            get { return InputState.Touches.Length; }
        }

        public static Touch[] touches
        {
            get { return (Touch[])InputState.Touches.Clone(); }
        }

        public static Touch GetTouch(int index)
        {
            return InputState.Touches[index];
        }

        /// <summary>Follows the first touch, as on a device; without touches, InputState.MousePosition.</summary>
        public static Vector3 mousePosition
        {
            get { return InputState.Touches.Length > 0 ? (Vector3)InputState.Touches[0].position : InputState.MousePosition; }
        }

        public static bool multiTouchEnabled { get; set; } = true;
    }

    /// <summary>One finger on the screen; the tests build these for InputState.Touches.</summary>
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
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

    /// <summary>Key codes (Unity's values) for the keys the game reads and a few common ones.</summary>
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48,
        Alpha1 = 49,
        Alpha2 = 50,
        Alpha3 = 51,
        Alpha4 = 52,
        Alpha5 = 53,
        Alpha6 = 54,
        Alpha7 = 55,
        Alpha8 = 56,
        Alpha9 = 57,
        F1 = 282,
        F2 = 283,
        F3 = 284,
        F4 = 285,
        F5 = 286,
        F6 = 287,
        F7 = 288,
        F8 = 289,
        F9 = 290,
        F10 = 291,
        F11 = 292,
        F12 = 293,
        Mouse0 = 323,
        Mouse1 = 324
    }
}
