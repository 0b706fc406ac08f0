/*
 * Trap that holds one captive. The first sphere or bomb to enter is pulled to its center at high
 * speed, set to ignore other move orders and made kinematic. The trap then tweens its own scale to
 * fit the captive. For a sphere, it also listens to the upgrade signal so it rescales when the
 * sphere upgrades. Once filled, it ignores every later entry.
 */
using UnityEngine;

namespace Sylania
{
    public class StaticTrap : BaseObject
    {
        protected bool IsEmpty = true;
        [SerializeField] protected float PullSpeedBonus = 2f;

        [SerializeField] protected float ScaleOffset;
        
        [SerializeField] protected float ResizeDuration = 0.25f;
        protected GoTween ScaleTween;
        protected ScaleTweenProperty ScaleProperty = new ScaleTweenProperty(Vector3.one, false);
        void Awake()
        {
            // Awake overwrites the inspector value, so after Awake PullSpeedBonus is 240.
            PullSpeedBonus = 240f;
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            if (!IsEmpty)
                return;

            if (other.tag == "Sphere")
            {
                // Only spheres get this hook; nothing here removes it.
                other.GetComponent<Sphere>().OnUpgradeSignal.AddListener(Resize);
            }
            else if (other.tag != "Bomb")
                return;
            
            
            SceneElementBase se = other.GetComponent<SceneElementBase>();
            se.InTrap = true;
            se.SetSpeedModifier(PullSpeedBonus);
            se.SendMove(CachedTransform, true);
            se.IgnoreMoveCommands = true;
            se.SetKinematicPhysics();

            IsEmpty = false;
                     
            CreateTween();
            Resize(se);
            
            RollingObject ro = other.GetComponent<RollingObject>();
            if (ro)
                ro.enabled = false;
        }

        void CreateTween()
        {
            ScaleTween = new GoTween(CachedTransform, ResizeDuration, new GoTweenConfig() { easeType = GoEaseType.QuadInOut });
            // Kept after completion so Resize can restart it on each upgrade.
            ScaleTween.autoRemoveOnComplete = false;
            ScaleTween.addTweenProperty(ScaleProperty);
            ScaleTween.pause();
            Go.addTween(ScaleTween);
        }
        
        void Resize(SceneElementBase sphere)
        {
            float sphereRadius = sphere.CachedCollider.radius;
            // The trap radius comes from the first child's CircleCollider2D, which must exist.
            float trapRadius = CachedTransform.GetChild(0).gameObject.GetComponent<CircleCollider2D>().radius;
            
            // Example: a sphere radius of 1, a trap radius of 2 and ScaleOffset 0.1 give a scale
            // of 0.6.
            float scale = sphereRadius / trapRadius + ScaleOffset;
            ScaleProperty.resetWithNewEndValue(Vector3.one * scale);
            ScaleTween.restart(true);
        }

    }
}
