// Plain stand-in for Unity's CircleCollider2D: a circle of the given radius around the offset,
// scaled by the larger of the object's world x and y scale.
namespace UnityEngine
{
    public sealed class CircleCollider2D : Collider2D
    {
        float _radius = 0.5f;

        public float radius
        {
            get { return _radius; }
            set { _radius = Mathf.Max(value, 0f); }
        }

        internal override bool IsRound
        {
            get { return true; }
        }

        internal override void WorldBox(out Vector2 center, out Vector2 half)
        {
            center = transform.TransformPoint(offset);
            Vector2 scale = WorldScale();
            float r = _radius * Mathf.Max(scale.x, scale.y);
            half = new Vector2(r, r);
        }
    }
}
