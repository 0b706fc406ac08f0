// Plain stand-in for Unity's Collider2D: the shape the physics step overlaps with others. A solid
// collider is pushed out of others; a trigger only reports overlaps. Its attached rigidbody is the
// Rigidbody2D on its object or the nearest parent. Each shape gives its world centre and
// half-size (a circle its radius); boxes and polygons are tested as axis-aligned boxes.
namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        bool _isTrigger;
        Vector2 _offset;

        public bool isTrigger
        {
            get { return _isTrigger; }
            set { _isTrigger = value; }
        }

        public Vector2 offset
        {
            get { return _offset; }
            set { _offset = value; }
        }

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D body = t.GetComponent<Rigidbody2D>();
                    if (body != null)
                    {
                        return body;
                    }
                }
                return null;
            }
        }

        public Bounds bounds
        {
            get
            {
                Vector2 center;
                Vector2 half;
                WorldBox(out center, out half);
                Vector3 worldCenter = new Vector3(center.x, center.y, transform.position.z);
                return new Bounds(worldCenter, new Vector3(half.x * 2f, half.y * 2f, 0f));
            }
        }

        public bool OverlapPoint(Vector2 point)
        {
            Vector2 center;
            Vector2 half;
            WorldBox(out center, out half);
            if (IsRound)
            {
                return (point - center).sqrMagnitude <= half.x * half.x;
            }
            return Mathf.Abs(point.x - center.x) <= half.x && Mathf.Abs(point.y - center.y) <= half.y;
        }

        // True when the last physics step found this collider touching one on a layer in the mask.
        public bool IsTouchingLayers(int layerMask = Physics2D.AllLayers)
        {
            return Physics2D.IsTouchingLayers(this, layerMask);
        }

        // A circle is round: its half-size is its radius both ways.
        internal virtual bool IsRound
        {
            get { return false; }
        }

        internal abstract void WorldBox(out Vector2 center, out Vector2 half);

        // The object's world scale along x and y, as positive numbers.
        internal Vector2 WorldScale()
        {
            Vector3 scale = transform.lossyScale;
            return new Vector2(Mathf.Abs(scale.x), Mathf.Abs(scale.y));
        }

        internal bool Collides
        {
            get { return enabled && gameObject.activeInHierarchy; }
        }
    }
}
