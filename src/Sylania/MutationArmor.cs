/*
 * Mutation that slows its host sphere with a managed relative speed modifier. Each time stats are
 * applied, it multiplies the sphere's current HP by a GameSettings factor and sets MaxHP to the
 * same value; for example, Hp 10 with factor 1.5 gives 15 for both.
 */
namespace Sylania
{
    public class MutationArmor : MutationBase
    {
        protected override string VisualPrefabName
        {
            get { return "Prefabs/Mutations/MutationArmor"; }
        }

        protected override void Initialize()
        {
            base.Initialize();
            var speedMod = new SpeedModification(GameSettings.MutationArmorSpeedModification, SpeedModification.ModificationType.Relative, SpeedModification.ManageMode.Managed, -1);
            this.HostSphere.AddSpeedModifier(speedMod);
        }

        protected override void ApplyStatsBonus(Sphere sphere)
        {
            base.ApplyStatsBonus(sphere);
            // add some helth
			sphere.MaxHP = sphere.Hp = sphere.Hp * GameSettings.MutationArmorHelthModification;
            sphere.InitHpBarProgress();
        }
    }
}
