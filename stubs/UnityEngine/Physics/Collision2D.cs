// Plain stand-in for Unity's Collision2D: what OnCollisionEnter2D/Stay2D/Exit2D receive, seen from
// the receiving side: the other collider's rigidbody, and gameObject, its body's object if it has
// a body, else its own object.
namespace UnityEngine
{
    public class Collision2D
    {
        Collider2D _collider;

        internal Collision2D(Collider2D collider)
        {
            _collider = collider;
        }

        public Rigidbody2D rigidbody
        {
            get { return _collider != null ? _collider.attachedRigidbody : null; }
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
    }
}
