// Plain stand-in for Unity's SpriteRenderer: the sprite and colour it would draw (white until set);
// its bounds are the sprite's, placed and scaled by its object.
namespace UnityEngine
{
    public sealed class SpriteRenderer : Renderer
    {
        Sprite _sprite;
        Color _color = Color.white;

        public Sprite sprite
        {
            get { return _sprite; }
            set { _sprite = value; }
        }

        public Color color
        {
            get { return _color; }
            set { _color = value; }
        }

        public override Bounds bounds
        {
            get
            {
                if (_sprite == null)
                {
                    return base.bounds;
                }
                Bounds local = _sprite.bounds;
                Vector3 scale = transform.lossyScale;
                Vector3 size = Vector3.Scale(local.size, scale);
                size = new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), Mathf.Abs(size.z));
                return new Bounds(transform.TransformPoint(local.center), size);
            }
        }
    }
}
