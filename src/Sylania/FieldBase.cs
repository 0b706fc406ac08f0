/*
 * Base for spawned field effects; Initialize scales X and Z by size and keeps Y at 1.
 */
using UnityEngine;

namespace Sylania
{
    public class FieldBase : BaseObject
    {
        [SerializeField] public int BossIdx = -1;

        public virtual void Initialize(float size)
        {
            CachedTransform.localScale = new Vector3(size, 1, size);
        }
    }
}
