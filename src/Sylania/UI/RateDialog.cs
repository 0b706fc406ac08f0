/*
 * Rating prompt that freezes time and hides the main panel on Start, then records and saves that
 * it was shown. Rating and exiting both go through Close, which restores time and the panel before
 * the base close.
 */
namespace Sylania.UI {
    public class RateDialog : BaseMenu {
        private void Start() {
            this.OnShow();
            TimeController.FreezeTime();
            MainPanelView.Instance.Hide();
            UserSettings.Instance.RateDialogShown = true;
            UserSettings.Instance.Save();
        }

        public void OnRateClick() {
            SteamWrapper.OpenRecommend();
            this.Close();
        }

        public override void OnExitClick() {
            this.Close();
        }

        public override void Close() {
            TimeController.NormalizeTime();
            MainPanelView.Instance.Show();
            base.Close();
        }
    }
}
