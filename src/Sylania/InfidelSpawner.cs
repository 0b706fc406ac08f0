/*
 * Boss spawner that alternates an active phase of SpawnDuration seconds with a pause of SpawnPause
 * seconds. While active, Update emits about PointsPerSecond points per second. Each point is sent
 * to a random spot within SpawnSpread and re-sent there every frame. When the active timer ends,
 * Pause parents the surviving points under a new master, and the pause timer's Resume starts the
 * next cycle. Owner changes restart or stop only the active timer.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Sylania
{
    public class InfidelSpawner : BossSpawnerBase
    {
        [SerializeField] protected float SpawnDuration;
        [SerializeField] protected float SpawnPause;
        [SerializeField] protected float PointsPerSecond = 10f;
        [SerializeField] protected float SpawnSpread = 100f;

        [SerializeField] protected InfidelPoint PointToSpawn;
        [SerializeField] protected InfidelMaster MasterToSpawn;

        private DummyTimer _activeTimer;
        private DummyTimer _pauseTimer;
        
        private bool _isActive;
        
        /// <summary>
        /// Each spawned point paired with the target it was sent to. SpawnMaster clears the list.
        /// </summary>
        private readonly List<KeyValuePair<InfidelPoint, Vector3>> _spawnedPoints = 
            new List<KeyValuePair<InfidelPoint, Vector3>>();

        /// <summary>
        /// No points spawn while the game master counts more than this many points for owner -1.
        /// </summary>
        static readonly int SpawnLimit = 200;

        /// <summary>
        /// Fractional carry-over between frames. At 10 points per second with 0.016 s frames, 0.16
        /// accrues per frame and a point appears on about every seventh frame.
        /// </summary>
        private float _pointsToSpawn;

        protected override void Start()
        {
            // The active timer starts at once. The pause timer is made with Create rather than
            // CreateAndStart and is first restarted by Pause.
            _activeTimer = TimerManager.CreateAndStart(Pause, SpawnDuration, false);
            _pauseTimer = TimerManager.Create(Resume, SpawnPause, false, false);
            
            // Runs after the timers exist because it triggers OnOwnerChange, which uses
            // _activeTimer.
            base.Start();
        }

        void Update()
        {
            if (!_isActive) return;
            
            // Re-issuing the stored target each frame keeps every live point heading to its own
            // spot; destroyed points are skipped.
            foreach (KeyValuePair<InfidelPoint, Vector3> pair in _spawnedPoints)
            {
                if (pair.Key != null)
                    pair.Key.SendMove(pair.Value, false);
            }

            _pointsToSpawn += Time.deltaTime * PointsPerSecond;

            if (_pointsToSpawn < 1)
            {
                return;
            }

            float amount = Mathf.Floor(_pointsToSpawn);
            // Only the whole part is spent, so 2.7 accrued spawns two points and carries 0.7.
            _pointsToSpawn -= amount;

            // The amount was already subtracted, so points skipped at the limit are dropped rather
            // than deferred.
            if (GameMaster.Instance.PointsAmountByOwner(-1) > SpawnLimit)
                return;

            for (int i = 0; i < amount; i++)
            {
                SpawnPoint();
            }
        }

        void Resume()
        {
            _isActive = true;            
            _activeTimer.Restart();
            _pauseTimer.Stop();
        }

        void Pause()
        {
            _isActive = false;            
            _activeTimer.Stop();
            _pauseTimer.Restart();
            
            SpawnMaster();
        }

        void SpawnPoint()
        {
            InfidelPoint infidelPoint = Instantiate(PointToSpawn.gameObject, CachedTransform.position, 
                Quaternion.identity).GetComponent<InfidelPoint>();
            infidelPoint.IgnoreOwner = BossAiIdx;

            // insideUnitCircle has length at most 1, so with SpawnSpread 100 the target lies
            // within 100 units of the spawner in the XY plane.
            Vector3 offset = CachedTransform.position + (Vector3) Random.insideUnitCircle * SpawnSpread;
            infidelPoint.SendMove(offset, false);
            
            _spawnedPoints.Add(new KeyValuePair<InfidelPoint, Vector3>(infidelPoint, offset));
        }

        void SpawnMaster()
        {
            // No master is made for an empty batch.
            if (_spawnedPoints.Count == 0) return;
            
            // Without a master prefab the points are dropped from tracking but left in place.
            if (MasterToSpawn == null)
            {
                _spawnedPoints.Clear();
                
                return;
            }
            
            GameObject masterGo = Instantiate(MasterToSpawn.gameObject, CachedTransform.position, Quaternion.identity);

            Transform masterTransform = masterGo.transform;
            
            foreach (KeyValuePair<InfidelPoint, Vector3> pair in _spawnedPoints)
            {
                if (pair.Key == null) continue;
                
                pair.Key.CachedTransform.parent = masterTransform;
            }

            _spawnedPoints.Clear();

            // Gives the master this spawner's RandomMover settings. Both objects are expected to
            // carry a RandomMover, since neither lookup is checked.
            masterGo.GetComponent<RandomMover>().CopyFrom(GetComponent<RandomMover>());
        }

        protected override void OnOwnerChange(OwnerData data)
        {
            base.OnOwnerChange(data);

            _isActive = enabled;
            
            if (_isActive)
            {
                _activeTimer.Restart();
            }
            else
            {
                _activeTimer.Stop();
            }
        }
    }
}
