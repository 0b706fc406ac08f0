/*
 * Pause menu built on BaseMenu. Show runs OnShow, activates the object and calls
 * TouchSelector.Abort, and Resume only closes the menu. The restart and tutorial buttons each
 * close the current sub-dialog, select their own button and open a child dialog anchored to that
 * button's transform. A confirmed exit loads the main menu.
 */
using UnityEngine;

namespace Sylania.UI
{
	public class PauseDialog : BaseMenu
	{
        [SerializeField]
        protected UIButton RestartBtn;
        [SerializeField]
        protected UIButton TutorialBtn;
        [SerializeField]
        protected GameObject MobileMenuBtnGO;


        public void Show ()
		{
			OnShow ();
			gameObject.SetActive (true);
		    TouchSelector.Abort();
		}

		public void Resume()
		{
			Close();
		}

	    public void Restart()
	    {
            CloseCurrent();
            Select(RestartBtn);
	        this.ShowDialog<YesNoDialog>(GUIElements.YesNoPanel)
                .Show(RestartBtn.transform, OnRestartConfirmed, null);
	    }

	    private void OnRestartConfirmed()
	    {
	        Close();
            Utils.RestartLevel();
	    }

	    protected override void OnExitConfirmed()
	    {
            Utils.LoadMainMenu();
	    }

        public void OnTutorialRequested()
        {
            CloseCurrent();
            Select(TutorialBtn);
            // The second argument is 0 here, while SettingsDialog passes a value scaled by the UI
            // root.
            this.ShowDialog<FoldedTutorialDialog>(GUIElements.FoldedTutorialPanel)
                .Show(TutorialBtn.transform, 0f);
        }
    }
}
