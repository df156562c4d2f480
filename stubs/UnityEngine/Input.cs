// Stand-in for UnityEngine.Input, KeyCode and Touch (Unity engine). Nothing is read from a device: the
// player or a test feeds keys, mouse, axes and touches through EngineLoop; a pressed key is down for one frame.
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
        internal static readonly HashSet<KeyCode> Held = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> Down = new HashSet<KeyCode>();
        internal static readonly HashSet<int> MouseHeld = new HashSet<int>();
        internal static readonly HashSet<int> MouseDown = new HashSet<int>();
        internal static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
        internal static Touch[] Touches = new Touch[0];

        public static Vector3 mousePosition { get; internal set; }

        public static int touchCount => Touches.Length;

        public static bool GetKey(KeyCode key) => Held.Contains(key);

        public static bool GetKeyDown(KeyCode key) => Down.Contains(key);

        public static bool GetMouseButton(int button) => MouseHeld.Contains(button);

        public static bool GetMouseButtonDown(int button) => MouseDown.Contains(button);

        public static float GetAxis(string axisName)
        {
            return Axes.TryGetValue(axisName, out var value) ? value : 0f;
        }

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= Touches.Length)
            {
                throw new ArgumentException("Index out of bounds.");
            }
            return Touches[index];
        }
    }

    public static partial class EngineLoop
    {
        private static readonly List<KeyCode> _pressedKeys = new List<KeyCode>();
        private static readonly List<int> _pressedButtons = new List<int>();
        private static readonly List<KeyCode> _releaseAfterFrame = new List<KeyCode>();
        private static readonly List<int> _releaseButtonsAfterFrame = new List<int>();
        private static readonly HashSet<KeyCode> _holding = new HashSet<KeyCode>();

        /// <summary>The key goes down on the next frame (GetKeyDown and GetKey true) and up after it.</summary>
        public static void PressKey(KeyCode key)
        {
            lock (_pressedKeys)
            {
                _pressedKeys.Add(key);
            }
        }

        /// <summary>Holds a key down (GetKeyDown on the first frame) until released.</summary>
        public static void SetKeyHeld(KeyCode key, bool held)
        {
            lock (_pressedKeys)
            {
                if (held && _holding.Add(key))
                {
                    _pressedKeys.Add(key);
                }
                else if (!held && _holding.Remove(key))
                {
                    Input.Held.Remove(key);
                }
            }
        }

        /// <summary>A click of the mouse button on the next frame, at the current mouse position.</summary>
        public static void PressMouseButton(int button)
        {
            lock (_pressedKeys)
            {
                _pressedButtons.Add(button);
            }
        }

        public static void SetMousePosition(Vector3 position)
        {
            Input.mousePosition = position;
        }

        public static void SetAxis(string axisName, float value)
        {
            Input.Axes[axisName] = value;
        }

        public static void SetTouches(params Touch[] touches)
        {
            Input.Touches = touches ?? new Touch[0];
        }

        private static void BeginInputFrame()
        {
            lock (_pressedKeys)
            {
                foreach (var key in _pressedKeys)
                {
                    Input.Down.Add(key);
                    Input.Held.Add(key);
                    if (!_holding.Contains(key))
                    {
                        _releaseAfterFrame.Add(key);
                    }
                }
                foreach (var button in _pressedButtons)
                {
                    Input.MouseDown.Add(button);
                    Input.MouseHeld.Add(button);
                    _releaseButtonsAfterFrame.Add(button);
                }
                _pressedKeys.Clear();
                _pressedButtons.Clear();
            }
        }

        private static void EndInputFrame()
        {
            lock (_pressedKeys)
            {
                Input.Down.Clear();
                Input.MouseDown.Clear();
                foreach (var key in _releaseAfterFrame)
                {
                    Input.Held.Remove(key);
                }
                foreach (var button in _releaseButtonsAfterFrame)
                {
                    Input.MouseHeld.Remove(button);
                }
                _releaseAfterFrame.Clear();
                _releaseButtonsAfterFrame.Clear();
            }
        }

        private static void ResetInput()
        {
            lock (_pressedKeys)
            {
                _pressedKeys.Clear();
                _pressedButtons.Clear();
                _releaseAfterFrame.Clear();
                _releaseButtonsAfterFrame.Clear();
                _holding.Clear();
                Input.Held.Clear();
                Input.Down.Clear();
                Input.MouseHeld.Clear();
                Input.MouseDown.Clear();
                Input.Axes.Clear();
                Input.Touches = new Touch[0];
                Input.mousePosition = Vector3.zero;
            }
        }
    }
}
