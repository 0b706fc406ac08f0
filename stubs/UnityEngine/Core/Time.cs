// Plain stand-in for Unity's Time: every frame is 0.02 s of real (unscaled) time and
// 0.02 * timeScale of game time; nothing waits on the clock. Fixed steps of fixedDeltaTime run as
// game time accumulates (one a frame at timeScale 1, two at 2, none at 0), as in Unity.
namespace UnityEngine
{
    public static class Time
    {
        internal const float FrameSeconds = 0.02f;
        internal const double Epsilon = 1e-6;

        static double _time;
        static double _unscaledTime;
        static double _fixedTime;
        static double _fixedAccumulator;
        static float _deltaTime = FrameSeconds;
        static float _timeScale = 1f;
        static float _fixedDeltaTime = FrameSeconds;
        static int _frameCount;

        // True while FixedUpdate and the physics step run: deltaTime then reads fixedDeltaTime.
        internal static bool InFixedStep;

        public static float deltaTime
        {
            get { return InFixedStep ? _fixedDeltaTime : _deltaTime; }
        }

        public static float unscaledDeltaTime
        {
            get { return FrameSeconds; }
        }

        public static float time
        {
            get { return (float)(InFixedStep ? _fixedTime : _time); }
        }

        public static float unscaledTime
        {
            get { return (float)_unscaledTime; }
        }

        public static float realtimeSinceStartup
        {
            get { return (float)_unscaledTime; }
        }

        public static float fixedDeltaTime
        {
            get { return _fixedDeltaTime; }
            set { _fixedDeltaTime = value > 0.0001f ? value : 0.0001f; }
        }

        public static float timeScale
        {
            get { return _timeScale; }
            set
            {
                if (value < 0f)
                {
                    Debug.LogError("Time.timeScale is out of range. Needs to be between 0 and 100.");
                    return;
                }
                _timeScale = value;
            }
        }

        public static int frameCount
        {
            get { return _frameCount; }
        }

        internal static double TimeExact
        {
            get { return _time; }
        }

        internal static double RealtimeExact
        {
            get { return _unscaledTime; }
        }

        internal static void EngineReset()
        {
            _time = 0;
            _unscaledTime = 0;
            _fixedTime = 0;
            _fixedAccumulator = 0;
            _timeScale = 1f;
            _deltaTime = FrameSeconds;
            _fixedDeltaTime = FrameSeconds;
            _frameCount = 0;
            InFixedStep = false;
        }

        // Starts a frame: the frame's deltaTime follows the timeScale set so far.
        internal static void BeginFrame()
        {
            _frameCount++;
            _deltaTime = FrameSeconds * _timeScale;
            _time += _deltaTime;
            _unscaledTime += FrameSeconds;
            _fixedAccumulator += _deltaTime;
        }

        // True when game time holds another fixed step; it is then taken.
        internal static bool TakeFixedStep()
        {
            if (_fixedAccumulator + Epsilon < _fixedDeltaTime)
            {
                return false;
            }
            _fixedAccumulator -= _fixedDeltaTime;
            _fixedTime += _fixedDeltaTime;
            return true;
        }
    }
}
