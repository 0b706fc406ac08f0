// Plain stand-in for Unity's Sprite: a rectangle of a texture shown at a number of pixels per world
// unit around a pivot. A placeholder sprite is 100 x 100 pixels at 100 pixels a unit with its pivot
// in the middle, so its bounds are one unit square around its object.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        Rect _rect = new Rect(0f, 0f, 100f, 100f);
        Vector2 _pivot = new Vector2(50f, 50f);
        float _pixelsPerUnit = 100f;

        internal Sprite()
        {
        }

        // pivot is given from 0 to 1 across the rectangle.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            var sprite = new Sprite();
            sprite._rect = rect;
            sprite._pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            sprite._pixelsPerUnit = pixelsPerUnit;
            return sprite;
        }

        // In the sprite's own space, where the pivot is the origin.
        public Bounds bounds
        {
            get
            {
                Vector2 size = new Vector2(_rect.width, _rect.height) / _pixelsPerUnit;
                Vector2 center = (size / 2f) - _pivot / _pixelsPerUnit;
                return new Bounds(center, size);
            }
        }
    }
}
