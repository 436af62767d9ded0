// Stand-in for Unity's Input, KeyCode, Cursor, Screen and Application (UnityEngine). Keys, mouse
// buttons and axes are set by the host (Host.Press/Release/SetAxis); axes must be set up in
// ProjectSettings/InputManager.json, as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Quote = 39, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        BackQuote = 96, A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_LastFrame = new HashSet<KeyCode>(), s_Down = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();

        internal static void BeginFrame()
        {
            s_Down = new HashSet<KeyCode>(s_Held.Except(s_LastFrame));
            s_Up = new HashSet<KeyCode>(s_LastFrame.Except(s_Held));
            s_LastFrame = new HashSet<KeyCode>(s_Held);
        }
        internal static void Reset() { s_Held.Clear(); s_LastFrame.Clear(); s_Down.Clear(); s_Up.Clear(); s_Axes.Clear(); }
        internal static void SetAxis(string axis, float value) { CheckAxis(axis); s_Axes[axis] = value; }
        static void CheckAxis(string axis)
        {
            if (!ProjectSettings.Axes.Contains(axis)) throw new ArgumentException("Input Axis " + axis + " is not setup.");
        }

        public static bool GetKey(KeyCode key) { return s_LastFrame.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(key); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
        // A held button of a connected pad counts, as joystick buttons do.
        public static bool anyKey { get { return s_LastFrame.Count > 0 || Enumerable.Range(0, 4).Any(i => PadHeld(XInputDotNetPure.GamePad.GetState((XInputDotNetPure.PlayerIndex)i))); } }
        static bool PadHeld(XInputDotNetPure.GamePadState p)
        {
            var b = p.Buttons;
            return p.IsConnected && new[] { b.A, b.B, b.X, b.Y, b.Back, b.Start, b.Guide, b.LeftShoulder, b.RightShoulder, b.LeftStick, b.RightStick }.Contains(XInputDotNetPure.ButtonState.Pressed);
        }
        public static float GetAxis(string axisName)
        {
            CheckAxis(axisName);
            // The host's value comes back unchanged and at once. Unity's GetAxis moves keyboard
            // and joystick axes towards their target at the axis's sensitivity and gravity.
            return s_Axes.TryGetValue(axisName, out float v) ? v : 0f;
        }
    }

    public enum CursorLockMode { None, Locked, Confined }
    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    public struct Resolution
    {
        public int width, height, refreshRate;
        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }
    public static class Screen
    {
        static Resolution s_Current;
        public static int width { get { return s_Current.width; } }
        public static int height { get { return s_Current.height; } }
        static bool s_FullScreen;
        static bool? s_PendingFullScreen;
        // As in Unity, a change applies at the end of the frame.
        public static bool fullScreen { get { return s_FullScreen; } set { s_PendingFullScreen = value; } }
        internal static void EndFrame() { if (s_PendingFullScreen.HasValue) s_FullScreen = s_PendingFullScreen.Value; s_PendingFullScreen = null; }
        /// <summary>
        /// A fixed list of three 60 Hz modes, where Unity lists the modes the display actually
        /// supports.
        /// </summary>
        public static Resolution[] resolutions { get; } =
        {
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1600, height = 900, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 },
        };
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            s_Current = new Resolution { width = width, height = height, refreshRate = 60 };
            fullScreen = fullscreen;
        }
        internal static void Reset() { SetResolution(1920, 1080, false); EndFrame(); }
    }

    public static class Application
    {
        /// <summary>
        /// Unity's Quit writes nothing to the log. This one logs a line and only raises the host's
        /// flag.
        /// </summary>
        public static void Quit() { Host.QuitRequested = true; Debug.Log("Application.Quit"); }
        public static int loadedLevel { get { return SceneManagement.SceneManager.GetActiveScene().buildIndex; } }
        public static void LoadLevel(int index) { SceneManagement.SceneManager.LoadScene(index); }
        public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
    }
}
