/*
 * Grass that turns passable after being bumped and turns solid again later. A collision reported
 * by Trigger starts TriggerTimer; when it fires, TargetCollider becomes a trigger and
 * ColliderTimer starts. When that timer fires, the grass is marked ready. Update then restores the
 * solid collider on the first frame Detector touches nothing in TouchingMask.
 */
using UnityEngine;

namespace Sylania
{
    public class GrassTrigger : MonoBehaviour
    {
        public Collider2D Detector;
        [SerializeField]
        public LayerMask TouchingMask;
        
        [SerializeField]
        protected Collider2D TargetCollider;

        [SerializeField]
        protected EventTrigger Trigger;
        public float TriggerDelay = 2f;
        public float ColliderDelay = 5f;
        
        [SerializeField]
        protected ParticleSystem GrainParticle;

        protected DummyTimer TriggerTimer;
        protected DummyTimer ColliderTimer;
        protected bool ReadyToBecomeCollider;

        private void Start()
        {
            // Both timers are started only through Restart in the handlers below.
            this.TriggerTimer = TimerManager.Create(this.OnTriggerTimerFinish, this.TriggerDelay, false, false);
            this.ColliderTimer = TimerManager.Create(this.OnColliderTimerFinish, this.ColliderDelay, false, false);

			if (this.Trigger == null)
			{
				// Logs the object's name when Trigger is unassigned.
				Debug.LogErrorFormat("{0}", name);
			}
            this.Trigger.OnCollisionEnter2DSignal.AddListener(this.CollisionEnter2D);
        }

        private void SetCollidersToTrigger()
        {
            foreach (Collider2D trigger in transform.GetComponentsInChildren<Collider2D>())
            {
                trigger.isTrigger = true;
            }
        }

        void OnDestroy()
        {
            this.Trigger.OnCollisionEnter2DSignal.RemoveListener(this.CollisionEnter2D);
            this.TriggerTimer.Dispose();
            this.ColliderTimer.Dispose();
        }

        private void Update()
        {
            bool isTraveling = this.Detector.IsTouchingLayers((int) this.TouchingMask);
            
            // While Detector still touches the mask, the ready flag stays set and the check
            // repeats next frame.
            if (!this.ReadyToBecomeCollider || isTraveling)
            {
                return;
            }

            this.ReadyToBecomeCollider = false;
            this.TargetCollider.isTrigger = false;
        }

        private void OnColliderTimerFinish()
        {
            this.ReadyToBecomeCollider = true;
            // Stops the collider timer once it has fired, so it does not run again until the next
            // trigger cycle restarts it.
            this.ColliderTimer.Stop();
        }

        private void OnTriggerTimerFinish()
        {
            this.TargetCollider.isTrigger = true;

            this.ColliderTimer.Restart();
            this.TriggerTimer.Stop();
        }


        private void CollisionEnter2D(Collision2D col)
        {
            // Collisions during the TriggerTimer wait are ignored, so the countdown isn't
            // restarted.
            if (this.TriggerTimer.IsRunning)
            {
                return;
            }

            if (this.GrainParticle != null)
            {
                // Stopping before Play restarts the particle burst from its beginning, even if it
                // is still playing.
                this.GrainParticle.Stop();
                this.GrainParticle.Play();
            }

            // Clearing the flag cancels a pending return to solid until the whole cycle runs
            // again.
            this.ReadyToBecomeCollider = false;
            this.TriggerTimer.Restart();
        }
    }
}
