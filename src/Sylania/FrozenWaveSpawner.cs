/*
 * On each tick, drops a field of size Size at the spawner's position. It also keeps a child
 * particle trail that plays while the spawner is enabled and pauses otherwise.
 */
using UnityEngine;

namespace Sylania
{
    public class FrozenWaveSpawner : SlimeSpawner
    {
        [SerializeField] protected float Size;
        [SerializeField] protected ParticleSystem TrailPrefab;

        private ParticleSystem _trail;

        protected override void Start()
        {
            GameObject trailGo = Instantiate(TrailPrefab.gameObject, CachedTransform.position, Quaternion.identity);
            trailGo.transform.parent = CachedTransform;
            _trail = trailGo.GetComponent<ParticleSystem>();

            // The trail must exist before base.Start. base.Start triggers OnOwnerChange, and this
            // override calls _trail.Play or Pause.
            base.Start();
        }

        protected override void Spawn()
        {
            GameObject fieldGo = Instantiate(Target);
            fieldGo.transform.position = CachedTransform.position;

            fieldGo.GetComponent<FieldBase>().Initialize(Size);
        }

        protected override void OnOwnerChange(OwnerData data)
        {
            base.OnOwnerChange(data);

            if (enabled)
            {
                _trail.Play();
            }
            else
            {
                _trail.Pause();
            }
        }
    }
}
