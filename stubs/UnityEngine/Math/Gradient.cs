// Plain stand-in for Unity's Gradient, GradientColorKey and GradientAlphaKey: colour keys and
// alpha keys blended linearly by time; a new Gradient is opaque white.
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

        public Color Evaluate(float time)
        {
            Color color = Color.white;
            if (_colorKeys.Length > 0)
            {
                int i = 0;
                while (i < _colorKeys.Length && _colorKeys[i].time < time)
                {
                    i++;
                }
                if (i == 0)
                {
                    color = _colorKeys[0].color;
                }
                else if (i == _colorKeys.Length)
                {
                    color = _colorKeys[i - 1].color;
                }
                else
                {
                    GradientColorKey k0 = _colorKeys[i - 1];
                    GradientColorKey k1 = _colorKeys[i];
                    color = Color.Lerp(k0.color, k1.color, Mathf.InverseLerp(k0.time, k1.time, time));
                }
            }

            float alpha = 1f;
            if (_alphaKeys.Length > 0)
            {
                int i = 0;
                while (i < _alphaKeys.Length && _alphaKeys[i].time < time)
                {
                    i++;
                }
                if (i == 0)
                {
                    alpha = _alphaKeys[0].alpha;
                }
                else if (i == _alphaKeys.Length)
                {
                    alpha = _alphaKeys[i - 1].alpha;
                }
                else
                {
                    GradientAlphaKey k0 = _alphaKeys[i - 1];
                    GradientAlphaKey k1 = _alphaKeys[i];
                    alpha = Mathf.Lerp(k0.alpha, k1.alpha, Mathf.InverseLerp(k0.time, k1.time, time));
                }
            }

            color.a = alpha;
            return color;
        }
    }
}
