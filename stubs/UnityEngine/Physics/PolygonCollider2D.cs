// Plain stand-in for Unity's PolygonCollider2D: a polygon of local points (plus the offset),
// which the physics takes by its world bounds. Without points set it is a unit square.
namespace UnityEngine
{
    public sealed class PolygonCollider2D : Collider2D
    {
        Vector2[] _points =
        {
            new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f)
        };

        public Vector2[] points
        {
            get { return (Vector2[])_points.Clone(); }
            set { _points = value != null ? (Vector2[])value.Clone() : new Vector2[0]; }
        }

        internal override void WorldBox(out Vector2 center, out Vector2 half)
        {
            if (_points.Length == 0)
            {
                center = transform.TransformPoint(offset);
                half = Vector2.zero;
                return;
            }
            Vector2 min = new Vector2(float.MaxValue, float.MaxValue);
            Vector2 max = new Vector2(float.MinValue, float.MinValue);
            foreach (Vector2 point in _points)
            {
                Vector2 world = transform.TransformPoint(point + offset);
                min = Vector2.Min(min, world);
                max = Vector2.Max(max, world);
            }
            center = (min + max) / 2f;
            half = (max - min) / 2f;
        }
    }
}
