// Plain stand-in for Unity's BoxCollider2D: a box of the given size around the offset, scaled by
// the object's world scale and kept axis-aligned.
namespace UnityEngine
{
    public sealed class BoxCollider2D : Collider2D
    {
        Vector2 _size = Vector2.one;

        public Vector2 size
        {
            get { return _size; }
            set { _size = value; }
        }

        internal override void WorldBox(out Vector2 center, out Vector2 half)
        {
            center = transform.TransformPoint(offset);
            Vector2 scale = WorldScale();
            half = new Vector2(Mathf.Abs(_size.x) * scale.x / 2f, Mathf.Abs(_size.y) * scale.y / 2f);
        }
    }
}
