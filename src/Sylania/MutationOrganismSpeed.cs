/*
 * Mutation that adds a managed relative speed modifier from GameSettings to its host sphere once.
 * This happens after the base setup has attached the visual and applied the level scale.
 */
using UnityEngine;

namespace Sylania
{
    public class MutationOrganismSpeed : MutationBase
    {
        protected override string VisualPrefabName
        {
            get { return "Prefabs/Mutations/MutationOrganismSpeed"; }
        }

        protected override void Initialize()
        {
            base.Initialize();

            var speedMod = new SpeedModification(
                GameSettings.MutationOrganismSpeedModification,
                SpeedModification.ModificationType.Relative,
                SpeedModification.ManageMode.Managed,
                -1);
            HostSphere.AddSpeedModifier(speedMod);
        }
    }
}
