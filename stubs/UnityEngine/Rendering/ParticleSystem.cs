// Plain stand-in for Unity's ParticleSystem: its settings as plain data and its playback clock,
// which runs on game time. It starts playing when its object becomes active if playOnAwake (the
// default). A system that does not loop plays for its duration plus its particles' lifetime;
// Stop ends playback, Pause holds it, and Play resumes a paused system or starts a stopped one
// from the beginning. Adding one adds its ParticleSystemRenderer, as in Unity.
namespace UnityEngine
{
    [RequireComponent(typeof(ParticleSystemRenderer))]
    public sealed class ParticleSystem : Component
    {
        bool _playOnAwake = true;
        bool _loop = true;
        float _duration = 5f;
        float _startLifetime = 5f;
        float _startSize = 1f;
        bool _playing;
        bool _paused;
        float _time;
        float _stamp;

        public bool playOnAwake
        {
            get { return _playOnAwake; }
            set { _playOnAwake = value; }
        }

        public bool loop
        {
            get { return _loop; }
            set { _loop = value; }
        }

        public float duration
        {
            get { return _duration; }
            internal set { _duration = value; }
        }

        public float startLifetime
        {
            get { return _startLifetime; }
            set { _startLifetime = value; }
        }

        public float startSize
        {
            get { return _startSize; }
            set { _startSize = value; }
        }

        public bool isPlaying
        {
            get { return _playing && !_paused && (_loop || Elapsed < _duration + _startLifetime); }
        }

        // The playback position within the duration.
        public float time
        {
            get
            {
                float elapsed = Elapsed;
                if (_loop)
                {
                    return _duration > 0f ? elapsed % _duration : 0f;
                }
                return Mathf.Min(elapsed, _duration);
            }
            set
            {
                _time = Mathf.Max(value, 0f);
                _stamp = Time.time;
            }
        }

        public void Play()
        {
            if (_playing && !_paused && isPlaying)
            {
                return;
            }
            if (!_paused)
            {
                _time = 0f;
            }
            _playing = true;
            _paused = false;
            _stamp = Time.time;
        }

        public void Stop()
        {
            _playing = false;
            _paused = false;
            _time = 0f;
        }

        public void Pause()
        {
            if (_playing && !_paused)
            {
                _time = Elapsed;
                _paused = true;
            }
        }

        float Elapsed
        {
            get { return _playing && !_paused ? _time + Time.time - _stamp : _time; }
        }

        internal override void EngineOnEnable()
        {
            if (_playOnAwake)
            {
                Play();
            }
        }

        internal override void EngineOnDisable()
        {
            Stop();
        }
    }
}
