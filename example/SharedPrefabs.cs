// The confirmation dialog (YesNoPanel) that the menu's and the levels' dialogs open beside a button.
using Sylania.UI;
using UnityEngine;

namespace Example
{
    public static partial class Scenes
    {
        static partial void RegisterSharedPrefabs()
        {
            GameObject c;
            var dialog = MenuKit.Prefab<YesNoDialog>(GUIElements.YesNoPanel, out c);
            Kit.Label(c, "Question", "AreYouSure");
            MenuKit.Btn(c, "Yes", dialog, "OnYesPressed");
            MenuKit.Btn(c, "No", dialog, "OnNoPressed");
        }
    }
}
