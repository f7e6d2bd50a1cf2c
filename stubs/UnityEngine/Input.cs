// Stand-in for the Unity engine: Input. There is no input device here: the pointer, the touches,
// the held buttons and keys are plain values that the host (a test) sets. A press or release
// counts for the frame it is set in: the player loop clears them at the end of each frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        I = 105,
        O = 111,
        F1 = 282,
        F8 = 289
    }

    public static class Input
    {
        public static Vector3 mousePosition;
        public static Touch[] touches = new Touch[0];

        /// <summary>Mouse buttons held down (0 left, 1 right, 2 middle).</summary>
        public static readonly HashSet<int> MouseButtonsHeld = new HashSet<int>();

        /// <summary>Mouse buttons pressed this frame.</summary>
        public static readonly HashSet<int> MouseButtonsPressed = new HashSet<int>();

        /// <summary>Mouse buttons released this frame.</summary>
        public static readonly HashSet<int> MouseButtonsReleased = new HashSet<int>();

        /// <summary>Keys pressed this frame.</summary>
        public static readonly HashSet<KeyCode> KeysPressed = new HashSet<KeyCode>();

        public static bool GetMouseButton(int button)
        {
            return MouseButtonsHeld.Contains(button);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return MouseButtonsPressed.Contains(button);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return MouseButtonsReleased.Contains(button);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return KeysPressed.Contains(key);
        }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }

        /// <summary>Called by the player loop when a frame ends: presses and releases last one frame.</summary>
        internal static void EndFrame()
        {
            MouseButtonsPressed.Clear();
            MouseButtonsReleased.Clear();
            KeysPressed.Clear();
        }

        /// <summary>Called by Engine.Reset: no button held, no touch, the pointer at the origin.</summary>
        internal static void Reset()
        {
            EndFrame();
            MouseButtonsHeld.Clear();
            mousePosition = Vector3.zero;
            touches = new Touch[0];
        }
    }
}
