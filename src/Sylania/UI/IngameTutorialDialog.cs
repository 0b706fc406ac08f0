/*
 * Pauses the game while an in-game tutorial runs and resumes it once the tutorial reports it has
 * finished. Until then Close is ignored; afterwards Close records that the tutorial was shown,
 * saves and restores time.
 */
using UnityEngine;

namespace Sylania.UI
{
    public class IngameTutorialDialog : BaseMenu
    {

        protected bool IsComplete;


        void Start()
        {
            OnShow();
        }


        protected override void OnShow()
        {
            TimeController.FreezeTime();
            base.OnShow();

            TutorialControllerBase.OnFinished.AddOnce(OnSlidesFinished);
        }

        void OnSlidesFinished()
        {
            IsComplete = true;
            Close();
        }

        public override void Close()
        {
            if (!IsComplete)
                return;

            // make known the player has passed tutorial for the first time
            UserSettings.Instance.TutorShown = true;
            UserSettings.Instance.Save();

            TimeController.NormalizeTime();
            base.Close();
        }
    }
}
