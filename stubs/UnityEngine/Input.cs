// Stand-in for UnityEngine.Input, KeyCode and Touch (Unity engine). Nothing is read from a device: the
// player or a test presses keys through EngineLoop, and a pressed key is down for one frame; no mouse
// button, axis or touch is ever given.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48,
        Alpha1 = 49,
        Alpha2 = 50,
        Alpha3 = 51,
        Alpha4 = 52,
        Alpha5 = 53,
        Alpha6 = 54,
        Alpha7 = 55,
        Alpha8 = 56,
        Alpha9 = 57,
        A = 97,
        B = 98,
        C = 99,
        D = 100,
        E = 101,
        F = 102,
        G = 103,
        H = 104,
        I = 105,
        J = 106,
        K = 107,
        L = 108,
        M = 109,
        N = 110,
        O = 111,
        P = 112,
        Q = 113,
        R = 114,
        S = 115,
        T = 116,
        U = 117,
        V = 118,
        W = 119,
        X = 120,
        Y = 121,
        Z = 122,
        Delete = 127,
        Keypad0 = 256,
        Keypad1 = 257,
        Keypad2 = 258,
        Keypad3 = 259,
        Keypad4 = 260,
        Keypad5 = 261,
        Keypad6 = 262,
        Keypad7 = 263,
        Keypad8 = 264,
        Keypad9 = 265,
        KeypadEnter = 271,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        F12 = 293
    }

    public struct Touch
    {
        public Vector2 position { get; set; }

        public Vector2 deltaPosition { get; set; }
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> Down = new HashSet<KeyCode>();

        public static Vector3 mousePosition => Vector3.zero;

        public static int touchCount => 0;

        public static bool GetKey(KeyCode key) => Down.Contains(key);

        public static bool GetKeyDown(KeyCode key) => Down.Contains(key);

        public static bool GetMouseButton(int button) => false;

        public static bool GetMouseButtonDown(int button) => false;

        public static float GetAxis(string axisName) => 0f;

        public static Touch GetTouch(int index)
        {
            throw new ArgumentException("Index out of bounds.");
        }
    }

    public static partial class EngineLoop
    {
        private static readonly List<KeyCode> _pressedKeys = new List<KeyCode>();

        /// <summary>The key goes down on the next frame (GetKeyDown and GetKey true) and up after it.</summary>
        public static void PressKey(KeyCode key)
        {
            lock (_pressedKeys)
            {
                _pressedKeys.Add(key);
            }
        }

        private static void BeginInputFrame()
        {
            lock (_pressedKeys)
            {
                Input.Down.UnionWith(_pressedKeys);
                _pressedKeys.Clear();
            }
        }

        private static void EndInputFrame()
        {
            Input.Down.Clear();
        }

        private static void ResetInput()
        {
            lock (_pressedKeys)
            {
                _pressedKeys.Clear();
                Input.Down.Clear();
            }
        }
    }
}
