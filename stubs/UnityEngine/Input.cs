// Stand-in for Unity's Input, KeyCode and Screen: they hold what the host sets (mouse position,
// buttons and keys held, screen size). A button pressed or released between two frames reads as
// down or up during the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        LeftShift = 304
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }

    public static class Input
    {
        private static readonly bool[] s_Held = new bool[3];
        private static readonly int[] s_DownFrame = { -1, -1, -1 };
        private static readonly int[] s_UpFrame = { -1, -1, -1 };
        private static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; set; }

        public static bool GetMouseButtonDown(int button)
        {
            return s_DownFrame[button] == Time.frameCount;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return s_UpFrame[button] == Time.frameCount;
        }

        public static bool GetKey(KeyCode key)
        {
            return s_Keys.Contains(key);
        }

        /// <summary>Host: presses or releases a mouse button (0 left, 1 right, 2 middle).</summary>
        public static void SetMouseButton(int button, bool held)
        {
            if (s_Held[button] != held)
            {
                s_Held[button] = held;
                (held ? s_DownFrame : s_UpFrame)[button] = Time.frameCount + 1;
            }
        }

        /// <summary>Host: presses or releases a key.</summary>
        public static void SetKey(KeyCode key, bool held)
        {
            if (held)
            {
                s_Keys.Add(key);
            }
            else
            {
                s_Keys.Remove(key);
            }
        }
    }
}
