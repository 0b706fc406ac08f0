/*
 * Enemy that counts the hits it takes and flees once the count passes DamageBeforeEscape. The
 * flight gets a timed speed boost and heads away from the last point that hit it. OnPointHit
 * records that point's position before the base handling runs, and Escape relies on it for the
 * flight direction.
 */
using UnityEngine;

namespace Sylania
{
    /// <summary>
    /// Generic enemy for All
    /// </summary>
    public class Alien : OneTrickElement
    {
        [HideInInspector]
        public int SpawnedBy;

        [SerializeField]
        protected float DamageBeforeEscape = 1;

        [SerializeField]
        protected float EscapeSpeedBonus = 1;

        [SerializeField]
        protected float EscapeSpeedBonusDuration = 2;

        private float _damageRecieved;
        private Vector2 _lastPointHit;

        protected override void DecHealth()
        {
            base.DecHealth();
            
            // Counting runs after the base health decrease. With DamageBeforeEscape 1, the first
            // hit returns below; the second hit resets the count and escapes.
            this._damageRecieved++;
            if (this._damageRecieved <= this.DamageBeforeEscape)
            {
                return;
            }
            this._damageRecieved = 0;
            this.Escape();
        }

        public override void OnPointHit(Point point)
        {
            if (!point)
            {
                return;
            }
            this._lastPointHit = point.CachedTransform.position;

            base.OnPointHit(point);
        }

        protected virtual void Escape()
        {
            // The direction points from the last hit position toward the alien, and SendMove
            // targets a spot 10 units along it.
            Vector3 dir = (CachedTransform.position - (Vector3) this._lastPointHit).normalized;
            AddSpeedModifier(new SpeedModification(this.EscapeSpeedBonus,
                    SpeedModification.ModificationType.Absolute, 
                    SpeedModification.ManageMode.Timer,
                    this.EscapeSpeedBonusDuration));
            SendMove(CachedTransform.position + dir*10f, true);
        }
    }
}
