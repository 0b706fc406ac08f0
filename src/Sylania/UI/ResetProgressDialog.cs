/*
 * Yes/No dialog for wiping progress. Show opens it and binds both buttons, and confirming resets
 * UserSettings, closes the dialog and loads the main menu.
 */
namespace Sylania.UI
{
	public class ResetProgressDialog : BaseMenu
	{
        [UnityEngine.SerializeField]
        protected UIButton YesBtn;
        [UnityEngine.SerializeField]
        protected UIButton NoBtn;

        public void Show ()
		{
            this.OnShow();
            Initialize();
        }

        private void Initialize()
        {
            EventDelegate.Set(YesBtn.onClick, OnConfirm);
            EventDelegate.Set(NoBtn.onClick, OnDecline);
        }

        private void OnDecline()
        {
            Close();
        }

        private void OnConfirm()
        {
            UserSettings.Instance.Reset();
            Close();
            Utils.LoadMainMenu();
        }

        /// <summary>
        /// Close only reverses both tweens without calling base.Close, and OnReverseTweenFinished
        /// is overridden to do nothing, so neither base implementation runs.
        /// </summary>
        public override void Close()
	    {
            PosTween.PlayReverse();
            AlphaTween.PlayReverse();
        }

        protected override void OnReverseTweenFinished()
        {
        }
    }
}
