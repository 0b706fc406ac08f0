// Plain stand-ins for Unity's Texture and Texture2D: a named image of a width and height, its
// pixels kept as plain data. A placeholder texture is 100 x 100 pixels.
namespace UnityEngine
{
    public class Texture : Object
    {
        int _width = 100;
        int _height = 100;

        protected Texture()
        {
        }

        public int width
        {
            get { return _width; }
        }

        public int height
        {
            get { return _height; }
        }

        internal void SetSize(int width, int height)
        {
            _width = width;
            _height = height;
        }
    }

    public class Texture2D : Texture
    {
        Color[] _pixels;

        internal Texture2D()
        {
        }

        public Texture2D(int width, int height)
        {
            SetSize(width, height);
            _pixels = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (_pixels != null && x >= 0 && y >= 0 && x < width && y < height)
            {
                _pixels[y * width + x] = color;
            }
        }

        // Pixels set are already what the texture holds.
        public void Apply()
        {
        }
    }
}
