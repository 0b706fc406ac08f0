/*
 * Runs a spawner only while the sphere on the same object belongs to the AI index BossAiIdx. It
 * subscribes to owner changes and sets enabled to match.
 */
using UnityEngine;

namespace Sylania
{
    public class BossSpawnerBase : BaseObject
    {
        [SerializeField] protected int BossAiIdx;

        protected virtual void Start()
        {
            Sphere sphere = GetComponent<Sphere>();

            if (!sphere) return;
            
            sphere.OwnerChangedSignal.AddListener(OnOwnerChange);
            // Applies the current owner once at start, passing it as both old and new owner.
            OnOwnerChange(new OwnerData(sphere.spawner.Owner, sphere.spawner.Owner));
        }

        protected virtual void OnOwnerChange(OwnerData data)
        {
            enabled = IsBoss(data.NewOwnerIndex);
        }

        protected bool IsBoss(int newOwner)
        {
            return newOwner == BossAiIdx;
        }
    }
}
