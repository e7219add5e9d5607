// Stand-in for Unity's Input, Touch, TouchPhase, KeyCode and DeviceOrientation: touches, keys and tilt fed by the host through Engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public enum DeviceOrientation
    {
        Unknown = 0,
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        FaceUp = 5,
        FaceDown = 6
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        private sealed class Finger
        {
            public int id;
            public Vector2 position;
            public Vector2 reported;
            public bool begun;
            public bool upRequested;
            public bool ended;
        }

        private static readonly List<Finger> fingers = new List<Finger>();
        private static Touch[] frameTouches = new Touch[0];
        private static HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
        private static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static HashSet<KeyCode> keysUp = new HashSet<KeyCode>();

        internal static Vector3 accel;

        public static Touch[] touches => (Touch[])frameTouches.Clone();
        public static int touchCount => frameTouches.Length;
        public static Touch GetTouch(int index) => frameTouches[index];
        /// <summary>
        /// Setting this to false changes nothing here: every finger the host puts down is still
        /// reported, whereas in Unity only one touch is then reported.
        /// </summary>
        public static bool multiTouchEnabled { get; set; } = true;
        /// <summary>
        /// Starts false here and has no effect, and Reset sets it back to false; in Unity, mouse
        /// simulation with touches is enabled by default and turns the first touch into mouse
        /// input.
        /// </summary>
        public static bool simulateMouseWithTouches { get; set; }
        public static Vector3 acceleration => accel;
        /// <summary>
        /// Always Portrait here, while Unity reports the device's physical orientation.
        /// </summary>
        public static DeviceOrientation deviceOrientation => DeviceOrientation.Portrait;
        /// <summary>
        /// The mouse is not modelled: the position is always zero and the button queries below
        /// always return false, whereas Unity reports the real pointer and buttons.
        /// </summary>
        public static Vector3 mousePosition => Vector3.zero;

        public static bool GetMouseButton(int button) => false;
        public static bool GetMouseButtonDown(int button) => false;
        public static bool GetMouseButtonUp(int button) => false;

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetKeyDown(string name) => GetKeyDown(KeyFromName(name));

        internal static KeyCode KeyFromName(string name)
        {
            string n = (name ?? "").Trim().ToLowerInvariant();
            if (n.Length == 1 && n[0] >= '0' && n[0] <= '9')
            {
                return KeyCode.Alpha0 + (n[0] - '0');
            }
            if (n.Length == 1 && n[0] >= 'a' && n[0] <= 'z')
            {
                return KeyCode.A + (n[0] - 'a');
            }
            // Only digits, single letters and these few names are known here; other names Unity
            // accepts, such as function or modifier keys, throw the unknown-key ArgumentException.
            switch (n)
            {
                case "space": return KeyCode.Space;
                case "escape": return KeyCode.Escape;
                case "return": case "enter": return KeyCode.Return;
                case "tab": return KeyCode.Tab;
                case "backspace": return KeyCode.Backspace;
                case "delete": return KeyCode.Delete;
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
            }
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }

        internal static int FingerDown(Vector2 pos)
        {
            int id = 0;
            while (fingers.Exists(f => f.id == id))
            {
                id++;
            }
            fingers.Add(new Finger { id = id, position = pos, reported = pos });
            return id;
        }

        internal static void FingerMove(int id, Vector2 pos)
        {
            Finger f = fingers.Find(x => x.id == id && !x.upRequested);
            if (f != null)
            {
                f.position = pos;
            }
        }

        internal static void FingerUp(int id)
        {
            Finger f = fingers.Find(x => x.id == id && !x.upRequested);
            if (f != null)
            {
                f.upRequested = true;
            }
        }

        internal static void PressKey(KeyCode key) => pendingKeys.Add(key);

        // Input phase of a frame: each finger reports Began once, then Moved/Stationary, Ended once, then goes.
        internal static void BeginFrame()
        {
            fingers.RemoveAll(f => f.ended);
            List<Touch> list = new List<Touch>();
            foreach (Finger f in fingers)
            {
                TouchPhase phase;
                Vector2 delta = f.position - f.reported;
                if (!f.begun)
                {
                    f.begun = true;
                    phase = TouchPhase.Began;
                    delta = Vector2.zero;
                }
                else if (f.upRequested)
                {
                    f.ended = true;
                    phase = TouchPhase.Ended;
                }
                else
                {
                    phase = delta.x != 0f || delta.y != 0f ? TouchPhase.Moved : TouchPhase.Stationary;
                }
                f.reported = f.position;
                // tapCount is fixed at 1 here; Unity counts quick successive taps of the same
                // finger.
                list.Add(new Touch
                {
                    fingerId = f.id,
                    position = f.position,
                    rawPosition = f.position,
                    deltaPosition = delta,
                    deltaTime = Time.unscaledDeltaTime,
                    tapCount = 1,
                    phase = phase
                });
            }
            frameTouches = list.ToArray();
            keysUp = keysDown;
            keysDown = pendingKeys;
            pendingKeys = new HashSet<KeyCode>();
        }

        internal static void Reset()
        {
            fingers.Clear();
            frameTouches = new Touch[0];
            pendingKeys = new HashSet<KeyCode>();
            keysDown = new HashSet<KeyCode>();
            keysUp = new HashSet<KeyCode>();
            accel = Vector3.zero;
            multiTouchEnabled = true;
            simulateMouseWithTouches = false;
        }
    }
}
