/*
 * A field that slows from the moment it is initialized and destroys itself DelayForCollider
 * seconds later.
 */
using UnityEngine;

namespace Sylania
{
    public class FrozenTrail : FrozenFieldBase
    {
        public override void Initialize(float size)
        {
            base.Initialize(size);
            
            Mode = FlowMode.Slow;
            Destroy(gameObject, DelayForCollider);
        }
    }
}
