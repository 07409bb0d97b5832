// Stand-in for UnityEngine.Input (Unity engine): keys, mouse and touches. This machine has no such
// device for the game: the Player or a test sets the state through the stand-in setters below;
// one-frame states (a key or button going down/up, touches) are cleared after the next frame.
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

    public struct Touch
    {
        // Stand-in: builds a touch for Input.SetTouches.
        public Touch(int fingerId, Vector2 position, TouchPhase phase)
        {
            this.fingerId = fingerId;
            this.position = position;
            this.phase = phase;
        }

        public int fingerId { get; private set; }
        public Vector2 position { get; private set; }
        public TouchPhase phase { get; private set; }
    }

    public static class Input
    {
        static readonly object _lock = new object();
        static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();
        static readonly bool[] _mouseDown = new bool[3];
        static readonly bool[] _mouseUp = new bool[3];
        static Touch[] _touches = new Touch[0];
        static Vector3 _mousePosition = Vector3.zero;

        // ---- what the scripts read ----

        public static bool GetKeyDown(KeyCode key)
        {
            lock (_lock)
            {
                return _down.Contains(key);
            }
        }

        public static bool GetMouseButtonDown(int button)
        {
            lock (_lock)
            {
                return button >= 0 && button < 3 && _mouseDown[button];
            }
        }

        public static bool GetMouseButtonUp(int button)
        {
            lock (_lock)
            {
                return button >= 0 && button < 3 && _mouseUp[button];
            }
        }

        public static Vector3 mousePosition
        {
            get
            {
                lock (_lock)
                {
                    return _mousePosition;
                }
            }
        }

        public static int touchCount
        {
            get
            {
                lock (_lock)
                {
                    return _touches.Length;
                }
            }
        }

        public static Touch GetTouch(int index)
        {
            lock (_lock)
            {
                return _touches[index];
            }
        }

        // ---- stand-in setters (the device) ----

        // The key goes down: GetKeyDown is true during the next frame.
        public static void SetKeyDown(KeyCode key)
        {
            lock (_lock)
            {
                _down.Add(key);
            }
        }

        // The mouse button goes down; GetMouseButtonDown is true during the next frame.
        public static void SetMouseButtonDown(int button)
        {
            lock (_lock)
            {
                _mouseDown[button] = true;
            }
        }

        // The mouse button goes up; GetMouseButtonUp is true during the next frame.
        public static void SetMouseButtonUp(int button)
        {
            lock (_lock)
            {
                _mouseUp[button] = true;
            }
        }

        // The touches seen during the next frame (touchCount, GetTouch).
        public static void SetTouches(params Touch[] touches)
        {
            lock (_lock)
            {
                _touches = touches != null ? (Touch[])touches.Clone() : new Touch[0];
            }
        }

        // ---- engine ----

        internal static void EndFrame()
        {
            lock (_lock)
            {
                _down.Clear();
                for (int i = 0; i < 3; i++)
                {
                    _mouseDown[i] = false;
                    _mouseUp[i] = false;
                }
                _touches = new Touch[0];
            }
        }

        internal static void Reset()
        {
            lock (_lock)
            {
                EndFrame();
                _mousePosition = Vector3.zero;
            }
        }
    }
}
