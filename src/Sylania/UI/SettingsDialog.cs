/*
 * Settings menu on BaseMenu that runs a caller-supplied callback after each close. It opens the
 * folded tutorial from its tutorial button and quits the application on a confirmed exit.
 */
namespace Sylania.UI
{
	public class SettingsDialog : BaseMenu
	{
		[UnityEngine.SerializeField]
        protected UIButton TutroialBtn;
		protected EventDelegate.Callback OnClose;

        public void Show (EventDelegate.Callback onClose)
		{
			OnShow ();
            OnClose = onClose;
            gameObject.SetActive (true);
		}

        public void OnTutorialClick()
        {
            CloseCurrent();
            Select(TutroialBtn);
            // The offset is -150 times the first UIRoot's y scale; a scale of 0.5 gives -75.
            this.ShowDialog<FoldedTutorialDialog>(GUIElements.FoldedTutorialPanel)
                .Show(TutroialBtn.transform, -150f * UIRoot.list[0].transform.localScale.y);
        }

        protected override void OnExitConfirmed()
	    {
	        UnityEngine.Application.Quit();
	    }

	    public override void Close()
	    {
	        base.Close();
	        if (OnClose != null)
	        {
	            OnClose();
	        }
	    }
	}
}
