/*
 * Damaging cloud that tracks each valid target inside its trigger with its own timer in Contacts.
 * Points get a single timer of random length between PointDestructionDelay.x and .y, which deals
 * 100 damage if they are still inside. Spheres and aliens get a one-second timer that restarts
 * itself and deals SphereDamage each tick, sparing neutral spheres. Leaving disposes the target's
 * timer, and non-looping clouds destroy themselves once their particles have expired.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Sylania
{
    public class SlimeCloud : BaseObject
    {
        [Tooltip("Seconds")]
        [SerializeField] protected Vector2 PointDestructionDelay;
        [Tooltip("Per second")]
        [SerializeField] protected int SphereDamage;
        [Tooltip("By default attack everyone")]
        [SerializeField] protected int OwnerIdx = -1;
        /// <summary>
        /// Tags that are considered at all. GetTarget then drops targets for which
        /// IsSameOwner(OwnerIdx) is true.
        /// </summary>
        [SerializeField] protected string[] ValidTags = { "Sphere", "Point", "Alien" };

        /// <summary>
        /// Keyed by target; entries are removed on exit or when a point's timer fires.
        /// </summary>
        protected Dictionary<IAttackable, DummyTimer> Contacts = new Dictionary<IAttackable, DummyTimer>();

        private DummyTimer _destructionTimer;

        public void Initialize(int owner)
        {
            OwnerIdx = owner;

            ParticleSystem ps = GetComponent<ParticleSystem>();

            // Looping clouds never self-destruct. With duration 5 and start lifetime 2, a
            // non-looping cloud is destroyed after 7 seconds, when its last emitted particle has
            // expired.
            if (!ps.loop)
            {
                _destructionTimer = TimerManager.CreateAndStart(() => Destroy(gameObject),
                    ps.duration + ps.startLifetime, true);
            }
        }

        void OnDestroy()
        {
            // Disposes every contact timer and then the destruction timer when the cloud goes
            // away.
            foreach (KeyValuePair<IAttackable, DummyTimer> pair in Contacts)
            {
                pair.Value.Dispose();
            }
            
            Contacts.Clear();

            if (_destructionTimer != null)
                _destructionTimer.Dispose();
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            IAttackable attackable = GetTarget(other);

            if (attackable == null) return;

            string otherTag = other.tag;
            
            if (otherTag == "Point")
            {
                Contacts.Add(attackable, TimerManager.CreateAndStart(() => OnPointTimerFinished(attackable), 
                    Random.Range(PointDestructionDelay.x, PointDestructionDelay.y), true));
            }
            else if (otherTag == "Sphere" || otherTag == "Alien")
            {
                Contacts.Add(attackable, TimerManager.CreateAndStart(() => OnSphereTimerFinished(attackable), 1, false));
            }
        }

        void OnSphereTimerFinished(IAttackable attackable)
        {
            // A tick is ignored once the target has left Contacts.
            if (!Contacts.ContainsKey(attackable)) return;
            
            // Restarting before the neutral check keeps the one-second cadence running for neutral
            // spheres too.
            Contacts[attackable].Restart();

            Sphere sphere = attackable as Sphere;
            
            if (sphere != null && sphere.IsNetrualSphere())
            {
                return;
            }

            // The timer fires once a second, so damage per second equals SphereDamage.
            attackable?.ApplyDamage(SphereDamage, true);
        }

        void OnPointTimerFinished(IAttackable attackable)
        {
            if (!Contacts.ContainsKey(attackable)) return;
            
            // Removed before damage, so each point is hit at most once.
            Contacts.Remove(attackable);
            attackable.ApplyDamage(100, true);
        }

        protected virtual void OnTriggerExit2D(Collider2D other)
        {
            IAttackable attackable = GetTarget(other);
            
            if (attackable == null || !Contacts.ContainsKey(attackable)) return;
            
            Contacts[attackable].Dispose();
            Contacts.Remove(attackable);
        }

        /// <summary>
        /// Returns null for tags outside ValidTags, for components that are not IAttackable, and
        /// for targets that share OwnerIdx.
        /// </summary>
        IAttackable GetTarget(Collider2D other)
        {
            string otherTag = other.tag;

            if (!ValidTags.Contains(otherTag)) return null;

            SceneElementBase element = other.GetComponent<SceneElementBase>();
            IAttackable result = element as IAttackable;

            if (result == null || result.IsSameOwner(OwnerIdx)) return null;

            return result;
        }
    }
}
