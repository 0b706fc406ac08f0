/*
 * Rating prompt without BaseMenu that records the player's choice as a string under the ShowRate
 * PlayerPrefs key. Start turns MenuManager input off. Accept, decline, later and Escape each write
 * a value and end in CloseRate, which restores time, hides the panel and turns input back on.
 */
using UnityEngine;

namespace Sylania.UI
{
    public class RateDialogView : MonoBehaviour
    {
        [SerializeField]
        protected UIButton AcceptBtn;

        [SerializeField]
        protected UIButton DeclineBtn;

        [SerializeField]
        protected UIButton LaterBtn;

        protected string RateUrl = "";
        private const string ShowRate = "ShowRate";

        private void Start()
        {
            MenuManager.InputEnabled = false;
            Initialize();
        }

        private void Initialize()
        {
            // With no RateUrl there is nothing to open, so the prompt stores Rated and closes
            // without freezing time or wiring buttons.
            if (string.IsNullOrEmpty(RateUrl))
            {
                PlayerPrefs.SetString(ShowRate, "Rated");
                CloseRate();
                return;
            }

            TimeController.FreezeTime();
            EventDelegate.Add(AcceptBtn.onClick, OnAcceptPress);
            EventDelegate.Add(DeclineBtn.onClick, OnDeclinePress);
            EventDelegate.Add(LaterBtn.onClick, OnLaterPress);
        }

        private void OnAcceptPress()
        {
            Rate();
        }

        private void OnDeclinePress()
        {
            DeclineRate();
        }

        private void OnLaterPress()
        {
            RateLater();
        }

        private void RateLater()
        {
            PlayerPrefs.SetString(ShowRate, "later");
            CloseRate();
        }

        private void DeclineRate()
        {
            // Declining stores declinedOnce only when MaxOriginalPassedSphereIndex is 2 through 6.
            // For example, 4 gives declinedOnce, while 1 or 7 gives false.
            var val = MenuManager.MaxOriginalPassedSphereIndex >= 2 && MenuManager.MaxOriginalPassedSphereIndex < 7 ? "declinedOnce" : "false";
            PlayerPrefs.SetString(ShowRate, val);
            CloseRate();
        }

        private void Rate()
        {
            PlayerPrefs.SetString(ShowRate, "Rated");
            // The panel is closed and input restored before the URL is opened.
            CloseRate();
            Application.OpenURL(RateUrl);
        }

        private void CloseRate()
        {
            TimeController.NormalizeTime();
            gameObject.SetActive(false);
            MenuManager.InputEnabled = true;
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                HandleEscapeBtn();
            }
        }

        private void HandleEscapeBtn()
        {
            RateLater();
        }
    }
}
