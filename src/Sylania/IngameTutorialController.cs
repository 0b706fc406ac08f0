/*
 * Runs the in-game tutorial slide show. Start turns off the evolution-label handling and shows the
 * first slide, and ShowSingle chooses which slides to show. OnClick maps each slide's numeric name
 * to its text index before the base class swaps the texture and labels. StartTransition replays
 * the texture's tweens between slides, or finishes the show once every slide has been passed.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Sylania
{
    public class IngameTutorialController : TutorialControllerBase
    {
        [SerializeField] protected UILabel FramesCounterLabel;
        [SerializeField] protected Texture2D[] SingleSlides;

        private UITweener[] _transitionTweens;

        protected void Start()
        {
            ProcessSpecial = false;
            _transitionTweens = MainTexture.GetComponents<UITweener>();

            OnClick();
        }

        public void ShowSingle(string[] slideNames)
        {
            CurrentIdx = 0;
            // Keeps the order of SingleSlides, not the order of slideNames; neither overload shows
            // a slide by itself.
            Slides = SingleSlides.Where(slide => slideNames.Contains(slide.name)).ToArray();
        }

        public void ShowSingle(int idx)
        {
            CurrentIdx = 0;
            // idx is one-based: 1 selects SingleSlides[0].
            Slides = new Texture2D[] {SingleSlides[idx - 1]};
        }

        public void StartTransition()
        {
            if (IsFinished())
            {
                OnClick();
                return;
            }

            foreach (var tween in _transitionTweens)
            {
                tween.ResetToBeginning();
                tween.PlayForward();
            }

            MainTexture.color = Color.white;
        }

        public override void OnClick()
        {
            if (CurrentIdx < Slides.Length)
            {
                // Slide names must parse as integers; a slide named "3" gives text index 2, which
                // the base OnClick then uses and increments.
                TextLocalizationIdx = int.Parse(Slides[CurrentIdx].name) - 1;
            }

            base.OnClick();
            if (FramesCounterLabel)
            {
                var slides = Slides.Length;
                // The base OnClick has already advanced CurrentIdx, so with three slides the first
                // slide shows "1 / 3", and the clamp keeps it at "3 / 3" after the finishing
                // click.
                FramesCounterLabel.text = string.Format("{0} / {1}", Mathf.Clamp(CurrentIdx, 0, slides), slides);
            }

            var minorLabel = MinorLabel.GetComponent<UILabel>();
            minorLabel.text = Regex.Replace(minorLabel.text, "%button_name%", UserSettings.Instance.TimeBoostKey.ToString());

            MinorLabel.GetComponent<UILocalize>().enabled = false;
        }
    }
}
