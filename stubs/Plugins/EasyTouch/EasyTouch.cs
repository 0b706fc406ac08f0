// Plain stand-in for EasyTouch: the MonoBehaviour a scene holds that turns the engine stand-in's
// touches (Input.touchCount / GetTouch) or, when there are none, the left mouse button into
// gestures raised through static events in its Update:
// - one finger released before LongTapTime without moving more than StationaryTolerance pixels:
//   On_SimpleTap;
// - one finger moved farther: On_SwipeStart, then On_Swipe every frame while it stays down, then
//   On_SwipeEnd when it lifts;
// - two fingers: On_PinchIn / On_PinchOut each frame their distance shrinks / grows, On_PinchEnd
//   when one lifts (the other is ignored until all are up);
// - a touch canceled by the system: On_Cancel, or On_Cancel2Fingers during a two-finger gesture; a
//   second finger landing during a one-finger swipe also cancels it with On_Cancel.
using System.Collections.Generic;
using UnityEngine;

public class EasyTouch : MonoBehaviour
{
    public delegate void GestureHandler(Gesture gesture);

    public static event GestureHandler On_SimpleTap;
    public static event GestureHandler On_SwipeStart;
    public static event GestureHandler On_Swipe;
    public static event GestureHandler On_SwipeEnd;
    public static event GestureHandler On_PinchIn;
    public static event GestureHandler On_PinchOut;
    public static event GestureHandler On_PinchEnd;
    public static event GestureHandler On_Cancel;
    public static event GestureHandler On_Cancel2Fingers;

    public static EasyTouch instance;

    /// <summary>Key that makes the mouse act as a two-finger swipe; the stand-in only keeps it.</summary>
    public KeyCode swipeKey = KeyCode.LeftControl;

    /// <summary>Key that makes the mouse act as a two-finger twist; the stand-in only keeps it.</summary>
    public KeyCode twistKey = KeyCode.LeftAlt;

    public float StationaryTolerance = 15f;
    public float LongTapTime = 1f;

    private enum Mode
    {
        None,
        OneFinger,
        TwoFingers,
        WaitRelease
    }

    private struct Finger
    {
        public Vector2 Position;
        public bool Ended;
        public bool Canceled;
    }

    private readonly List<Finger> _fingers = new List<Finger>(2);
    private Mode _mode;
    private bool _swiping;
    private bool _pinching;
    private Vector2 _startPosition;
    private float _startTime;
    private float _lastDistance;
    private Vector2 _lastMidpoint;

    private void Awake()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    private void Update()
    {
        ReadFingers();

        bool canceled = false;
        var active = new List<Vector2>(2);
        Vector2 lastPosition = Vector2.zero;
        foreach (var finger in _fingers)
        {
            canceled |= finger.Canceled;
            if (!finger.Ended && !finger.Canceled)
            {
                active.Add(finger.Position);
            }
            lastPosition = finger.Position;
        }

        if (canceled)
        {
            Cancel(lastPosition);
            return;
        }

        switch (_mode)
        {
            case Mode.None:
                if (active.Count >= 2)
                {
                    StartTwoFingers(active);
                }
                else if (active.Count == 1)
                {
                    StartOneFinger(active[0]);
                }
                else if (_fingers.Count == 1)
                {
                    // Pressed and released within one frame: a tap.
                    Raise(On_SimpleTap, OneFingerGesture(lastPosition, 1));
                }
                break;
            case Mode.OneFinger:
                UpdateOneFinger(active, lastPosition);
                break;
            case Mode.TwoFingers:
                UpdateTwoFingers(active);
                break;
            case Mode.WaitRelease:
                if (active.Count == 0)
                {
                    _mode = Mode.None;
                }
                break;
        }
    }

