/*
 * Tracks runes placed in child slots and shows, for each rune type, a progress bar and a percent
 * counter of their summed value against that type's maximum. Initialize wires the slot events,
 * adds fade-out tweens to the max labels and loads the stored player build; it must run first
 * because it fills Slots. A placed rune is ejected when its type was already at the maximum, and
 * that type's max label flashes. SaveBuild and LoadBuild store slot contents by slot index under a
 * prefix, and SaveBuild also stores the clamped bonus for each type.
 */
using System;
using System.Linq;
using Sylania.UI;
using UnityEngine;

namespace Sylania
{
    public class RuneStats : MonoBehaviour
    {
        [Serializable]
        public class RuneSlider
        {
            public Runes.RuneType Type;
            public TweenProgressBar TweenBar;
            public TweenAlpha MaxLabel;
            public LabelCounterEffect Counter;
            [HideInInspector]
            public TweenAlpha MaxLabelEndTween;
        }

        [SerializeField] protected RuneSlider[] Sliders;

        protected RuneSlot[] Slots;

        public void Initialize(EvolutionPanelView panelView)
        {
            if (Sliders == null || Sliders.Length == 0)
            {
                Debug.LogError("No sliders found for runes. Abort RuneStat initialization");
                return;
            }
            for (var i = 0; i < Sliders.Length; i++)
            {
                var slider = Sliders[i];
                // Chaining this tween to the label's finish makes the label hold for a 1.5 s
                // delay, then fade to 0 over 0.5 s.
                var tweenAlpha = slider.MaxLabel.gameObject.AddComponent<TweenAlpha>();
                tweenAlpha.delay = 1.5f;
                tweenAlpha.to = 0f;
                tweenAlpha.duration = 0.5f;
                tweenAlpha.animationCurve = slider.MaxLabel.animationCurve;
                slider.MaxLabelEndTween = tweenAlpha;
                slider.MaxLabel.AddOnFinished(tweenAlpha.PlayForward);
            }

            Slots = GetComponentsInChildren<RuneSlot>();
            foreach (var slot in Slots)
            {
                // Placement goes through the overflow check, while removal only redraws the bars.
                slot.RuneInjected.AddListener(OnRunePlaced);
                EventDelegate.Set(slot.RuneRemoved, Refresh);
            }
            LoadBuild(panelView,EvolutionPanelView.PlayerBuildPrefix);
        }

        private void OnRunePlaced(RuneSlot slot)
        {
            var runeType = slot.Rune.Type;
            // The unclamped total already includes the rune just placed, so subtracting its value
            // gives the total from before placement.
            var total = GetTotal(runeType, false);
            var maxValue = Runes.Stats[runeType].TotalMaxValue;
            var runeValue = Runes.Stats[runeType].ValueByLevel(slot.Rune.Level - 1);
            // For example, with a maximum of 30, an existing 30 plus a new 5 gives 35 - 5 = 30 and
            // the rune is ejected; an existing 28 gives 28 and it stays, with the bar clamped to
            // full.
            if ((total - runeValue) >= maxValue)
            {
                slot.EjectRune();
                var data = SliderByType(runeType);
                if (data != null) ShowMaxLabel(data, true);
                return;
            }
            SignalProvider.OnRunePlacedSignal.Dispatch();
            Refresh();
        }

        private RuneSlider SliderByType(Runes.RuneType type)
        {
            return Sliders.FirstOrDefault(slider => slider.Type == type);
        }

        private static void ShowMaxLabel(RuneSlider data, bool isVisible)
        {
            data.MaxLabel.gameObject.SetActive(isVisible);
            // Rewinding first makes a repeated overflow replay the label animation from the start.
            data.MaxLabel.ResetToBeginning();
            data.MaxLabel.PlayForward();
        }

        private void Refresh()
        {
            foreach (var slider in Sliders) UpdateSlider(slider);
        }
        
        private void UpdateSlider(RuneSlider data)
        {
            var total = GetTotal(data.Type);
            var totalPossible = Runes.Stats[data.Type].TotalMaxValue;
            // Uses the clamped total, so progress stays between 0 and 1; for example, 15 of 30
            // gives 0.5 and a counter of 50.
            var progress = total / totalPossible;
            data.TweenBar.SetValueTo(progress);
            data.Counter.SetValue(Mathf.RoundToInt(progress*100));
        }

        private float GetTotal(Runes.RuneType rType, bool clampMax = true)
        {
            // Levels are 1-based, while ValueByLevel is passed a 0-based index.
            var total = Slots.Where((slot, i) => slot.Rune != null && slot.Rune.Type == rType).Sum(slot=> Runes.Stats[rType].ValueByLevel(slot.Rune.Level - 1));
            if (!clampMax) return total;
            return Mathf.Clamp(total, 0f, Runes.Stats[rType].TotalMaxValue);
        }

        private void SaveRuneBonus(Runes.RuneType rType)
        {
            var total = GetTotal(rType);
            UserSettings.Instance.SetPlayerRuneBonus(rType, total);
        }

        public void SaveBuild(string prefix)
        {
            // Clears the preset and every slot entry before writing, so entries from an earlier
            // build of the same prefix do not linger.
            UserSettings.Instance.ClearBuildPreset(prefix);
            for (var slotId = 0; slotId < Slots.Length; slotId++)
                UserSettings.Instance.RemoveBuildRune(prefix, slotId);
            var i = 0;
            foreach (var slot in Slots)
            {
                var rune = slot.Rune;
                var saveStr = rune == null ? null : Utils.RuneViewToString(rune);
                // An empty slot is written as null, which LoadBuild skips.
                UserSettings.Instance.SetBuildRune(prefix, i, saveStr);
                i++;
            }

            var types = Enum.GetValues(typeof(Runes.RuneType));
            foreach (Runes.RuneType type in types) SaveRuneBonus(type);
        }

        public void LoadBuild(EvolutionPanelView panelView, string prefix)
        {
            var i = 0;
            foreach (var slot in Slots)
            {
                var value = UserSettings.Instance.GetBuildRune(prefix, i);
                // The index advances before the empty check, so every slot keeps the same position
                // it was saved under.
                i++;
                if (string.IsNullOrEmpty(value)) continue;
                var keyValuePair = Utils.RuneFromString(value);
                var runeView = panelView.CreateBuildRuneView(keyValuePair.Key, keyValuePair.Value, slot.gameObject);
                slot.OnRunePlaced(runeView, true);
            }

            // Refreshes once after all the runes are placed.
            Refresh();
        }

        public void DisposeRunes()
        {
            foreach (var slot in Slots) slot.DisposeRune();
        }

    }
}
