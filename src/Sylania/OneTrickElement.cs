/*
 * Damageable bouncing element with integer health. ApplyDamage truncates damage to an int. Each
 * Point hit that passes the layer mask kills the point and costs one health. At zero health a
 * 0.1-second shrink tween starts; when it completes, the death effect is activated under the same
 * parent and the object is destroyed. Collisions with spheres or bombs slow the element briefly in
 * the cases OnSphereHit allows. Start sets dynamic physics, speed settings from GameSettings, and
 * MaxHealth from the inspector Health.
 */
using System.Linq;
using UnityEngine;

namespace Sylania
{
    public class OneTrickElement : Bouncer, IAttackable
    {
        [SerializeField] public BaseIndicator HealthIndicator;
            
        [SerializeField] public int Health = 15;
        [SerializeField] public GameObject DeathEffect;
        [SerializeField] protected string DeathSound;
        [SerializeField] protected LayerMask IgnoreDamageMask;
        
        protected GoTween ScaleTween;
        protected ScaleTweenProperty ScaleProperty = new ScaleTweenProperty(Vector3.one, false);
        
        protected int MaxHealth = 15;
        protected MoveLooker _moveLooker;
        protected RandomMover _randomMover;
        
        public Transform GetTransform()
        {
            return CachedTransform;
        }
        
        public bool IsSameOwner(int id)
        {
            // Returns false for every id.
            return false;
        }
        
        public void ApplyDamage(float dmg, bool checkConnections = true)
        {
            if (CachedTransform != null)
            {         
                // The fraction is lost in the int cast: 2.9 damage removes 2 health. Nothing
                // happens once CachedTransform is null.
                ChangeHealth(Health - (int)dmg); 
            }
        }

        protected override void Start()
        {
            _moveLooker = GetComponent<MoveLooker>();
            _randomMover = GetComponent<RandomMover>();

            base.Start();
            
            SetDynamicPhysics();

            _acceleration = GameSettings.ConqueredSphereAcceleration;
            _distanceDeacceleration = GameSettings.ConqueredSphereDistanceDeacceleration;
            
            // MaxHealth is taken from Health at Start, so the indicator reads 1 at full health.
            MaxHealth = Health;

            if (HealthIndicator)
                HealthIndicator.InitProgress(1f);
        }

        protected virtual void FixedUpdate()
        {
            Move();
        }

        public virtual void OnCollisionEnter2D(Collision2D col)
        {
            OnMove = false;
            
            if (col.gameObject.CompareTag("Obstacle")) return;

            if (col.gameObject.CompareTag("Sphere") || col.gameObject.CompareTag("Bomb"))
            {
                if (Utils.IsMainMenu()) return;

                Sphere sphere = col.gameObject.GetComponent<Sphere>();
                if (sphere)
                    OnSphereHit(sphere);
            }
        }

        public virtual void OnPointHit(Point point)
        {           
            if (!point) return;
            // Points on a layer included in IgnoreDamageMask are left alone: no kill and no health
            // loss.
            if ((IgnoreDamageMask & (1 << point.gameObject.layer)) != 0) return;
            
            point.Kill(true);
            DecHealth();
        }

        protected virtual void OnSphereHit(Sphere otherSphere)
        {
            // When reached from OnCollisionEnter2D, OnMove has just been cleared, so there the
            // slowdown is skipped whenever the other sphere is moving.
            if (otherSphere.IsPlayerSphere() || !OnMove)
            {
                if (otherSphere.OnMove)
                    return;
            }

            AddSpeedModifier(new SpeedModification(0.75f, SpeedModification.ModificationType.Relative, SpeedModification.ManageMode.Timer, 0.5f));
        }

        protected virtual void ChangeHealth(int newHealth)
        {
            // Health is clamped at 0. Explode runs once: later hits find its shrink tween made.
            Health = Mathf.Max(newHealth, 0);
            if (Health <= 0f && ScaleTween == null)
            {
                Explode();
            }

            if (!HealthIndicator)
                    return;

            HealthIndicator.Show();
            // Example: Health 6 of MaxHealth 15 shows 0.4. The float cast avoids integer division,
            // which would give 0.
            HealthIndicator.SetProgress((float)Health / MaxHealth);
        }

        protected virtual void DecHealth()
        {
            ChangeHealth(Health - 1);
        }

        public virtual void Explode()
        {
            CreateTween();
            ScaleTween.play();
            
            if (string.IsNullOrEmpty(DeathSound))
                return;
            
            // Deaths off screen play the sound at half volume.
            float vol = GetComponent<Renderer>().isVisible ? 1f : 0.5f;
            SoundPlayer.Instance.PlayExclusiveVolume(DeathSound, vol);
        }

        void CreateTween()
        {
            ScaleTween = new GoTween(CachedTransform, 0.1f, new GoTweenConfig() { easeType = GoEaseType.QuadInOut });
            ScaleTween.addTweenProperty(ScaleProperty);

            // Built paused with end value Vector3.one * 0.1. Explode plays it, and completion
            // calls OnSizeDownComplete.
            ScaleProperty.resetWithNewEndValue(Vector3.one * 0.1f);
            
            ScaleTween.pause();
            ScaleTween.setOnCompleteHandler(OnSizeDownComplete);
            Go.addTween(ScaleTween);
        }

        protected virtual void OnSizeDownComplete(AbstractGoTween obj)
        {
            if (DeathEffect)
            {
                // The death effect is reparented to this object's parent before activation, so it
                // is not destroyed by Kill if it was a child of this object.
                DeathEffect.transform.parent = CachedTransform.parent;
                DeathEffect.SetActive(true);
            }

            Kill();
        }

        protected virtual void Kill()
        {
            Destroy(gameObject);
        }
    }
}
