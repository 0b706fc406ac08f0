// Plain stand-in for Unity's Gradient, GradientColorKey and GradientAlphaKey: colour keys and
// alpha keys kept sorted by time; a new Gradient is opaque white.
using System;
using Newtonsoft.Json;

namespace UnityEngine
{
    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time)
        {
            color = col;
            this.time = time;
        }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time)
        {
            this.alpha = alpha;
            this.time = time;
        }
    }

    /// <summary>
    /// Unlike Unity's Gradient, this stub has no Evaluate, so it only stores keys and can't give a
    /// colour for a time.
    /// </summary>
    [Serializable]
    public class Gradient
    {
        GradientColorKey[] _colorKeys =
        {
            new GradientColorKey(Color.white, 0f),
            new GradientColorKey(Color.white, 1f)
        };

        GradientAlphaKey[] _alphaKeys =
        {
            new GradientAlphaKey(1f, 0f),
            new GradientAlphaKey(1f, 1f)
        };

        // Copies in and out, as in Unity, sorted by time.
        [JsonProperty("colorKeys")]
        public GradientColorKey[] colorKeys
        {
            get { return (GradientColorKey[])_colorKeys.Clone(); }
            set
            {
                _colorKeys = value == null ? new GradientColorKey[0] : (GradientColorKey[])value.Clone();
                Array.Sort(_colorKeys, (a, b) => a.time.CompareTo(b.time));
            }
        }

        [JsonProperty("alphaKeys")]
        public GradientAlphaKey[] alphaKeys
        {
            get { return (GradientAlphaKey[])_alphaKeys.Clone(); }
            set
            {
                _alphaKeys = value == null ? new GradientAlphaKey[0] : (GradientAlphaKey[])value.Clone();
                Array.Sort(_alphaKeys, (a, b) => a.time.CompareTo(b.time));
            }
        }

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }
    }
}
