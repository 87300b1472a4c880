// Not a Unity API: the test-facing input controls of the engine stand-in (what UnityEngine.Input reports).
//
//   InputState.PressKey(KeyCode.F12)   the key is down (GetKeyDown true) during the next Frame() only;
//                                      pressed from an Engine.Post action, during that same frame.
//   InputState.Touches = new[] { new Touch { position = ..., phase = TouchPhase.Began } }
//                                      the touches Input reports (touchCount, touches, GetTouch) until changed;
//                                      default none. Set the phase for each frame as a finger would.
//
// Engine.Reset() puts all of it back to idle.
using System.Collections.Generic;

namespace UnityEngine.StandIn
{
    public static class InputState
    {
        private static readonly HashSet<KeyCode> Pressed = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> Down = new HashSet<KeyCode>();
        private static Touch[] _touches = new Touch[0];

        /// <summary>Presses the key for the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            Pressed.Add(key);
        }

        /// <summary>The touches Input reports until changed (null means none).</summary>
        public static Touch[] Touches
        {
            get { return _touches; }
            set { _touches = value ?? new Touch[0]; }
        }

        internal static bool IsDown(KeyCode key)
        {
            return Down.Contains(key);
        }

        internal static void BeginFrame()
        {
            Down.UnionWith(Pressed);
            Pressed.Clear();
        }

        internal static void EndFrame()
        {
            Down.Clear();
        }

        internal static void Reset()
        {
            Pressed.Clear();
            Down.Clear();
            _touches = new Touch[0];
            Input.multiTouchEnabled = true;
        }
    }
}
