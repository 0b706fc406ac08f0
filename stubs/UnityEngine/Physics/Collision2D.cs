// Plain stand-in for Unity's Collision2D: what OnCollisionEnter2D/Stay2D/Exit2D receive, seen from
// the receiving side. collider is the other collider; gameObject and transform are its body's
// object if it has a body, else its own object.
namespace UnityEngine
{
    public class Collision2D
    {
        Collider2D _collider;
        Collider2D _otherCollider;
        Vector2 _relativeVelocity;

        internal Collision2D(Collider2D collider, Collider2D otherCollider, Vector2 relativeVelocity)
        {
            _collider = collider;
            _otherCollider = otherCollider;
            _relativeVelocity = relativeVelocity;
        }

        public Collider2D collider
        {
            get { return _collider; }
        }

        public Collider2D otherCollider
        {
            get { return _otherCollider; }
        }

        public Rigidbody2D rigidbody
        {
            get { return _collider != null ? _collider.attachedRigidbody : null; }
        }

        public Rigidbody2D otherRigidbody
        {
            get { return _otherCollider != null ? _otherCollider.attachedRigidbody : null; }
        }

        public GameObject gameObject
        {
            get
            {
                if (_collider == null)
                {
                    return null;
                }
                Rigidbody2D body = rigidbody;
                return body != null ? body.gameObject : _collider.gameObject;
            }
        }

        public Transform transform
        {
            get { return gameObject != null ? gameObject.transform : null; }
        }

        // The other body's velocity less the receiving body's.
        public Vector2 relativeVelocity
        {
            get { return _relativeVelocity; }
        }
    }
}
