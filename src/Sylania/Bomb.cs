/*
 * Element that explodes once when it collides with a non-neutral sphere and forwards trigger
 * contacts with points to OnPointHit. When its size-down finishes, it activates its Explosion
 * under its parent and kills itself.
 */
using UnityEngine;

namespace Sylania
{
    public class Bomb : OneTrickElement
    {
        public Explosion Explosion;

        private bool _isCollision;

        public override void OnCollisionEnter2D(Collision2D other)
        {
            // The flag latches after the first qualifying hit, so later collisions are ignored
            // entirely.
            if (this._isCollision)
            {
                return;
            }

            if (other.gameObject.CompareTag("Sphere"))
            {
                // A neutral sphere returns here, before the OnMove reset below runs.
                if(other.gameObject.GetComponent<Sphere>().IsNetrualSphere()) {
                    return;
                }
                
                this._isCollision = true;
                this.Explode();
            }

            if (!InTrap)
            {
                OnMove = false;
            }
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.gameObject.CompareTag("Point"))
            {
                var point = other.gameObject.GetComponent<Point>();
                OnPointHit(point);
            }
        }

        protected override void OnSizeDownComplete(AbstractGoTween obj)
        {
            this.Explosion.Activate(CachedTransform.parent, -2);
            Kill();
        }
    }
}
