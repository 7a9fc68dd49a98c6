// Stand-in for UnityEngine.Input and Screen: the mouse position and buttons and the keys are
// what the start sets (its click, drag and key commands); a button or key pressed this frame
// reads as "down" for the frame, released as "up" for the frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        Menu = 319, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

    public static class Input
    {
        static readonly bool[] s_Button = new bool[3], s_Down = new bool[3], s_Up = new bool[3];
        static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>(), s_Keys = new HashSet<KeyCode>(), s_KeysUp = new HashSet<KeyCode>();
        static string s_GuiClick;

        public static Vector3 mousePosition { get; private set; }
        public static int touchCount => 0;
        public static bool anyKey => s_Keys.Count > 0 || s_Button[0];
        public static bool anyKeyDown => s_KeysDown.Count > 0 || s_Down[0];
        public static bool multiTouchEnabled { get; set; }
        public static bool GetMouseButton(int button) => s_Button[button];
        public static bool GetMouseButtonDown(int button) => s_Down[button];
        public static bool GetMouseButtonUp(int button) => s_Up[button];
        public static bool GetKeyDown(KeyCode key) => s_KeysDown.Contains(key);
        public static bool GetKey(KeyCode key) => s_Keys.Contains(key);
        public static bool GetKeyUp(KeyCode key) => s_KeysUp.Contains(key);
        public static float GetAxis(string axisName) => 0f;

        // ---- set by the start ----
        public static void SetMousePosition(Vector3 position) => mousePosition = position;
        public static void PressMouse(int button) { s_Button[button] = true; s_Down[button] = true; }
        public static void ReleaseMouse(int button) { s_Button[button] = false; s_Up[button] = true; }
        public static void PressKey(KeyCode key) { s_Keys.Add(key); s_KeysDown.Add(key); }
        public static void ReleaseKey(KeyCode key) { s_Keys.Remove(key); s_KeysUp.Add(key); }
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
            for (int i = 0; i < 3; i++) { s_Down[i] = false; s_Up[i] = false; }
            s_KeysDown.Clear();
            s_KeysUp.Clear();
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static float dpi => 96f;
        public static int sleepTimeout { get; set; }
        public static bool fullScreen { get; set; }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
    }

    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }
}
