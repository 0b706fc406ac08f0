/*
 * A field that scales in X and Y and multiplies each listed particle system's start size by size.
 * It kills any point that enters unless the point's owner is BossIdx.
 */
using UnityEngine;

namespace Sylania
{
    public class LightningField : FieldBase
    {
        [SerializeField] protected ParticleSystem[] ParticlesToScale;
        
        public override void Initialize(float size)
        {
            // Replaces the base scaling without calling it, keeping Z at 1.
            CachedTransform.localScale = new Vector3(size, size, 1);

            foreach (ParticleSystem ps in ParticlesToScale)
            {
                ps.startSize *= size;
            }
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            if (other.tag == "Point")
            {
                Point p = other.GetComponent<Point>();
                if (p != null && p.Owner != BossIdx)
                {
                    p.Kill(true);
                }
            }
        }
    }
}
