/*
 * Gives subclasses lazily cached access to their Transform, CircleCollider2D and Rigidbody2D,
 * looking each up on first use; CachedRigidbody can also be assigned directly.
 */
using UnityEngine;

public class BaseObject : MonoBehaviour
{
    Transform _transform;
    CircleCollider2D _cachedCollider;
    Rigidbody2D _rigidBody;

    public CircleCollider2D CachedCollider => _cachedCollider ?? (_cachedCollider = GetComponent<CircleCollider2D>());

    public Rigidbody2D CachedRigidbody
    {
        get { return _rigidBody ?? (_rigidBody = GetComponent<Rigidbody2D>()); }
        set { _rigidBody = value; }
    }

    public Transform CachedTransform => _transform ?? (_transform = transform);
}
