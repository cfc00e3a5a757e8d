// Stand-in for UnityEngine.Input, Touch, TouchPhase, KeyCode and Screen: working replacement driven by simulated input.
// The host and tests queue keys and touches (QueueKey, QueueTouch); EngineLoop.Frame calls BeginFrame, which makes the
// next queued states current for that frame. A queued touch also drives the mouse (button 0, mousePosition).
// Screen size comes from the setting BELVIRIA_SCREEN ("WxH"), default 1080x1920.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { Escape = 27 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly Queue<Touch> queuedTouches = new Queue<Touch>();
        static readonly List<KeyCode> queuedKeys = new List<KeyCode>();
        static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
        static Touch[] current = new Touch[0];
        static bool mouseDown, mouseUp;
        static Vector3 mousePos;

        static Input() { EngineLoop.OnReset += Clear; }

        static void Clear()
        {
            queuedTouches.Clear(); queuedKeys.Clear();
            keysHeld.Clear(); keysDown.Clear(); keysUp.Clear();
            current = new Touch[0]; mouseDown = mouseUp = false; mousePos = Vector3.zero;
        }

        public static int touchCount { get { return current.Length; } }
        public static Touch GetTouch(int index) { return current[index]; }

        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }

        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
        public static Vector3 mousePosition { get { return mousePos; } }

        /// <summary>The key goes down on the next frame and up on the frame after.</summary>
        public static void QueueKey(KeyCode key) { queuedKeys.Add(key); }

        /// <summary>One touch state (finger 0) per frame, in queue order. While the finger is down and nothing is
        /// queued, it stays where it is (Stationary), as on a device.</summary>
        public static void QueueTouch(Vector2 screenPos, TouchPhase phase)
        {
            queuedTouches.Enqueue(new Touch { fingerId = 0, position = screenPos, phase = phase });
        }

        public static void BeginFrame()
        {
            keysDown.Clear(); keysUp.Clear();
            keysUp.UnionWith(keysHeld); keysHeld.Clear();
            for (int i = 0; i < queuedKeys.Count; i++)
            {
                KeyCode key = queuedKeys[i];
                if (keysUp.Contains(key) || keysDown.Contains(key)) continue; // pressed again once released
                keysDown.Add(key); keysHeld.Add(key);
                queuedKeys.RemoveAt(i--);
            }

            mouseDown = mouseUp = false;
            if (queuedTouches.Count > 0)
            {
                Touch t = queuedTouches.Dequeue();
                current = new[] { t };
                mousePos = t.position;
                mouseDown = t.phase == TouchPhase.Began;
                mouseUp = t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled;
            }
            else if (current.Length > 0 && current[0].phase != TouchPhase.Ended && current[0].phase != TouchPhase.Canceled)
            {
                current = new[] { new Touch { fingerId = 0, position = current[0].position, phase = TouchPhase.Stationary } };
            }
            else
            {
                current = new Touch[0];
            }
        }
    }

    public static class Screen
    {
        public static int width { get { return Size(0, 1080); } }
        public static int height { get { return Size(1, 1920); } }

        static int Size(int part, int fallback)
        {
            string[] wh = (Environment.GetEnvironmentVariable("BELVIRIA_SCREEN") ?? "").Split('x', 'X');
            int v;
            return wh.Length == 2 && int.TryParse(wh[part], out v) && v > 0 ? v : fallback;
        }
    }
}
