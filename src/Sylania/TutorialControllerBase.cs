/*
 * Drives a clickable slide show. Each click shows Slides[CurrentIdx] with the localized major and
 * minor texts for TextLocalizationIdx, then advances both indices. The click after the last slide
 * dispatches the shared OnFinished signal. Subclasses set TextLocalizationIdx before calling the
 * base OnClick.
 */
using strange.extensions.signal.impl;
using UnityEngine;

namespace Sylania
{
    public class TutorialControllerBase : MonoBehaviour
    {
        public static Signal OnFinished = new Signal();

        public float SwitchDuration = 0.15f;

        [SerializeField] protected Texture2D[] Slides;
        [SerializeField] protected UITexture MainTexture;
        [SerializeField] protected UILocalize MajorLabel;
        [SerializeField] protected UILocalize MinorLabel;
        [SerializeField] protected UILocalize EvolutionLabel;
        [SerializeField] protected int EvolutionSlideStart = 11;
        [SerializeField] protected int EvolutionSlideEnd = 14;
        [SerializeField] protected int TextLocalizationIdx;

        protected int CurrentIdx;
        protected bool ProcessSpecial = true;

        public virtual void OnClick()
        {
            // With three slides, clicks 1 to 3 show slides 0 to 2, click 4 dispatches OnFinished
            // and moves CurrentIdx to 4, and later clicks stop here.
            if (CurrentIdx > Slides.Length) return;

            if (ProcessSpecial)
            {
                ProcessSpecialSlides();
            }

            if (IsFinished())
            {
                OnFinished.Dispatch();
            }
            else
            {
                SwitchSlide(Slides[CurrentIdx], TextLocalizationIdx++);
            }

            CurrentIdx++;
        }

        protected bool IsFinished()
        {
            return CurrentIdx == Slides.Length;
        }

        /// <summary>
        /// Keyed on the index about to be shown: with the defaults, slide 11 shows the label as
        /// CombineRune, slide 12 enables its tween, and slide 14 relocalizes it as SeverRune.
        /// </summary>
        private void ProcessSpecialSlides()
        {
            if (CurrentIdx == EvolutionSlideStart)
            {
                EvolutionLabel.key = "CombineRune";
                EvolutionLabel.gameObject.SetActive(true);
            }

            if (CurrentIdx == EvolutionSlideStart + 1)
            {
                EvolutionLabel.GetComponent<UITweener>().enabled = true;
            }

            if (CurrentIdx == EvolutionSlideEnd)
            {
                EvolutionLabel.key = "SeverRune";
                EvolutionLabel.OnLocalize();
            }
        }

        protected void SwitchSlide(Texture2D current, int idx)
        {
            MainTexture.mainTexture = current;

            // Text keys always carry this suffix; idx 4 gives TutorialMajor4_PC and
            // TutorialMinor4_PC.
            var suffix = "_PC";

            var key = "TutorialMajor" + idx + suffix;
            MajorLabel.key = key;
            MajorLabel.SendMessage("OnLocalize");

            key = "TutorialMinor" + idx + suffix;
            MinorLabel.key = key;
            MinorLabel.SendMessage("OnLocalize");
        }
    }
}
