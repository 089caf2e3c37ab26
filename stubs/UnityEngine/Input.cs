// Stand-in for Unity's Input and KeyCode (UnityEngine): keys, axes, virtual buttons and the mouse,
// fed by the host (Press/Hold/Release/SetMousePosition/SetMouseButton) instead of a device.
// A frame sees what the host set before it; Input.EndFrame() (called at the end of each frame)
// ends the one-frame "went down/up" states and lets pressed keys go up.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // Unity's key codes (values as Unity documents them), only the keys a host may press.
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Delete = 127,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        KeypadEnter = 271, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
        RightAlt = 307, LeftAlt = 308
    }

    public static class Input
    {
        // Keys down now, keys that went down since the last frame ended (what this frame sees as
        // GetKeyDown), and keys pressed once (they go up when this frame ends).
        private static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _wentDown = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _once = new HashSet<KeyCode>();
        private static readonly bool[] _mouse = new bool[3], _mouseWentDown = new bool[3];
        private static Vector3 _mousePosition, _lastMousePosition;

        // Named virtual buttons ("UseItem1" -> keys), filled by the host as Unity's input manager
        // would be. Fire1 and Fire2 are the mouse buttons 0 and 1.
        public static Dictionary<string, KeyCode[]> VirtualButtons = new Dictionary<string, KeyCode[]>();

        // Host hooks, called between frames; the next frame sees their effect.
        public static void Press(KeyCode key) { Hold(key); _once.Add(key); }
        public static void Hold(KeyCode key) { if (_down.Add(key)) _wentDown.Add(key); _once.Remove(key); }
        public static void Release(KeyCode key) { _down.Remove(key); _once.Remove(key); }
        public static void SetMousePosition(Vector3 screenPoint) { _mousePosition = screenPoint; }

        public static void SetMouseButton(int button, bool down)
        {
            if (_mouse[button] == down) return;
            _mouse[button] = down;
            if (down) _mouseWentDown[button] = true;
        }

        internal static void EndFrame()
        {
            _wentDown.Clear();
            foreach (KeyCode k in _once) _down.Remove(k);
            _once.Clear();
            Array.Clear(_mouseWentDown, 0, 3);
            _lastMousePosition = _mousePosition;
        }

        internal static void Reset()
        {
            _down.Clear(); _wentDown.Clear(); _once.Clear();
            Array.Clear(_mouse, 0, 3); Array.Clear(_mouseWentDown, 0, 3);
            _mousePosition = _lastMousePosition = Vector3.zero;
        }

        // Bottom-left origin, in pixels.
        public static Vector3 mousePosition { get { return _mousePosition; } }

        public static bool GetKey(KeyCode key) { return _down.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return _wentDown.Contains(key); }
        public static bool GetKeyDown(string name) { return GetKeyDown(ParseKey(name)); }

        public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }

        public static float GetAxisRaw(string axisName)
        {
            switch (axisName)
            {
                case "Horizontal": return KeyAxis(KeyCode.RightArrow, KeyCode.D, KeyCode.LeftArrow, KeyCode.A);
                case "Vertical": return KeyAxis(KeyCode.UpArrow, KeyCode.W, KeyCode.DownArrow, KeyCode.S);
                case "Mouse X": return (_mousePosition.x - _lastMousePosition.x) / 10f;
                case "Mouse Y": return (_mousePosition.y - _lastMousePosition.y) / 10f;
            }
            throw new ArgumentException("Input Axis " + axisName + " is not setup.");
        }

        private static float KeyAxis(KeyCode pos, KeyCode pos2, KeyCode neg, KeyCode neg2)
        {
            float v = 0f;
            if (GetKey(pos) || GetKey(pos2)) v += 1f;
            if (GetKey(neg) || GetKey(neg2)) v -= 1f;
            return v;
        }

        public static bool GetButtonDown(string buttonName) { return Button(buttonName, _mouseWentDown, _wentDown); }

        private static bool Button(string buttonName, bool[] mouse, HashSet<KeyCode> keys)
        {
            if (buttonName == "Fire1") return mouse[0];
            if (buttonName == "Fire2") return mouse[1];
            KeyCode[] bound;
            if (!VirtualButtons.TryGetValue(buttonName, out bound))
                throw new ArgumentException("Input Button " + buttonName + " is not setup.");
            foreach (KeyCode k in bound) if (keys.Contains(k)) return true;
            return false;
        }

        // Unity's key names ("a", "1", "f9", "left", "space", "return", "enter", "left shift", ...)
        // or the enum names ("LeftArrow", "Alpha1"), case-insensitive.
        public static KeyCode ParseKey(string name)
        {
            string n = (name ?? "").Trim().ToLowerInvariant();
            if (n.Length == 1 && n[0] >= 'a' && n[0] <= 'z') return KeyCode.A + (n[0] - 'a');
            if (n.Length == 1 && n[0] >= '0' && n[0] <= '9') return KeyCode.Alpha0 + (n[0] - '0');
            switch (n)
            {
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
                case "space": return KeyCode.Space;
                case "return": return KeyCode.Return;
                case "enter": return KeyCode.KeypadEnter;
                case "escape": return KeyCode.Escape;
                case "backspace": return KeyCode.Backspace;
                case "tab": return KeyCode.Tab;
                case "delete": return KeyCode.Delete;
                case "left shift": return KeyCode.LeftShift;
                case "right shift": return KeyCode.RightShift;
                case "left ctrl": return KeyCode.LeftControl;
                case "right ctrl": return KeyCode.RightControl;
                case "left alt": return KeyCode.LeftAlt;
                case "right alt": return KeyCode.RightAlt;
            }
            KeyCode key;
            if (n.Length > 0 && char.IsLetter(n[0]) && Enum.TryParse(n, true, out key) && key != KeyCode.None)
                return key;
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }
    }
}
