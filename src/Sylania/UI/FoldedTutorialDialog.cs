/*
 * Builds a tutorial viewer from Slides. On show it creates one button per slide from BtnSample in
 * the grid, highlights the first, and displays that slide's texture and labels. Clicking a section
 * restarts the frame tweens and moves the highlight, and SwitchFrame shows the slide whose button
 * was last selected. Slide texture names must parse as integers, since both the button labels and
 * the text keys are derived from them.
 */
using System.Linq;
using UnityEngine;

namespace Sylania.UI
{
    public class FoldedTutorialDialog : FoldedDialog
    {
        /// <summary>
        /// Near-transparent white used to fade out the previously selected button.
        /// </summary>
        readonly Color _deselectedColor = new Color(1, 1, 1, 0.01f);

        #region Inspector Fields

        [SerializeField]
        protected SlideData[] Slides;

        [SerializeField]
        protected GameObject BtnSample;

        [SerializeField]
        protected UIGrid Grid;
        
        [SerializeField]
        protected UITexture Frame;

        [SerializeField]
        protected UILocalize MajorLabel, MinorLabel;

        [SerializeField]
        protected string HighlightSpriteName;

        #endregion
        string _keySuffix = string.Empty;

        UIButton _lastClicked;
        UITweener[] _transitionTweens;
        
        #region Tutorial Logic

        protected override void OnShow()
        {
            base.OnShow();

            // Set before InitSlides and SwitchFrame run, so the buttons and the first slide use
            // the same "_PC" keys as later switches.
            _keySuffix = "_PC";

            _transitionTweens = Frame.GetComponents<UITweener>();
            InitSlides();
            SelectButton(Slides[0].Button);
            SwitchFrame();
        }

        void InitSlides()
        {
            const int pcTag = 11;
            for (int i = 0; i < Slides.Length; i++)
            {
                var child = NGUITools.AddChild(Grid.gameObject, BtnSample);
                child.SetActive(true);
                child.name = "Slide" + i;

                var localize = child.GetComponent<UILocalize>();
                // A texture named "5" gives index 4 and, with the "_PC" suffix, the key
                // "TutorialMajor4_PC"; a non-numeric name throws from int.Parse.
                var idx = int.Parse(Slides[i].Texture.name) - 1;
                localize.key = "TutorialMajor" + idx + _keySuffix;
                localize.SendMessage("OnLocalize");

                // For indices of 11 and up, the UILocalize is disabled after its first OnLocalize
                // so it stops re-applying its key, and a number based on the slide position is
                // appended to the label; e.g. slide position 9 appends "1".
                if (idx >= pcTag)
                {
                    localize.enabled = false;
                    child.GetComponent<UILabel>().text += (i + 3 - pcTag).ToString();
                }

                // The button is written back into the array element so that SelectButton and
                // SwitchFrame can match slides by button.
                Slides[i].Button = child.GetComponentInChildren<UIButton>();
            }

            Grid.Reposition();
        }

        public void OnSectionClick(UIButton btn)
        {
            // Clears the old highlight sprite here; SelectButton then fades the old button's
            // color.
            if (_lastClicked)
                _lastClicked.normalSprite = string.Empty;

            // Restarting every tween on the frame from the beginning replays the transition on
            // each click.
            foreach (var tween in _transitionTweens)
            {
                tween.ResetToBeginning();
                tween.PlayForward();
            }

            Frame.color = Color.white;

            SelectButton(btn);
        }

        /// <summary>
        /// Keeps one highlighted button: the previous one is faded to _deselectedColor, and the new
        /// one is set white with HighlightSpriteName and remembered in _lastClicked.
        /// </summary>
        void SelectButton(UIButton btn)
        {
            if (_lastClicked)
                _lastClicked.defaultColor = _deselectedColor;
            btn.defaultColor = Color.white;
            btn.normalSprite = HighlightSpriteName;
            _lastClicked = btn;
        }

        public void SwitchFrame()
        {
            // Expects _lastClicked to belong to one of the slides; otherwise slide has no texture and
            // Texture.name fails.
            var slide = Slides.FirstOrDefault(d => d.Button == _lastClicked);
            Frame.mainTexture = slide.Texture;
            Localize(int.Parse(slide.Texture.name) - 1);
        }

        /// <summary>
        /// Both labels get keys built from the same index and suffix, e.g. idx 4 gives
        /// "TutorialMajor4_PC" and "TutorialMinor4_PC", and OnLocalize is resent so the text
        /// updates at once.
        /// </summary>
        void Localize(int idx)
        {
            var key = "TutorialMajor" + idx + _keySuffix;
            MajorLabel.key = key;
            MajorLabel.SendMessage("OnLocalize");

            key = "TutorialMinor" + idx + _keySuffix;
            MinorLabel.key = key;
            MinorLabel.SendMessage("OnLocalize");
        }
        #endregion

        /// <summary>
        /// Serialized so slides can be set in the Inspector; Button is overwritten by InitSlides
        /// each time the dialog is shown.
        /// </summary>
        [System.Serializable]
        protected struct SlideData
        {
            public Texture2D Texture;
            public UIButton Button;
        }
    }
}
