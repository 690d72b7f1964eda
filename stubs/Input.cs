// A plain stand-in for the Unity engine (not the engine): time, keyboard and mouse, cursor and
// screen. Input.SetKey and Input.SetMousePosition are the host's part: what the person at the
// keyboard is doing now; a key must be held across a frame to be seen.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now;

        public static float time => (float)now;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float frameTime)
        {
            unscaledDeltaTime = frameTime;
            deltaTime = frameTime * timeScale;
            now += deltaTime;
        }

        internal static void Reset()
        {
            now = 0;
            deltaTime = unscaledDeltaTime = 0f;
            timeScale = 1f;
        }
    }

    public enum KeyCode
    {
        None, Space, Return, KeypadEnter, Escape,
        LeftShift, RightShift, LeftControl, RightControl, LeftAlt, RightAlt,
        UpArrow, DownArrow, LeftArrow, RightArrow,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Mouse0, Mouse1, Mouse2
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static HashSet<KeyCode> thisFrame = new HashSet<KeyCode>(), lastFrame = new HashSet<KeyCode>();
        static Vector2 mouse, mouseLastFrame, mouseMove;

        /// <summary>The host's part: whether the person holds the key (mouse buttons are Mouse0...).</summary>
        public static void SetKey(KeyCode key, bool isHeld)
        {
            if (isHeld) held.Add(key);
            else held.Remove(key);
        }

        /// <summary>The host's part: where the person puts the mouse, in pixels from the bottom left.</summary>
        public static void SetMousePosition(Vector2 position) => mouse = position;

        public static Vector3 mousePosition => mouse;

        public static bool GetKey(KeyCode key) => thisFrame.Contains(key);
        public static bool GetKeyDown(KeyCode key) => thisFrame.Contains(key) && !lastFrame.Contains(key);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => !thisFrame.Contains(KeyCode.Mouse0 + button) && lastFrame.Contains(KeyCode.Mouse0 + button);

        /// <summary>Unsmoothed; the mouse axes are its move since the last frame in pixels x 0.1.</summary>
        public static float GetAxis(string axisName)
        {
            switch (axisName)
            {
                case "Horizontal": return Pair(KeyCode.D, KeyCode.RightArrow) - Pair(KeyCode.A, KeyCode.LeftArrow);
                case "Vertical": return Pair(KeyCode.W, KeyCode.UpArrow) - Pair(KeyCode.S, KeyCode.DownArrow);
                case "Mouse X": return mouseMove.x * 0.1f;
                case "Mouse Y": return mouseMove.y * 0.1f;
                default: throw new ArgumentException("Input Axis " + axisName + " is not setup.");
            }
        }

        static float Pair(KeyCode key, KeyCode other) => GetKey(key) || GetKey(other) ? 1f : 0f;

        internal static void NextFrame()
        {
            lastFrame = thisFrame;
            thisFrame = new HashSet<KeyCode>(held);
            mouseMove = mouse - mouseLastFrame;
            mouseLastFrame = mouse;
        }

        internal static void Reset()
        {
            held.Clear();
            thisFrame.Clear();
            lastFrame.Clear();
            mouse = mouseLastFrame = mouseMove = new Vector2(0f, 0f);
        }
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }
}
