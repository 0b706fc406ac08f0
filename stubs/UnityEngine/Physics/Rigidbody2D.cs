// Plain stand-in for Unity's Rigidbody2D and its enums (RigidbodyType2D, ForceMode2D,
// RigidbodyInterpolation2D): a body the physics step moves. A dynamic body takes forces and
// impulses (divided by its mass), loses speed to drag and is pushed out of solid colliders; a
// kinematic body moves by its velocity only; a static body stays put. There is no gravity: the
// game is seen from above.
namespace UnityEngine
{
    public enum RigidbodyType2D
    {
        Dynamic = 0,
        Kinematic = 1,
        Static = 2
    }

    public enum ForceMode2D
    {
        Force = 0,
        Impulse = 1
    }

    public enum RigidbodyInterpolation2D
    {
        None = 0
    }

    public sealed class Rigidbody2D : Component
    {
        RigidbodyType2D _bodyType = RigidbodyType2D.Dynamic;
        Vector2 _velocity;
        float _mass = 1f;
        float _drag;
        float _inertia;
        bool _freezeRotation;
        RigidbodyInterpolation2D _interpolation;
        Vector2 _force;
        Vector2 _impulse;
        float _moveRotation;
        bool _hasMoveRotation;

        public RigidbodyType2D bodyType
        {
            get { return _bodyType; }
            set
            {
                _bodyType = value;
                if (value == RigidbodyType2D.Static)
                {
                    _velocity = Vector2.zero;
                }
            }
        }

        public Vector2 velocity
        {
            get { return _velocity; }
            set
            {
                if (_bodyType != RigidbodyType2D.Static)
                {
                    _velocity = value;
                }
            }
        }

        public float mass
        {
            get { return _mass; }
            set { _mass = Mathf.Max(value, 0.0001f); }
        }

        public float drag
        {
            get { return _drag; }
            set { _drag = Mathf.Max(value, 0f); }
        }

        public float inertia
        {
            get { return _inertia; }
            set { _inertia = value; }
        }

        public bool freezeRotation
        {
            get { return _freezeRotation; }
            set { _freezeRotation = value; }
        }

        public RigidbodyInterpolation2D interpolation
        {
            get { return _interpolation; }
            set { _interpolation = value; }
        }

        // Force acts over the next physics step; an impulse changes the velocity at once, at that
        // step. Only dynamic bodies take either.
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse)
            {
                _impulse += force;
            }
            else
            {
                _force += force;
            }
        }

        // The body turns to this angle (degrees about z) at the next physics step.
        public void MoveRotation(float angle)
        {
            _moveRotation = angle;
            _hasMoveRotation = true;
        }

        internal bool IsDynamic
        {
            get { return _bodyType == RigidbodyType2D.Dynamic; }
        }

        internal float InverseMass
        {
            get { return IsDynamic ? 1f / _mass : 0f; }
        }

        // One physics step: forces, drag, then the move.
        internal void Integrate(float dt)
        {
            if (_hasMoveRotation && _bodyType != RigidbodyType2D.Static)
            {
                Vector3 euler = transform.eulerAngles;
                transform.rotation = Quaternion.Euler(euler.x, euler.y, _moveRotation);
            }
            _hasMoveRotation = false;

            if (_bodyType == RigidbodyType2D.Dynamic)
            {
                _velocity += _impulse / _mass + _force / _mass * dt;
                _velocity *= 1f / (1f + dt * _drag);
            }
            _force = Vector2.zero;
            _impulse = Vector2.zero;

            if (_bodyType != RigidbodyType2D.Static && _velocity != Vector2.zero)
            {
                Translate(_velocity * dt);
            }
        }

        internal void Translate(Vector2 delta)
        {
            Vector3 position = transform.position;
            transform.position = new Vector3(position.x + delta.x, position.y + delta.y, position.z);
        }
    }
}
