/*
 * Instantiates an alien prefab at its own position from a timer. Each copy is tagged with this
 * spawner's instance ID, so the spawner can count its living aliens and stop at
 * MaxSpawnedOnScreen. New aliens can optionally grow from zero to their prefab scale.
 */
using System;
using System.Linq;

using UnityEngine;

namespace Sylania
{
    public class AlienSpawner : BaseObject
    {
        [SerializeField]
        protected Alien TargetPrefab;
        [SerializeField]
        protected float SpawnDelay = 5f;
        [SerializeField]
        protected int MaxSpawnedOnScreen = 10;
        [SerializeField]
        protected bool UseScaleTween = true;
        [SerializeField]
        protected float ScaleDelay = 0.5f;

        private int _id;
        private DummyTimer _timer;

        protected void Start()
        {
            _id = GetInstanceID();
            _timer = TimerManager.CreateAndStart(Spawn, SpawnDelay, false);
        }

        protected void OnDestroy()
        {
            _timer.Dispose();
        }

        private void Spawn()
        {
            if (IsLimitReached()
				|| TargetPrefab == null)
            {
                return;
            }

            // The timer is restarted only when a spawn goes ahead; the limit and missing-prefab
            // checks return before reaching it.
            _timer.Restart();

            GameObject go = Instantiate(TargetPrefab.gameObject);
            Transform targetTransform = go.transform;
            targetTransform.position = CachedTransform.position;
            go.GetComponent<Alien>().SpawnedBy = _id;

            if (!UseScaleTween)
            {
                return;
            }

            // The prefab's scale is saved before shrinking to zero, so the tween grows back to it
            // over ScaleDelay seconds.
            Vector3 scale = targetTransform.localScale;
            targetTransform.localScale = Vector3.zero;
            TweenScale.Begin(go, ScaleDelay, scale);
        }

        private bool IsLimitReached()
        {
            int alreadySpawnedAmount
                = FindObjectsOfType<Alien>()
                    .Count(alien => alien.SpawnedBy == _id);

            return alreadySpawnedAmount >= MaxSpawnedOnScreen;
        }
    }
}
