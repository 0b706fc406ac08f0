/*
 * Alien that every StalkUpdateTime seconds picks the nearest non-neutral sphere within
 * SearchRadius and moves toward it. Escape sets IsEscaping and Stop clears it, so retargeting
 * pauses from a flight until the alien's movement is stopped. On hitting a sphere it deals
 * DamageToSpheres and places an optional effect between the two.
 */
using System.Collections;
using System.Linq;

using UnityEngine;

namespace Sylania
{
    public class AlienStalker : Alien
    {
        [SerializeField]
        protected float StalkUpdateTime = 5;
        [SerializeField]
        protected int DamageToSpheres = 10;
        [SerializeField]
        protected float SearchRadius = 5f;
        [SerializeField]
        protected GameObject AttackEffect;

        protected bool IsEscaping;

        protected override void Start()
        {
            base.Start();
            StartCoroutine(StalkRoutine());
        }

        protected virtual IEnumerator StalkRoutine()
        {
            while (true)
            {
                // A new wait is created on each pass, so a changed StalkUpdateTime applies from
                // the next cycle.
                yield return new WaitForSeconds(StalkUpdateTime);

                if (IsEscaping)
                {
                    continue;
                }

                Sphere target = FindTarget();

                if (target)
                {
                    SendMove(target.CachedTransform, false);
                }
            }
        }

        protected override void Escape()
        {
            base.Escape();
            IsEscaping = true;
        }

        public override void Stop()
        {
            base.Stop();
            IsEscaping = false;
        }

        protected override void OnSphereHit(Sphere sphere)
        {
            base.OnSphereHit(sphere);
            sphere.ApplyDamage(DamageToSpheres, true);

            ShowAttackEffect(sphere.CachedTransform);
        }

        protected void ShowAttackEffect(Transform other)
        {
            if (!AttackEffect)
            {
                return;
            }

            // Half the offset to the other object gives the midpoint. The z value is reset to the
            // alien's own, so the effect stays on the alien's plane.
            Vector3 pos = CachedTransform.position + (other.position - CachedTransform.position) / 2;
            pos.z = CachedTransform.position.z;
            Instantiate(AttackEffect, pos, Quaternion.identity);
        }

        protected virtual Sphere FindTarget()
        {
            var spheres = GameMaster.Instance.Spheres.Where(sphere => !sphere.IsNetrualSphere());

            var maxDist = SearchRadius;

            var pos = (Vector2)CachedTransform.position;

            Sphere closest = null;

            foreach (Sphere sphere in spheres)
            {
                float distance = ((Vector2) sphere.CachedTransform.position - pos).magnitude;

                if (distance > maxDist)
                {
                    continue;
                }

                // maxDist shrinks to each accepted distance, so only closer or equally close
                // spheres replace the pick. With radius 5 and spheres at 4 then 3, the one at 3
                // wins; if no sphere lies within 5, the result is null.
                maxDist = distance;
                closest = sphere;
            }

            return closest;
        }

        protected void OnDrawGizmos()
        {
            Gizmos.color = Color.yellow;

            Gizmos.DrawWireSphere(transform.position, SearchRadius);
        }
    }
}
