// Stand-in for UnityEngine.Input, Cursor and Screen (engine not available here); game input itself goes through Rewired.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        // Filled by the Rewired stand-in when the host attaches pads.
        internal static List<string> joystickNames = new List<string>();

        public static string[] GetJoystickNames()
        {
            return joystickNames.ToArray();
        }
    }

    public enum CursorLockMode
    {
        None
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; } = CursorLockMode.None;

        internal static void ResetState()
        {
            visible = true;
            lockState = CursorLockMode.None;
        }
    }

    // A fixed simulated 1920x1080 screen.
    public static class Screen
    {
        public static int width
        {
            get { return 1920; }
        }

        public static int height
        {
            get { return 1080; }
        }
    }
}
