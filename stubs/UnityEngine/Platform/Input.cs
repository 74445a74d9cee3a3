// Stand-in for Unity's UnityEngine.Input: keys pressed by the host (Input.PressKey); no mouse or touch.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        I = 105,
        O = 111,
        P = 112,
        T = 116,
        U = 117
    }

    public static class Input
    {
        static HashSet<KeyCode> _pressed = new HashSet<KeyCode>();
        static HashSet<KeyCode> _down = new HashSet<KeyCode>();
        static HashSet<KeyCode> _up = new HashSet<KeyCode>();

        public static Vector3 mousePosition => Vector3.zero;

        public static bool GetKeyDown(KeyCode key) => _down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => _up.Contains(key);

        // Stand-in extra: the key goes down during the next frame and up during the frame after.
        public static void PressKey(KeyCode key) => _pressed.Add(key);

        // Called by EngineLoop at the start of each frame.
        internal static void NextFrame()
        {
            (_up, _down, _pressed) = (_down, _pressed, _up);
            _pressed.Clear();
        }

        internal static void ResetStandIn()
        {
            _pressed.Clear();
            _down.Clear();
            _up.Clear();
        }
    }
}
