/*
 * Mutation that slows and toughens its host sphere and makes it explode in two cases. One is when
 * a non-neutral owner loses it; the other is when it touches a non-neutral sphere of another
 * owner. Each explosion loads a prefab from Resources, activates it at the sphere under its
 * parent, and plays a sound.
 */
using UnityEngine;

namespace Sylania
{
    public class MutationBomb : MutationBase
    {
        protected readonly string ExplosionPrefabName = "Prefabs/Mutations/Explosion";

        protected override string VisualPrefabName
        {
            get { return "Prefabs/Mutations/MutationBomb"; }
        }

        protected override void Initialize()
        {
            base.Initialize();

            var speedMod = new SpeedModification(
                GameSettings.MutationBombSpeedModification, 
                SpeedModification.ModificationType.Relative,
                SpeedModification.ManageMode.Managed,
                -1);
            this.HostSphere.AddSpeedModifier(speedMod);
            this.HostSphere.OwnerChangedSignal.AddListener(this.OnOwnerChange);
            this.HostSphere.OnSphereContactSignal.AddListener(this.OnSphereContact);
        }

        private void OnOwnerChange(OwnerData data)
        {
            if (data.OldOwnerIndex == Sphere.NeutralIdx)
            {
                return;
            }
            
            // The new owner's index is passed as the owner the explosion ignores.
            this.Explode(data.NewOwnerIndex);
        }

        private void OnSphereContact(Sphere otherSphere)
        {
            if (this.HostSphere.IsNetrualSphere()
                || otherSphere.IsNetrualSphere()
                || otherSphere.IsSameOwner(this.HostSphere.Owner))
            {
                return;
            }

            // On enemy contact, the host first takes 1000 damage and only then explodes.
            this.HostSphere.ApplyDamage(1000, true);

            this.Explode(-2);
        }

        private void Explode(int ignoreOwner)
        {
            GameObject prefab = Resources.Load<GameObject>(this.ExplosionPrefabName);
            GameObject go = Instantiate(prefab);
            go.transform.position = CachedTransform.position;

            var explosion = go.GetComponent<Explosion>(); 
			explosion.Activate(CachedTransform.parent, ignoreOwner);
			// Plays at full volume when the sphere's renderer is visible to a camera, half
			// otherwise.
			float vol = this.HostSphere.SphereRenderer.isVisible ? 1f : 0.5f;
			SoundPlayer.Instance.PlayExclusiveVolume ("BombExplosion", vol);
        }

        protected override void ApplyStatsBonus(Sphere sphere)
        {
            base.ApplyStatsBonus(sphere);
            // add some helth
			sphere.MaxHP = sphere.Hp = sphere.Hp * GameSettings.MutationBombHelthModification;
            sphere.InitHpBarProgress();
        }
    }
}
