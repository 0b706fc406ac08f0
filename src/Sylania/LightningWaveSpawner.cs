/*
 * Spawns the inherited trail field when the sphere is damaged by a point, at most once per Delay
 * seconds and only while enabled. The inherited timer only stops itself when it fires.
 */
using UnityEngine;

namespace Sylania
{
    public class LightningWaveSpawner : FrozenTrailSpawner
    {
        private float _lastSpawnTime = 0;
        
        protected override void Start()
        {
            base.Start();

            GetComponent<Sphere>().DamagedByPointSignal.AddListener(OnDamageApplied);
        }

        protected override void OnTimerFinish()
        {
            Timer.Stop();
        }

        private void OnDamageApplied()
        {
            if (!enabled) return;
            
            // Time.time is scene time in seconds, so with Delay 2 a hit 1.5 s after the last spawn
            // is ignored.
            if (Time.time - _lastSpawnTime < Delay) return;
            
            Spawn();
            _lastSpawnTime = Time.time;
        }
    }
}
