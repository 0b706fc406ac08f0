// Plain stand-in for Unity's AudioSource: nothing is heard, but a source plays on the real (not
// scaled) clock. Play plays its clip from the start for the clip's length; PlayOneShot plays a
// clip over it; isPlaying is true while either sounds, and Stop ends both. time is the position in
// the clip that Play started. OneShots names the one-shot clips played, for the start to print.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        internal static readonly List<string> OneShots = new List<string>();

        AudioClip _clip;
        float _volume = 1f;
        float _spatialBlend;
        bool _playing;
        float _playStart;
        float _oneShotEnd;

        public AudioClip clip
        {
            get { return _clip; }
            set { _clip = value; }
        }

        public float volume
        {
            get { return _volume; }
            set { _volume = Mathf.Clamp01(value); }
        }

        // 0 is flat 2D sound, 1 full 3D.
        public float spatialBlend
        {
            get { return _spatialBlend; }
            set { _spatialBlend = Mathf.Clamp01(value); }
        }

        public bool isPlaying
        {
            get { return ClipPlaying || Now < _oneShotEnd; }
        }

        public float time
        {
            get { return ClipPlaying ? Now - _playStart : 0f; }
        }

        public void Play()
        {
            _playing = _clip != null;
            _playStart = Now;
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip == null)
            {
                return;
            }
            OneShots.Add(clip.name);
            _oneShotEnd = Mathf.Max(_oneShotEnd, Now + clip.length);
        }

        public void Stop()
        {
            _playing = false;
            _oneShotEnd = 0f;
        }

        bool ClipPlaying
        {
            get { return _playing && _clip != null && Now - _playStart < _clip.length; }
        }

        static float Now
        {
            get { return Time.realtimeSinceStartup; }
        }
    }
}
