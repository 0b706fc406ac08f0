/*
 * Turns a 2D rigidbody to face the way it has moved since the previous physics step, and freezes
 * its rotation while an attached SceneElementBase reports that it is not moving.
 */
using UnityEngine;

namespace Sylania
{
    [RequireComponent(typeof (Rigidbody2D))]
    public class MoveLooker : BaseObject
    {
        [SerializeField] protected float RotationSpeed = 1;    
        
        private Vector3 _lastPos;
        private Vector3 _moveDirection;
        private SceneElementBase _mover;
        private bool _canRotate;
        
        private void Awake()
        {
            _mover = GetComponent<SceneElementBase>();
        }

        private void FixedUpdate()
        {
            Vector3 newPos = CachedTransform.position;

            // The first step measures from the origin, because _lastPos starts at zero.
            _moveDirection = (newPos - _lastPos).normalized;
            _lastPos = newPos;


            _canRotate = true;
            if (_mover != null && !_mover.OnMove)
            {
                _canRotate = false;
            }
            
            CachedRigidbody.freezeRotation = !_canRotate;

            if (_canRotate)
            {
                // Aims at a point ten units ahead along the movement direction.
                Utils.PhysLookAt(CachedTransform.position + _moveDirection*10, CachedRigidbody, CachedTransform, RotationSpeed);
            }
        }
    }
}
