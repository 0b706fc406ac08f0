/*
 * On each inherited timer tick, places a copy of Target at this position and initializes its
 * FieldBase with Scale.
 */
using UnityEngine;

namespace Sylania
{
    public class FrozenTrailSpawner : SlimeSpawner
    {
        [SerializeField] protected float Scale = 1;
        
        protected override void Spawn()
        {
            Instantiate(Target,
                CachedTransform.position,
                Quaternion.identity).GetComponent<FieldBase>().Initialize(Scale);
        }
    }
}
