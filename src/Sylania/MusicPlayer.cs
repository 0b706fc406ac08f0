/*
 * Keeps one music player alive across scenes: a later duplicate destroys itself, and the first
 * instance loads clips, listens for time-scale changes and picks tracks. Fades and the time-scale
 * handler only set _targetVolume, which Update copies onto the AudioSource each frame; the fade
 * loops watch that source volume to know when to stop. Update fades down near a clip's end,
 * replays the clip once when it stops, and at the next stop plays a random track.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Sylania
{
    [RequireComponent(typeof(AudioSource))]
    public class MusicPlayer : MonoBehaviour
    {
        [SerializeField] protected GameObject TimeBoostEffectPrefab;
        [SerializeField] protected float FadeInDuration = 2;

        public static MusicPlayer Instance;

        private List<AudioClip> _allMusic;
        private List<AudioClip> _menuMusic;
        private List<AudioClip> _gameMusic;

        private AudioSource _musicSource;
        /// <summary>
        /// Alternates on each stop: false replays the current clip, true switches to a random
        /// track.
        /// </summary>
        private bool _playedOnce;

        /// <summary>
        /// Update only starts the end-of-clip fade while this is Normal, so a running fade is not
        /// restarted every frame.
        /// </summary>
        private FadeMode _mode;

        private AudioSource _timeBoostEffect;
        private float _targetVolume;

        protected AudioSource MusicSource
        {
            get { return _musicSource ?? (_musicSource = GetComponent<AudioSource>()); }
        }

        #region MonoBehaviour methods

        private void Awake()
        {
            if (Instance != null)
            {
                Destroy(gameObject);
                return;
            }

            Initialize();
        }

        private void Initialize()
        {
            Instance = this;

            // Moved to the scene root before DontDestroyOnLoad, which Unity only honours for root
            // objects.
            transform.parent = null;
            transform.position = Vector3.zero;

            gameObject.isStatic = true;

            DontDestroyOnLoad(this);

            LoadSounds();

            TimeController.OnTimeScaleChangeSignal.AddListener(OnTimeScaleChange);
        }

        /// <summary>
        /// Lowers the music as the time scale moves away from 1 and raises the boost effect by the
        /// same share. With a music volume of 0.8, scale 2 gives t = 1, music 0.4 and effect 0.4;
        /// scale 0.5 gives t = 0.5, music 0.6 and effect 0.2. Mathf.Lerp clamps any t above 1.
        /// </summary>
        private void OnTimeScaleChange(float scale)
        {
            var normalized = UserSettings.Instance.MusicVolume;
            var slow = normalized / 2;
            var t = Mathf.Abs(scale - 1);

            // The effect source is created on the first change and parented here, so it also
            // survives scene loads.
            if (!_timeBoostEffect)
            {
                var instance = Instantiate(TimeBoostEffectPrefab);

                instance.transform.parent = transform;
                instance.transform.localPosition = Vector3.zero;

                _timeBoostEffect = instance.GetComponent<AudioSource>();
            }
            
            _targetVolume = Mathf.Lerp(normalized, slow, t);
            _timeBoostEffect.volume = Mathf.Lerp(0, slow, t);
        }

        private void OnLevelWasLoaded()
        {
            FadeOutFromZero();
        }

        #endregion

        #region Public interface

        private void Fade(FadeMode mode, Action onFinish = null)
        {
            // Stopping every coroutine first means a new fade always replaces the running one
            // instead of both writing _targetVolume.
            StopAllCoroutines();

            _mode = mode;
            StartCoroutine(mode == FadeMode.Out ? FadeOut(onFinish) : FadeIn(onFinish));
        }

        private void FadeOutFromZero()
        {
            _targetVolume = 0;
            Fade(FadeMode.Out);
        }

        private void FadeInOut()
        {
            Fade(FadeMode.In, () => { Fade(FadeMode.Out); });
        }

        #endregion

        #region Private methods

        #region Fade in/out

        /// <summary>
        /// Lowers the music: lerps _targetVolume from the current source volume to zero over
        /// FadeInDuration seconds, ends once Update has brought the source to zero, then calls
        /// onFinish.
        /// </summary>
        private System.Collections.IEnumerator FadeIn(Action onFinish = null)
        {
            var wait = new WaitForEndOfFrame();
            float progress = 0;
            float @from = MusicSource.volume;

            while (MusicSource.volume > 0)
            {
                progress += Time.deltaTime;

                _targetVolume = Mathf.Lerp(@from, 0f, progress / FadeInDuration);

                yield return wait;
            }

            _mode = FadeMode.Normal;
            if (onFinish != null) onFinish();
        }

        /// <summary>
        /// Raises the music from the current source volume to the user's music volume over
        /// FadeInDuration seconds and ends once the source reaches it; with a user volume of 0 the
        /// loop body never runs.
        /// </summary>
        private System.Collections.IEnumerator FadeOut(Action onFinish = null)
        {
            var wait = new WaitForEndOfFrame();
            float progress = 0;
            float @from = MusicSource.volume;

            while (MusicSource.volume < UserSettings.Instance.MusicVolume)
            {
                progress += Time.deltaTime;

                _targetVolume = Mathf.Lerp(@from, UserSettings.Instance.MusicVolume, progress / FadeInDuration);

                yield return wait;
            }

            _mode = FadeMode.Normal;
            if (onFinish != null) onFinish();
        }

        #endregion

        /// <summary>
        /// Each list is loaded only once; every asset in these Resources folders must be an
        /// AudioClip, or the foreach cast throws.
        /// </summary>
        private void LoadSounds()
        {
            if (_allMusic == null)
            {
                _allMusic = new List<AudioClip>();
                foreach (AudioClip music in Resources.LoadAll("Music"))
                {
                    _allMusic.Add(music);
                }
            }

            if (_menuMusic == null)
            {
                _menuMusic = new List<AudioClip>();
                foreach (AudioClip music in Resources.LoadAll("Music/Menu"))
                {
                    _menuMusic.Add(music);
                }
            }

            if (_gameMusic == null)
            {
                _gameMusic = new List<AudioClip>();
                foreach (AudioClip music in Resources.LoadAll("Music/Game"))
                {
                    _gameMusic.Add(music);
                }
            }
        }

        private void Restart()
        {
            Play(MusicSource.clip);
        }

        private void Play(AudioClip clip)
        {
            FadeOutFromZero();
            MusicSource.clip = clip;
            MusicSource.Play();
        }

        public void SyncVolume()
        {
            _targetVolume = UserSettings.Instance.MusicVolume;
        }

        private void Update()
        {
            // Starts the fade down once fewer than FadeInDuration seconds remain; with a 120 s
            // clip and the default 2 s, that is after 118 s.
            if (_mode == FadeMode.Normal && MusicSource.isPlaying && MusicSource.clip.length - MusicSource.time < FadeInDuration)
            {
                Fade(FadeMode.In);
            }

            if (!MusicSource.isPlaying)
            {
                if (_playedOnce)
                {
                    PlayRandomTrack();
                    _playedOnce = false;
                }
                else
                {
                    _playedOnce = true;
                    MusicSource.Stop();
                    Restart();
                }
            }

            MusicSource.volume = _targetVolume;
        }

        public void PlayRandomTrack()
        {
            List<AudioClip> list = null;

            // Falls back to the full music list when the scene's own list is empty, and does
            // nothing if that list is empty too.
            var isMainMenu = Utils.IsMainMenu();
            if (isMainMenu && _menuMusic.Count > 0)
            {
                list = _menuMusic;
            }
            else if (!isMainMenu && _gameMusic.Count > 0)
            {
                list = _gameMusic;
            }
            else
            {
                list = _allMusic;
            }

            if (list.Count <= 0) return;

            int randomIndex = UnityEngine.Random.Range(0, list.Count);

            Play(list[randomIndex]);
        }

        #endregion
    }
    
}
