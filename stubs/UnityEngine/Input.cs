// Stand-in for the game engine's input (Input, Touch, KeyCode, Event) (UnityEngine), written for this project's scripts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }

        public Touch(int fingerId, Vector2 position, TouchPhase phase) : this()
        {
            this.fingerId = fingerId; this.position = position; rawPosition = position; this.phase = phase; tapCount = 1;
        }
    }

    /// <summary>
    /// Members take consecutive values from zero here. Unity's KeyCode values follow character
    /// codes (Backspace is 8 and A is 97), so casting a key to or from int gives different numbers
    /// than in Unity.
    /// </summary>
    public enum KeyCode
    {
        None, Backspace, Delete, Tab, Clear, Return, Pause, Escape, Space,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Keypad0, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
        UpArrow, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt, Menu,
        Mouse0, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
    }

    // The host or a test feeds it through the setters below; Engine calls NextFrame() at the end of each frame,
    // so the Began/Down/Up states last for one frame.
    public static class Input
    {
        static readonly List<Touch> s_touches = new List<Touch>();
        static readonly HashSet<KeyCode> s_keysHeld = new HashSet<KeyCode>(), s_keysDown = new HashSet<KeyCode>(), s_keysUp = new HashSet<KeyCode>();
        static readonly bool[] s_buttonHeld = new bool[3], s_buttonDown = new bool[3], s_buttonUp = new bool[3];
        static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();
        static LocationService s_location;

        public static Vector3 mousePosition { get; set; }
        public static Vector3 acceleration { get; set; } = new Vector3(0f, 0f, -1f);
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool simulateMouseWithTouches { get; set; } = true;
        public static LocationService location { get { return s_location ?? (s_location = new LocationService()); } set { s_location = value; } }

        public static Touch[] touches { get { return s_touches.ToArray(); } }
        public static int touchCount { get { return s_touches.Count; } }
        public static Touch GetTouch(int index) { return s_touches[index]; }

        public static bool GetMouseButton(int button) { return button >= 0 && button < 3 && s_buttonHeld[button]; }
        public static bool GetMouseButtonDown(int button) { return button >= 0 && button < 3 && s_buttonDown[button]; }
        public static bool GetMouseButtonUp(int button) { return button >= 0 && button < 3 && s_buttonUp[button]; }

        public static bool GetKey(KeyCode key) { return s_keysHeld.Contains(key) || MouseKey(key, s_buttonHeld); }
        public static bool GetKeyDown(KeyCode key) { return s_keysDown.Contains(key) || MouseKey(key, s_buttonDown); }
        public static bool GetKeyUp(KeyCode key) { return s_keysUp.Contains(key) || MouseKey(key, s_buttonUp); }

        /// <summary>
        /// A name that matches no key gives false in this stub, while Unity throws an
        /// ArgumentException for an unknown key name; the same holds for GetKeyDown and GetKeyUp by
        /// name.
        /// </summary>
        public static bool GetKey(string name) { return TryKey(name, out var k) && GetKey(k); }
        public static bool GetKeyDown(string name) { return TryKey(name, out var k) && GetKeyDown(k); }
        public static bool GetKeyUp(string name) { return TryKey(name, out var k) && GetKeyUp(k); }

        /// <summary>
        /// An axis never fed through SetAxis reads 0 here, whereas Unity throws an
        /// ArgumentException for an axis name that is not set up in its input settings.
        /// </summary>
        public static float GetAxis(string axisName) { return s_axes.TryGetValue(axisName, out var v) ? v : 0f; }

        static bool MouseKey(KeyCode key, bool[] flags)
        {
            int b = key - KeyCode.Mouse0;
            return b >= 0 && b < 3 && flags[b];
        }

        // Key names as the engine spells them: "left", "right", "up", "down", "space", "escape", "return", "a", "1", "[1]" ...
        static bool TryKey(string name, out KeyCode key)
        {
            key = KeyCode.None;
            if (string.IsNullOrEmpty(name)) return false;
            string n = name.Trim().ToLowerInvariant();
            switch (n)
            {
                case "left": key = KeyCode.LeftArrow; return true;
                case "right": key = KeyCode.RightArrow; return true;
                case "up": key = KeyCode.UpArrow; return true;
                case "down": key = KeyCode.DownArrow; return true;
                case "enter": key = KeyCode.Return; return true;
            }
            if (n.Length == 1 && char.IsDigit(n[0])) { key = KeyCode.Alpha0 + (n[0] - '0'); return true; }
            if (n.Length == 3 && n[0] == '[' && n[2] == ']' && char.IsDigit(n[1])) { key = KeyCode.Keypad0 + (n[1] - '0'); return true; }
            return Enum.TryParse(n.Replace(" ", ""), true, out key);
        }

        // ---- Feeding (host and tests) ----

        // Replaces the current touches. With simulateMouseWithTouches, the first touch also drives mouse button 0.
        public static void SetTouches(params Touch[] newTouches)
        {
            s_touches.Clear();
            if (newTouches != null) s_touches.AddRange(newTouches);
            if (!simulateMouseWithTouches) return;
            if (s_touches.Count > 0) MouseFromTouch(s_touches[0]); else SetMouseButton(0, false);
        }

        public static void BeginTouch(int fingerId, Vector2 position)
        {
            int i = IndexOfFinger(fingerId);
            var t = new Touch(fingerId, position, TouchPhase.Began) { deltaTime = Time.deltaTime };
            if (i >= 0) s_touches[i] = t; else s_touches.Add(t);
            AfterTouchChange(t);
        }

        public static void MoveTouch(int fingerId, Vector2 position)
        {
            int i = IndexOfFinger(fingerId);
            if (i < 0) { BeginTouch(fingerId, position); return; }
            var t = s_touches[i];
            t.deltaPosition = position - t.position;
            t.position = position;
            t.rawPosition = position;
            t.deltaTime = Time.deltaTime;
            if (t.phase != TouchPhase.Began) t.phase = TouchPhase.Moved;
            s_touches[i] = t;
            AfterTouchChange(t);
        }

        public static void EndTouch(int fingerId) { FinishTouch(fingerId, TouchPhase.Ended); }
        public static void CancelTouch(int fingerId) { FinishTouch(fingerId, TouchPhase.Canceled); }

        static void FinishTouch(int fingerId, TouchPhase phase)
        {
            int i = IndexOfFinger(fingerId);
            if (i < 0) return;
            var t = s_touches[i];
            t.phase = phase;
            t.deltaPosition = Vector2.zero;
            s_touches[i] = t;
            AfterTouchChange(t);
        }

        static int IndexOfFinger(int fingerId)
        {
            for (int i = 0; i < s_touches.Count; i++) if (s_touches[i].fingerId == fingerId) return i;
            return -1;
        }

        static void AfterTouchChange(Touch t)
        {
            if (simulateMouseWithTouches && s_touches.Count > 0 && s_touches[0].fingerId == t.fingerId) MouseFromTouch(t);
        }

        static void MouseFromTouch(Touch t)
        {
            mousePosition = new Vector3(t.position.x, t.position.y, 0f);
            SetMouseButton(0, t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled);
        }

        public static void SetMouse(Vector3 position, bool button0)
        {
            mousePosition = position;
            SetMouseButton(0, button0);
        }

        public static void SetMouseButton(int button, bool pressed)
        {
            if (button < 0 || button > 2 || s_buttonHeld[button] == pressed) return;
            s_buttonHeld[button] = pressed;
            if (pressed) s_buttonDown[button] = true; else s_buttonUp[button] = true;
            if (button == 0)
                Event.current = new Event { type = pressed ? EventType.MouseDown : EventType.MouseUp, button = button, mousePosition = new Vector2(mousePosition.x, Screen.height - mousePosition.y) };
        }

        public static void PressKey(KeyCode key)
        {
            if (s_keysHeld.Add(key)) s_keysDown.Add(key);
            Event.current = new Event { type = EventType.KeyDown, keyCode = key };
        }

        public static void ReleaseKey(KeyCode key)
        {
            if (s_keysHeld.Remove(key)) s_keysUp.Add(key);
            Event.current = new Event { type = EventType.KeyUp, keyCode = key };
        }

        public static void SetAxis(string axisName, float value) { s_axes[axisName] = value; }

        // End of frame: Began/Moved touches become Stationary, Ended/Canceled ones go, one-frame flags clear.
        public static void NextFrame()
        {
            for (int i = s_touches.Count - 1; i >= 0; i--)
            {
                var t = s_touches[i];
                if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) { s_touches.RemoveAt(i); continue; }
                t.phase = TouchPhase.Stationary;
                t.deltaPosition = Vector2.zero;
                s_touches[i] = t;
            }
            s_keysDown.Clear();
            s_keysUp.Clear();
            for (int b = 0; b < 3; b++) { s_buttonDown[b] = false; s_buttonUp[b] = false; }
            Event.current = new Event { type = EventType.Layout };
        }

        // Forgets every touch, key, button and axis.
        public static void Reset()
        {
            s_touches.Clear();
            s_keysHeld.Clear(); s_keysDown.Clear(); s_keysUp.Clear();
            for (int b = 0; b < 3; b++) { s_buttonHeld[b] = false; s_buttonDown[b] = false; s_buttonUp[b] = false; }
            s_axes.Clear();
            mousePosition = Vector3.zero;
            acceleration = new Vector3(0f, 0f, -1f);
            Event.current = new Event { type = EventType.Layout };
        }
    }

    public enum EventType
    {
        MouseDown, MouseUp, MouseMove, MouseDrag, KeyDown, KeyUp, ScrollWheel, Repaint, Layout,
        DragUpdated, DragPerform, DragExited, Ignore, Used, ValidateCommand, ExecuteCommand, ContextClick
    }

    // Event.current follows the mouse button and keys fed to Input (MouseDown/MouseUp/KeyDown/KeyUp for the frame,
    // then Layout); a host may also set it directly.
    public class Event
    {
        static Event s_current = new Event { type = EventType.Layout };

        /// <summary>
        /// Never null in this stub, because assigning null stores a fresh Layout event, while
        /// Unity's Event.current is null outside GUI event handling.
        /// </summary>
        public static Event current { get { return s_current; } set { s_current = value ?? new Event { type = EventType.Layout }; } }

        public EventType type { get; set; }
        public KeyCode keyCode { get; set; }
        public Vector2 mousePosition { get; set; }
        public int button { get; set; }
        public bool isMouse { get { return type == EventType.MouseDown || type == EventType.MouseUp || type == EventType.MouseMove || type == EventType.MouseDrag || type == EventType.ContextClick; } }
        public bool isKey { get { return type == EventType.KeyDown || type == EventType.KeyUp; } }

        public Event() { }

        public void Use() { type = EventType.Used; }
    }
}
