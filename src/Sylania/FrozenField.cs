/*
 * A frozen field that starts in Freeze mode and scales its core and fog particles to size times
 * ParticlesScale. After DelayForCollider seconds it schedules a switch to Slow mode 0.1 seconds
 * later. Disabling the component destroys the object and disposes the delay timer.
 */
using UnityEngine;

namespace Sylania
{
    public class FrozenField : FrozenFieldBase
    {
        [SerializeField] protected ParticleSystem Core;
        [SerializeField] protected ParticleSystem Fog;

        DummyTimer _timer;

        public override void Initialize(float size)
        {
            base.Initialize(size);

            if (Core)
            {
                // With size 4 and ParticlesScale 2.5 the start size becomes 10.
                Core.startSize = size * ParticlesScale;
            }
            
            if (Fog)
            {
                Fog.startSize = size * ParticlesScale;
            }
            
            Mode = FlowMode.Freeze;

            _timer = TimerManager.CreateAndStart(CheckCollision, DelayForCollider, true);
        }

        void CheckCollision()
        {
            TimerManager.CreateAndStart(() => { Mode = FlowMode.Slow; }, 0.1f, true);
        }

        protected virtual void OnDisable()
        {
            Destroy(gameObject);
            
            if (_timer != null)
                _timer.Dispose();
        }
    }
}
