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
        None,
        Locked,
        Confined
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

    public static class Screen
    {
        private static int widthValue = 1920;
        private static int heightValue = 1080;

        public static int width
        {
            get { return widthValue; }
        }

        public static int height
        {
            get { return heightValue; }
        }

        public static bool fullScreen { get; set; }

        // The host sets the simulated screen size here.
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            widthValue = width;
            heightValue = height;
            fullScreen = fullscreen;
        }
    }
}
