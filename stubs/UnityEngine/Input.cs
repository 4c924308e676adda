// Stand-in for the Unity engine: Input (keys and one touch, set by the host, seen by the game frame by frame).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Space = 32, S = 115, Z = 122,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
        static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static HashSet<KeyCode> lastKeys = new HashSet<KeyCode>();
        static bool pendingTouch;
        static Vector2 pendingPosition;
        static bool hasTouch;
        static Touch touch;

        public static Vector3 mousePosition { get; private set; }
        /// <summary>
        /// At most one touch is ever reported in this stub, while Unity reports one touch for each
        /// finger on the screen.
        /// </summary>
        public static int touchCount { get { return hasTouch ? 1 : 0; } }

        // Host side: the state set here is what the game sees from the next frame on.
        public static void SetKey(KeyCode key, bool down)
        {
            if (down) pendingKeys.Add(key); else pendingKeys.Remove(key);
        }

        public static void SetKey(string name, bool down) { SetKey(ToKeyCode(name), down); }

        public static void SetTouch(Vector2 screenPos)
        {
            pendingTouch = true;
            pendingPosition = screenPos;
        }

        public static void ReleaseTouch() { pendingTouch = false; }

        internal static void NewFrame()
        {
            HashSet<KeyCode> t = lastKeys;
            lastKeys = keys;
            keys = t;
            keys.Clear();
            keys.UnionWith(pendingKeys);

            if (pendingTouch)
            {
                bool began = !hasTouch || touch.phase == TouchPhase.Ended;
                Vector2 delta = began ? Vector2.zero : pendingPosition - touch.position;
                touch.position = pendingPosition;
                touch.deltaPosition = delta;
                touch.phase = began ? TouchPhase.Began : (delta == Vector2.zero ? TouchPhase.Stationary : TouchPhase.Moved);
                hasTouch = true;
                mousePosition = pendingPosition;
            }
            else if (hasTouch && touch.phase != TouchPhase.Ended)
            {
                touch.deltaPosition = Vector2.zero;
                touch.phase = TouchPhase.Ended;
            }
            else
            {
                hasTouch = false;
            }
        }

        internal static void Reset()
        {
            pendingKeys.Clear();
            keys.Clear();
            lastKeys.Clear();
            pendingTouch = false;
            hasTouch = false;
            touch = new Touch();
            mousePosition = Vector3.zero;
        }

        public static bool GetKey(KeyCode key) { return keys.Contains(key); }
        public static bool GetKey(string name) { return GetKey(ToKeyCode(name)); }
        public static bool GetKeyUp(string name)
        {
            KeyCode key = ToKeyCode(name);
            return lastKeys.Contains(key) && !keys.Contains(key);
        }

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= touchCount) throw new ArgumentException("Index out of bounds.");
            return touch;
        }

        /// <summary>
        /// Only space, the four arrow names and single characters whose code is a defined KeyCode,
        /// such as s and z, are recognised; any other name throws, though Unity knows many more key
        /// names.
        /// </summary>
        static KeyCode ToKeyCode(string name)
        {
            switch (name)
            {
                case "space": return KeyCode.Space;
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
            }
            if (name != null && name.Length == 1 && name[0] >= 'a' && Enum.IsDefined(typeof(KeyCode), (int)name[0]))
                return (KeyCode)name[0];
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }
    }
}