    /// <summary>Touches when there are any, else the left mouse button as finger 0.</summary>
    private void ReadFingers()
    {
        _fingers.Clear();
        if (Input.touchCount > 0)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                var touch = Input.GetTouch(i);
                _fingers.Add(new Finger
                {
                    Position = touch.position,
                    Ended = touch.phase == TouchPhase.Ended,
                    Canceled = touch.phase == TouchPhase.Canceled
                });
            }
            return;
        }

        bool held = Input.GetMouseButton(0);
        if (held || Input.GetMouseButtonDown(0) || Input.GetMouseButtonUp(0))
        {
            _fingers.Add(new Finger
            {
                Position = Input.mousePosition,
                Ended = !held && Input.GetMouseButtonUp(0)
            });
        }
    }

    private void StartOneFinger(Vector2 position)
    {
        _mode = Mode.OneFinger;
        _swiping = false;
        _startPosition = position;
        _startTime = Time.realtimeSinceStartup;
    }

    private void UpdateOneFinger(List<Vector2> active, Vector2 lastPosition)
    {
        if (active.Count >= 2)
        {
            if (_swiping)
            {
                _swiping = false;
                Raise(On_Cancel, OneFingerGesture(active[0], active.Count));
            }
            StartTwoFingers(active);
            return;
        }

        if (active.Count == 1)
        {
            var position = active[0];
            if (!_swiping && Vector2.Distance(_startPosition, position) > StationaryTolerance)
            {
                _swiping = true;
                Raise(On_SwipeStart, OneFingerGesture(position, 1));
            }
            if (_swiping)
            {
                Raise(On_Swipe, OneFingerGesture(position, 1));
            }
            return;
        }

        // The finger lifted.
        _mode = Mode.None;
        if (_swiping)
        {
            _swiping = false;
            Raise(On_SwipeEnd, OneFingerGesture(lastPosition, 1));
        }
        else if (Time.realtimeSinceStartup - _startTime < LongTapTime
            && Vector2.Distance(_startPosition, lastPosition) <= StationaryTolerance)
        {
            Raise(On_SimpleTap, OneFingerGesture(lastPosition, 1));
        }
    }

    private void StartTwoFingers(List<Vector2> active)
    {
        _mode = Mode.TwoFingers;
        _pinching = false;
        _lastDistance = Vector2.Distance(active[0], active[1]);
        _lastMidpoint = (active[0] + active[1]) * 0.5f;
    }

    private void UpdateTwoFingers(List<Vector2> active)
    {
        if (active.Count < 2)
        {
            if (_pinching)
            {
                _pinching = false;
                Raise(On_PinchEnd, new Gesture
                {
                    position = _lastMidpoint,
                    touchCount = active.Count,
                    twoFingerDistance = _lastDistance
                });
            }
            _mode = active.Count == 0 ? Mode.None : Mode.WaitRelease;
            return;
        }

        float distance = Vector2.Distance(active[0], active[1]);
        float delta = distance - _lastDistance;
        _lastDistance = distance;
        _lastMidpoint = (active[0] + active[1]) * 0.5f;
        if (delta == 0f)
        {
            return;
        }
        _pinching = true;
        var gesture = new Gesture
        {
            position = _lastMidpoint,
            touchCount = active.Count,
            twoFingerDistance = distance,
            deltaPinch = Mathf.Abs(delta)
        };
        Raise(delta < 0f ? On_PinchIn : On_PinchOut, gesture);
    }

    private void Cancel(Vector2 position)
    {
        var gesture = OneFingerGesture(position, _fingers.Count);
        var handler = _mode == Mode.TwoFingers ? On_Cancel2Fingers : On_Cancel;
        bool hadGesture = _mode == Mode.OneFinger || _mode == Mode.TwoFingers;
        _mode = Mode.WaitRelease;
        _swiping = false;
        _pinching = false;
        if (hadGesture)
        {
            Raise(handler, gesture);
        }
    }

    private static Gesture OneFingerGesture(Vector2 position, int touchCount)
    {
        return new Gesture { position = position, touchCount = touchCount };
    }

    private static void Raise(GestureHandler handler, Gesture gesture)
    {
        if (handler != null)
        {
            handler(gesture);
        }
    }
}
