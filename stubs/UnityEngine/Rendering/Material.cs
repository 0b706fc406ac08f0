// Plain stand-in for Unity's Material: named shader properties (floats, colours, textures and the
// main texture's tiling) kept as plain data. A colour never set reads white.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Holds shader properties in dictionaries with no shader behind them, unlike Unity, where
    /// every Material is made from a shader; the copy constructor copies each dictionary, so later
    /// sets on either material leave the other unchanged.
    /// </summary>
    public class Material : Object
    {
        const string MainTex = "_MainTex";

        Dictionary<string, float> _floats = new Dictionary<string, float>();
        Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();
        Vector2 _mainTextureScale = Vector2.one;

        internal Material()
        {
        }

        public Material(Material source)
        {
            _floats = new Dictionary<string, float>(source._floats);
            _colors = new Dictionary<string, Color>(source._colors);
            _textures = new Dictionary<string, Texture>(source._textures);
            _mainTextureScale = source._mainTextureScale;
            name = source.name;
        }

        public Texture mainTexture
        {
            get { return GetTexture(MainTex); }
            set { SetTexture(MainTex, value); }
        }

        public Vector2 mainTextureScale
        {
            get { return _mainTextureScale; }
            set { _mainTextureScale = value; }
        }

        public void SetFloat(string name, float value)
        {
            _floats[name] = value;
        }

        public void SetColor(string name, Color value)
        {
            _colors[name] = value;
        }

        public Color GetColor(string name)
        {
            Color value;
            return _colors.TryGetValue(name, out value) ? value : Color.white;
        }

        public void SetTexture(string name, Texture value)
        {
            _textures[name] = value;
        }

        public Texture GetTexture(string name)
        {
            Texture value;
            return _textures.TryGetValue(name, out value) ? value : null;
        }
    }
}
