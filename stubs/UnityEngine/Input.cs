// Stand-in for Unity's Input, Touch, TouchPhase, KeyCode and Screen, fed by the host between frames.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Host-driven input: Queue, QueueTouch, QueueRelease, QueueTap and the internal mouse setter
    /// only enqueue actions. BeginFrame drops ended touches, marks the rest Stationary, then runs
    /// the queue, so an action queued during a frame waits for the next one; EndFrame clears the
    /// one-frame down and up flags. A queued key is down and held for one frame and released at the
    /// following BeginFrame, and a tap ends one frame after it begins.
    /// </summary>
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; internal set; }
        public Vector2 position { get; internal set; }
        public Vector2 deltaPosition { get; internal set; }
        public float deltaTime { get; internal set; }
        public int tapCount { get; internal set; }
        public TouchPhase phase { get; internal set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly bool[] mHeld = new bool[3], mDown = new bool[3], mUp = new bool[3];
        static readonly List<Touch> fingers = new List<Touch>();
        static List<Action> queue = new List<Action>();
        static int nextFinger;
        static Vector3 mousePos;
        internal static Vector3 accel = new Vector3(0, 0, -1);

        public static Vector3 mousePosition { get { return mousePos; } }
        public static Vector3 acceleration { get { return accel; } }
        public static bool multiTouchEnabled = true;
        public static Touch[] touches { get { return fingers.ToArray(); } }
        public static int touchCount { get { return fingers.Count; } }
        public static Touch GetTouch(int index) { return fingers[index]; }
        public static bool GetKey(KeyCode k) { return held.Contains(k); }
        public static bool GetKeyDown(KeyCode k) { return down.Contains(k); }
        public static bool GetKeyUp(KeyCode k) { return up.Contains(k); }
        public static bool GetMouseButton(int b) { return b >= 0 && b < 3 && mHeld[b]; }
        public static bool GetMouseButtonDown(int b) { return b >= 0 && b < 3 && mDown[b]; }
        public static bool GetMouseButtonUp(int b) { return b >= 0 && b < 3 && mUp[b]; }
        public static bool anyKey { get { return held.Count > 0 || mHeld[0] || fingers.Count > 0; } }
        public static bool anyKeyDown { get { return down.Count > 0 || mDown[0]; } }

        // the mouse follows the latest finger; moving it (from the next frame on) moves that finger
        internal static Vector3 mouse
        {
            get { return mousePos; }
            set { queue.Add(() => Move(value)); }
        }

        static void Move(Vector3 p)
        {
            mousePos = p;
            int i = fingers.Count - 1;
            if (i < 0 || fingers[i].phase >= TouchPhase.Ended) return;
            Touch t = fingers[i];
            t.deltaPosition = (Vector2)p - t.position;
            t.position = p;
            if (t.phase != TouchPhase.Began) t.phase = TouchPhase.Moved;
            fingers[i] = t;
        }

        internal static void Queue(KeyCode k)
        {
            queue.Add(() =>
            {
                down.Add(k);
                held.Add(k);
                queue.Add(() => { held.Remove(k); up.Add(k); });
            });
        }

        internal static void QueueTouch(Vector2 p) { queue.Add(() => Begin(p)); }
        internal static void QueueRelease() { queue.Add(End); }
        internal static void QueueTap()
        {
            queue.Add(() => { Begin(mousePos); queue.Add(End); });
        }

        static void Begin(Vector2 p)
        {
            fingers.Add(new Touch { fingerId = nextFinger++, position = p, phase = TouchPhase.Began, tapCount = 1, deltaTime = Time.deltaTime });
            mousePos = p;
            if (!mHeld[0]) mDown[0] = true;
            mHeld[0] = true;
        }

        static void End()
        {
            for (int i = 0; i < fingers.Count; i++)
            {
                Touch t = fingers[i];
                t.phase = TouchPhase.Ended;
                t.deltaPosition = Vector2.zero;
                fingers[i] = t;
            }
            if (mHeld[0]) mUp[0] = true;
            mHeld[0] = false;
        }

        internal static void BeginFrame()
        {
            fingers.RemoveAll(t => t.phase >= TouchPhase.Ended);
            for (int i = 0; i < fingers.Count; i++)
            {
                Touch t = fingers[i];
                t.phase = TouchPhase.Stationary;
                t.deltaPosition = Vector2.zero;
                fingers[i] = t;
            }
            List<Action> now = queue;
            queue = new List<Action>();
            foreach (Action a in now) a();
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            for (int i = 0; i < 3; i++) mDown[i] = mUp[i] = false;
        }

        internal static void Reset()
        {
            held.Clear(); down.Clear(); up.Clear();
            for (int i = 0; i < 3; i++) mHeld[i] = mDown[i] = mUp[i] = false;
            fingers.Clear();
            queue.Clear();
            nextFinger = 0;
            mousePos = Vector3.zero;
            accel = new Vector3(0, 0, -1);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 480 by 854 pixels and 240 dpi unless the host writes these fields; in Unity,
        /// width and height are read-only and report the real display.
        /// </summary>
        public static int width = 480;
        public static int height = 854;
        public static float dpi = 240f;
        public static int sleepTimeout;
        public static bool autorotateToPortrait = true, autorotateToPortraitUpsideDown, autorotateToLandscapeLeft, autorotateToLandscapeRight;
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279,
        PageUp = 280, PageDown = 281, F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290,
        F10 = 291, F11 = 292, F12 = 293, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
        RightAlt = 307, LeftAlt = 308, Menu = 319, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }
}
