// Stand-in for UnityEngine.Input and Screen: the mouse position and buttons and the keys are
// what the start sets (its click, drag and key commands); a key pressed this frame reads as
// "down" for the frame, a button released as "up" for the frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Escape = 27
    }

    public static class Input
    {
        static readonly bool[] s_Button = new bool[3], s_Up = new bool[3];
        static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
        static string s_GuiClick;

        public static Vector3 mousePosition { get; private set; }
        public static int touchCount => 0;
        public static bool GetMouseButton(int button) => s_Button[button];
        public static bool GetMouseButtonUp(int button) => s_Up[button];
        public static bool GetKeyDown(KeyCode key) => s_KeysDown.Contains(key);

        // ---- set by the start ----
        public static void SetMousePosition(Vector3 position) => mousePosition = position;
        public static void PressMouse(int button) => s_Button[button] = true;
        public static void ReleaseMouse(int button) { s_Button[button] = false; s_Up[button] = true; }
        public static void PressKey(KeyCode key) => s_KeysDown.Add(key);
        /// <summary>Taps the OnGUI button with this text in the next OnGUI pass.</summary>
        public static void ClickGuiButton(string text) => s_GuiClick = text;

        internal static bool TakeGuiClick(string text)
        {
            if (s_GuiClick == null || s_GuiClick != text) return false;
            s_GuiClick = null;
            return true;
        }

        internal static void EndFrame()
        {
            for (int i = 0; i < 3; i++) s_Up[i] = false;
            s_KeysDown.Clear();
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }
}
