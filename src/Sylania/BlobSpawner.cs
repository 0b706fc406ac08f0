/*
 * Spawns on a timer whose interval follows the sphere's level. Each upgrade signal picks a delay
 * from SpawnDelay and restarts the inherited Timer with it. Each tick skips spawning while the
 * game master reports the limit reached for BossAiIdx.
 */
using UnityEngine;

namespace Sylania
{
    public class BlobSpawner : SlimeSpawner
    {
        /// <summary>
        /// Indexed by level minus one and clamped, so with three entries level 1 uses index 0 and
        /// level 5 uses index 2. The array must hold at least one entry.
        /// </summary>
        public float[] SpawnDelay;
        private float _currentDelay;
        

        protected override void Start()
        {
            // base.Start creates Timer and applies the owner, which starts Timer with a zero
            // delay. OnLevelChanged then restarts it with the real delay.
            base.Start();

            Sphere sphere = GetComponent<Sphere>();

            if (!sphere) return;
            
            sphere.OnUpgradeSignal.AddListener(OnLevelChanged);
            OnLevelChanged(sphere);
        }

        protected override void OnOwnerChange(OwnerData data)
        {
            base.OnOwnerChange(data);

            if (enabled)
            {
                Timer.StartTimer(_currentDelay);
            }
        }

        private void OnLevelChanged(Sphere sphere)
        {
            int index = Mathf.Clamp(sphere.Level - 1, 0, SpawnDelay.Length - 1);
            _currentDelay = SpawnDelay[index];

            if (enabled)
            {
                Timer.StartTimer(_currentDelay);
            }
        }

        protected override void OnTimerFinish()
        {
            // The timer is restarted before the limit check, so the cycle keeps running and
            // spawning resumes once the limit clears.
            Timer.Restart();

            if (GameMaster.Instance.IsLimitReached(BossAiIdx))
                return;
            
            Spawn();
        }
    }
}
