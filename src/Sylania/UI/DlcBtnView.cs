/*
 * Shows the DLC store button only while some DLC is still unowned, wires its click to open the DLC
 * list, and restarts the application once a DLC install is reported.
 */
using UnityEngine;

namespace Sylania.UI
{
    public class DlcBtnView : MonoBehaviour
    {
        protected void Start()
        {
            ValidateVisibility();

            // Subscribes even when the button was just hidden, so a reported install still
            // restarts the application; OnDestroy removes the listener.
            SubscribeToDlcPurchase();

            if (!gameObject.activeSelf)
            {
                return;
            }

            SetupBtn();
        }

        private void ValidateVisibility()
        {
            gameObject.SetActive(!SteamWrapper.IsAllDlcPurchased());
        }

        private static void SubscribeToDlcPurchase()
        {
            SteamWrapper.OnDlcInstalledSignal.AddListener(OnDlcInstalled);
        }

        private static void OnDlcInstalled()
        {
            Utils.RestartApplication();
        }

        private void SetupBtn()
        {
            EventDelegate.Set(GetComponentInChildren<UIButton>().onClick, SteamWrapper.OpenDlcList);
        }

        private void OnDestroy()
        {
            SteamWrapper.OnDlcInstalledSignal.RemoveListener(OnDlcInstalled);
        }
    }
}
