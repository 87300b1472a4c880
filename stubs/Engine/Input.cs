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

        /// <summary>Follows the first touch, as on a device; (0, 0, 0) without touches.</summary>
        public static Vector3 mousePosition
        {
            get { return InputState.Touches.Length > 0 ? (Vector3)InputState.Touches[0].position : Vector3.zero; }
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
        Ended
    }

    /// <summary>Key codes (Unity's values) for the keys the game reads.</summary>
    public enum KeyCode
    {
        F12 = 293
    }
}
