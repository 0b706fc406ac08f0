/*
 * Boss spawner that, while enabled, fires a timer every Delay seconds and instantiates Target at
 * its own position. If the copy has a SlimeCloud, it passes the boss index to it. Owner changes
 * restart or stop the timer. Subclasses override OnTimerFinish and Spawn to change what each tick
 * does.
 */
using UnityEngine;

namespace Sylania
{
    public class SlimeSpawner : BossSpawnerBase
    {
        [SerializeField] protected float Delay;
        [SerializeField] protected GameObject Target;

        protected DummyTimer Timer;
        
        protected override void Start()
        {
            // Created before base.Start because base.Start triggers OnOwnerChange, which restarts
            // or stops Timer.
            Timer = TimerManager.CreateAndStart(OnTimerFinish, Delay, false);
            
            base.Start();
        }

        protected override void OnOwnerChange(OwnerData data)
        {
            base.OnOwnerChange(data);

            if (enabled)
            {
                Timer.Restart();
            }
            else
            {
                Timer.Stop();
            }
        }

        protected virtual void OnTimerFinish()
        {
            // Restarting on each tick makes the timer repeat.
            Timer.Restart();
            
            Spawn();
        }

        void OnDestroy()
        {
            Timer.Dispose();
        }

        protected virtual void Spawn()
        {
            SlimeCloud cloud = Instantiate(Target, CachedTransform.position, Quaternion.identity).GetComponent<SlimeCloud>();
            if (cloud)
            {
                cloud.Initialize(BossAiIdx);
            }
        }
    }
}
