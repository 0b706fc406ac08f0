/*
 * Mutation that adds a relative speed modifier from GameSettings to every point spawned by the
 * host sphere's spawner after initialization. The modifier is managed rather than timed and passes
 * -1 as its duration argument.
 */
namespace Sylania
{
    public class MutationAntibodiesSpeed : MutationBase
    {
        protected override string VisualPrefabName
        {
            get { return "Prefabs/Mutations/MutationAntibodiesSpeed"; }
        }

        protected override void Initialize()
        {
            base.Initialize();
            HostSphere.spawner.OnPointSpawnedSignal.AddListener(OnPointSpawn);
        }

        private static void OnPointSpawn(Point point)
        {
            var speedMod = new SpeedModification(
                GameSettings.MutationAntibodiesSpeedModificator,
                SpeedModification.ModificationType.Relative,
                SpeedModification.ManageMode.Managed,
                -1);
            point.AddSpeedModifier(speedMod);
        }
    }
}
