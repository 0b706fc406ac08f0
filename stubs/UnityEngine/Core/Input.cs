// Plain stand-in for Unity's Input, Touch and TouchPhase. The start sets the state through Engine
// (keys, mouse buttons, mouse position in screen pixels, starting at the screen's centre, wheel,
// touches); a Down or Up reads true during the next frame only, and touches go Began ->
// Moved/Stationary -> Ended frame by frame; the mouse position follows the first touch.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Touches keep their Began phase through any moves in the same frame, and a finger seen first
    /// by a move starts as a new touch. EndFrame runs between frames: it spends the Down and Up
    /// sets, zeroes the wheel, keeps the mouse position for the Mouse X and Mouse Y deltas, and
    /// drops ended touches. EngineReset puts the mouse back at the centre of Screen and clears
    /// everything else.
    /// </summary>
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
        public int fingerId { get; set; }

        public Vector2 position { get; set; }

        public Vector2 rawPosition { get; set; }

        public Vector2 deltaPosition { get; set; }

        public float deltaTime { get; set; }

        public int tapCount { get; set; }

        public TouchPhase phase { get; set; }

        public float pressure { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> _up = new HashSet<KeyCode>();
        static readonly List<Touch> _touches = new List<Touch>();
        static Vector3 _mousePosition;
        static Vector3 _lastFrameMouse;
        static float _scroll;

        public static bool simulateMouseWithTouches { get; set; } = true;

        public static Vector3 mousePosition
        {
            get { return _mousePosition; }
        }

        public static int touchCount
        {
            get { return _touches.Count; }
        }

        public static Touch[] touches
        {
            get { return _touches.ToArray(); }
        }

        public static Touch GetTouch(int index)
        {
            return _touches[index];
        }

        public static bool GetKey(KeyCode key)
        {
            return _held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return _down.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return _up.Contains(key);
        }

        public static bool GetMouseButton(int button)
        {
            return GetKey(MouseKey(button));
        }

        public static bool GetMouseButtonDown(int button)
        {
            return GetKeyDown(MouseKey(button));
        }

        public static bool GetMouseButtonUp(int button)
        {
            return GetKeyUp(MouseKey(button));
        }

        // The axes of Unity's default input settings.
        public static float GetAxis(string axisName)
        {
            switch (axisName)
            {
                case "Mouse ScrollWheel":
                    return _scroll * 0.1f;
                case "Mouse X":
                    return (_mousePosition.x - _lastFrameMouse.x) * 0.1f;
                case "Mouse Y":
                    return (_mousePosition.y - _lastFrameMouse.y) * 0.1f;
                case "Horizontal":
                    // The value jumps straight to -1, 0 or 1. Unity's GetAxis smooths key axes
                    // over several frames.
                    return Pair(KeyCode.RightArrow, KeyCode.D) - Pair(KeyCode.LeftArrow, KeyCode.A);
                case "Vertical":
                    return Pair(KeyCode.UpArrow, KeyCode.W) - Pair(KeyCode.DownArrow, KeyCode.S);
                default:
                    throw new ArgumentException("Input Axis " + axisName + " is not setup.");
            }
        }

        internal static void Press(KeyCode key)
        {
            if (_held.Add(key))
            {
                _down.Add(key);
            }
        }

        internal static void Release(KeyCode key)
        {
            if (_held.Remove(key))
            {
                _up.Add(key);
            }
        }

        internal static void SetMousePosition(Vector3 position)
        {
            _mousePosition = position;
        }

        internal static void AddScroll(float notches)
        {
            _scroll += notches;
        }

        internal static void TouchDown(int fingerId, Vector2 position)
        {
            _touches.RemoveAll(t => t.fingerId == fingerId);
            Touch touch = new Touch();
            touch.fingerId = fingerId;
            touch.position = position;
            touch.rawPosition = position;
            touch.deltaTime = Time.FrameSeconds;
            // tapCount is always 1 here, while Unity counts quick repeated taps.
            touch.tapCount = 1;
            touch.phase = TouchPhase.Began;
            touch.pressure = 1f;
            _touches.Add(touch);
            SimulateMouse();
        }

        internal static void TouchMove(int fingerId, Vector2 position)
        {
            int index = _touches.FindIndex(t => t.fingerId == fingerId);
            if (index < 0)
            {
                TouchDown(fingerId, position);
                return;
            }
            Touch touch = _touches[index];
            touch.deltaPosition = touch.deltaPosition + (position - touch.position);
            touch.position = position;
            if (touch.phase != TouchPhase.Began)
            {
                touch.phase = TouchPhase.Moved;
            }
            _touches[index] = touch;
            SimulateMouse();
        }

        // As Unity does with simulateMouseWithTouches, the mouse position follows the first touch.
        static void SimulateMouse()
        {
            if (simulateMouseWithTouches)
            {
                // Only the position follows the touch. No press or release of mouse button 0 is
                // simulated, while Unity also reports button 0 down and up for a touch.
                _mousePosition = _touches[0].position;
            }
        }

        internal static void TouchUp(int fingerId)
        {
            int index = _touches.FindIndex(t => t.fingerId == fingerId);
            if (index >= 0)
            {
                Touch touch = _touches[index];
                touch.phase = TouchPhase.Ended;
                _touches[index] = touch;
            }
        }

        // After a frame: Down and Up flags and the wheel are spent; ended touches go, the others stand.
        internal static void EndFrame()
        {
            _down.Clear();
            _up.Clear();
            _scroll = 0f;
            _lastFrameMouse = _mousePosition;
            _touches.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
            for (int i = 0; i < _touches.Count; i++)
            {
                Touch touch = _touches[i];
                touch.phase = TouchPhase.Stationary;
                touch.deltaPosition = Vector2.zero;
                _touches[i] = touch;
            }
        }

        internal static void EngineReset()
        {
            _held.Clear();
            _down.Clear();
            _up.Clear();
            _touches.Clear();
            _mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
            _lastFrameMouse = _mousePosition;
            _scroll = 0f;
            simulateMouseWithTouches = true;
        }

        static KeyCode MouseKey(int button)
        {
            return KeyCode.Mouse0 + button;
        }

        static float Pair(KeyCode a, KeyCode b)
        {
            return GetKey(a) || GetKey(b) ? 1f : 0f;
        }
    }
}
