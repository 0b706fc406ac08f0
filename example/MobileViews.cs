// The views of the game's touch-device build, placed in the scenes inactive as their prefabs are:
// in the menu the mobile store (MainPanelView.ShowMobileStore, from the mobile store button) and
// the rate-the-app view; in a level the simple pause view with its confirmation. The game hides
// the mobile store and mobile menu buttons on this build.
using Sylania.UI;
using UnityEngine;

namespace Example
{
    public static partial class Scenes
    {
        static void MobileMenuViews(GameObject root, MainPanelView view)
        {
            var dialogs = root.transform.Find("UIDialogs").gameObject;
            var go = Kit.Go("MobileStoreDialog", dialogs);
            var store = MenuKit.Dialog<MobileStoreDialog>(go);
            var scroll = Kit.Add<UIScrollView>(Kit.Go("Items", go));
            scroll.verticalScrollBar = Kit.Add<UIScrollBar>(Kit.Go("ScrollBar", go));
            scroll.verticalScrollBar.value = 0;
            Kit.Set(store, "_scrollView", scroll);
            foreach (var name in new[] { "ScrollUp", "ScrollDown", "Close" })
                MenuKit.Btn(go, name, store, name);
            go.SetActive(false);
            Kit.Set(view, "MobileStoreDialog", store);
            MenuKit.Btn(view.transform.Find("MobileStore").gameObject, "Btn", view, "ShowMobileStore");

            var rate = Kit.Go("RateDialogView", dialogs);
            Kit.Label(rate, "Question", "RateAppQuestion");
            Kit.Set(Kit.Add<RateDialogView>(rate), "AcceptBtn", MenuKit.Btn(rate, "Rate"), "DeclineBtn", MenuKit.Btn(rate, "No"),
                "LaterBtn", MenuKit.Btn(rate, "Later"));
            rate.SetActive(false);
        }

        /// <summary>The simple pause view (Resume, Quit, Sound, Music) and the confirmation its Quit asks.</summary>
        public static void MobilePause(GameObject dialogs)
        {
            var confirm = Kit.Go("ConfirmDialogView", dialogs);
            Kit.Label(confirm, "Question", "AreYouSure");
            var view = Kit.Set(Kit.Add<ConfirmDialogView>(confirm), "AcceptBtn", MenuKit.Btn(confirm, "Yes"), "DeclineBtn", MenuKit.Btn(confirm, "No"));
            confirm.SetActive(false);
            var pause = Kit.Go("PauseDialogView", dialogs);
            Kit.Set(Kit.Add<PauseDialogView>(pause), "ResumeBtn", MenuKit.Btn(pause, "Resume"), "QuitBtn", MenuKit.Btn(pause, "Quit"),
                "SoundBtn", MenuKit.Btn(pause, "Sound"), "MusicBtn", MenuKit.Btn(pause, "Music"), "ConfirmDialog", view);
            pause.SetActive(false);
        }
    }
}
