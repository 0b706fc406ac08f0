/*
 * Tutorial prompt: Show hides the main panel, and accepting closes the prompt, re-enables
 * MenuManager input and loads the tutorial.
 */
using Sylania;

namespace Sylania.UI
{
    public class TutorialDialog : BaseMenu
	{
	    public void OnAccept()
	    {
	        Close();
            MenuManager.InputEnabled = true;
            Utils.LoadTutorial();
	    }

        public void Show()
        {
            MainPanelView.Instance.Hide();
            OnShow();
        }
    }
}
