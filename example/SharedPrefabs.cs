// Prefabs both the menu and the levels open: the yes/no confirmation.
using Sylania.UI;
using UnityEngine;

namespace Example
{
    public static partial class Scenes
    {
        static partial void RegisterSharedPrefabs()
        {
            var go = LevelKit.Dialog(GUIElements.YesNoPanel.ToString());
            var dialog = LevelKit.Add<YesNoDialog>(go);
            var container = Kit.Go("Container", go);
            LevelKit.Set(dialog, "Container", container.transform);
            Kit.Label(container, "Label", "AreYouSureLabel");
            LevelKit.Buttons(container, dialog, "Yes", "OnYesPressed", "No", "OnNoPressed");
            Engine.RegisterResource("Prefabs/UI/" + GUIElements.YesNoPanel, go);
        }
    }
}
