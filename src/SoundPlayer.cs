/*
 * Works as a single audio front end. Awake stores the instance, adds a 2D source and gathers child
 * audio sources as extra channels. The first instance also loads every clip under Resources/Sounds
 * into a static table that later instances share. Playing by name looks up a clip, falls back to a
 * random clip whose name contains the request, and rate-limits each clip through its SoundData.
 * Playing a clip applies the user's sound volume to all sources and sends clips whose names
 * contain battle to a random channel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sylania;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundPlayer : MonoBehaviour
{
    public static SoundPlayer Instance;

    public static float SoundThreshold = 1.5f;

    protected List<AudioSource> AdditionalChannels;

    private static Dictionary<string, SoundData> _sounds;

    public class SoundData
    {
        public AudioClip Clip;

        private float _lastTime;

        public float TTL { get; private set; }

        public SoundData(float ttl, AudioClip clip)
        {
            TTL = ttl;
            Clip = clip;
        }

        /// <summary>
        /// Accepts and stamps the time only after TTL seconds since the last accepted play. The
        /// stamp starts at zero, so with TTL 1.5 nothing passes before 1.5 s of game time.
        /// </summary>
        public bool Validate()
        {
            if (Time.time < _lastTime + TTL)
            {
                return false;
            }
            _lastTime = Time.time;
            return true;
        }
    }

    protected AudioSource Source;

    protected AudioSource _source2D;

    private void Awake()
    {
        Instance = this;

        Source = GetComponent<AudioSource>();
        
        _source2D = gameObject.AddComponent<AudioSource>();
        _source2D.spatialBlend = 0;

        // MusicPlayer.Instance must already exist when this Awake runs.
        transform.position = MusicPlayer.Instance.transform.position;

        // GetComponentsInChildren also returns this object's own sources, so the list includes
        // Source and the 2D source.
        AdditionalChannels = GetComponentsInChildren<AudioSource>().ToList();
        
        // The table is static, so only the first instance loads it and later instances keep it.
        if (_sounds != null)
        {
            return;
        }

        _sounds = new Dictionary<string, SoundData>();
        LoadSounds();
    }

    private void OnDestroy()
    {
        Source = null;
    }

    private static void LoadSounds()
    {
        var objects = Resources.LoadAll("Sounds");

        // Each asset is cast to AudioClip; the first clip with a given name is kept and later
        // duplicates are skipped.
        foreach (AudioClip sound in objects)
        {
            if (!_sounds.ContainsKey(sound.name))
            {
                _sounds.Add(sound.name, new SoundData(SoundThreshold, sound));
            }
        }
    }

    public void Play2D(AudioClip clip)
    {
        _source2D.volume = UserSettings.Instance.SoundVolume;
        _source2D.PlayOneShot(clip);
    }

    public void Play(AudioClip clip)
    {
        if (Source == null)
        {
            Log.Error("SoundPlayer.Play: SounSource not found");
            return;
        }
        var volume = UserSettings.Instance.SoundVolume;
        Source.volume = volume;

        SetAdditionalChannelsVolume(volume);

        // Volume is applied to every source before this check, so a zero volume still updates them
        // all and then plays nothing.
        if (volume <= 0)
        {
            return;
        }
        
        if (clip.name.Contains("battle"))
        {
            PlayRandomChannel(clip);
            return;
        }

        Source.PlayOneShot(clip);
    }

    private void PlayRandomChannel(AudioClip clip)
    {
        if (AdditionalChannels == null)
        {
            Debug.LogErrorFormat("No additional channels found");
            return;
        }

        // The integer Range excludes its upper bound, so any list index may be picked.
        var index = UnityEngine.Random.Range(0, AdditionalChannels.Count);

        AdditionalChannels[index].PlayOneShot(clip);
    }

    private void SetAdditionalChannelsVolume(float volume)
    {
        if (AdditionalChannels == null)
        {
            Debug.LogErrorFormat("No additional channels found");
            return;
        }

        foreach (var channel in AdditionalChannels)
        {
            channel.volume = volume;
        }
    }

    /// <summary>
    /// An exact name is used first; otherwise a random key containing the name is tried, and if
    /// none matches the call does nothing.
    /// </summary>
    public void Play(string trackName)
    {
        if (!_sounds.ContainsKey(trackName))
        {
            trackName = GetRandomSound(trackName);
        }
        if (!_sounds.ContainsKey(trackName))
        {
            return;
        }
        var data = _sounds[trackName];
        if (!data.Validate())
        {
            return;
        }
        Play(data.Clip);
    }

    /// <summary>
    /// Needs an exact name. The rate limit is stamped before the volume checks, so a muted call
    /// still blocks the clip for TTL seconds. The clip plays on a temporary object that is
    /// destroyed after the clip's length.
    /// </summary>
    public void PlayExclusiveVolume(string trackName, float volumeScale)
    {
        if (!_sounds.ContainsKey(trackName))
        {
            return;
        }
        var data = _sounds[trackName];
        if (!data.Validate())
        {
            return;
        }
        if (volumeScale <= 0f)
        {
            return;
        }
        var volume = UserSettings.Instance.SoundVolume;
        if (volume <= 0f)
        {
            return;
        }
        var go = new GameObject("ExclusiveSoundPlayer");
        var source = go.AddComponent<AudioSource>();
        source.volume = volume*volumeScale;
        var clip = data.Clip;
        source.PlayOneShot(clip);
        TimerManager.CreateAndStart(() => { Destroy(go); }, clip.length);
    }

    /// <summary>
    /// With no match it returns the name unchanged, which then fails the second lookup in Play.
    /// </summary>
    private static string GetRandomSound(string name)
    {
        var matches = new List<string>();
        foreach (var pair in _sounds)
        {
            if (pair.Key.Contains(name))
            {
                matches.Add(pair.Key);
            }
        }
        if (matches.Count == 0)
        {
            return name;
        }
        return matches[UnityEngine.Random.Range(0, matches.Count)];
    }
}
