/*
 * Builds the skill selection menu only when the new-life DLC is owned: one cloned button per
 * PlayerSkill except Undefined, plus an icon that moves to the selected button. Buttons report
 * through their signals; a click refreshes every button and tweens the icon to the selected one,
 * and a hover fills or hides the name and description labels from localization. Start builds the
 * buttons before placing the icon, since both the icon placement and the refresh read Btns.
 */
using System;
using UnityEngine;

namespace Sylania.UI
{
    public class SkillsSelector : MonoBehaviour
    {
        protected SkillBtn[] Btns;
        [SerializeField] protected GameObject SelectIcon;
        [SerializeField] protected GameObject BtnSample;
        [SerializeField] protected UILabel SkillNameLabel;
        [SerializeField] protected UILabel SkillDefinitionLabel;
        private TweenAlpha[] _iconTweens;

        private void Start()
        {
            if (!SteamWrapper.IsNewLifeDlcPurchased())
            {
                gameObject.SetActive(false);
                return;
            }
            
            _iconTweens = SelectIcon.GetComponents<TweenAlpha>();

            InitBtns();
            InitIcon();
            RefreshBtns();

            // Starts with both labels hidden.
            OnHover(false, PlayerSkill.Undefined);
        }

        /// <summary>
        /// Uses SkillBtn components already under the sample's parent instead of cloning, and each
        /// keeps the Type set on it.
        /// </summary>
        private void MobileInitButtons()
        {
            Array values = Enum.GetValues(typeof (PlayerSkill));
            Btns = new SkillBtn[values.Length - 1];
            SkillBtn[] sceneBtns = BtnSample.transform.parent.GetComponentsInChildren<SkillBtn>();
            int i = 0;
            foreach (SkillBtn skillBtn in sceneBtns)
            {
                skillBtn.Initialize(skillBtn.Type);
                skillBtn.OnClickSignal.AddListener(RefreshBtns);
                skillBtn.OnHoverSignal.AddListener(OnHover);
                Btns[i++] = skillBtn;
            }
        }

        private void InitBtns()
        {
            Array values = Enum.GetValues(typeof (PlayerSkill));
            // One slot fewer than the enum's values since Undefined gets no button, e.g. four
            // values give three buttons.
            Btns = new SkillBtn[values.Length - 1];
            GameObject parent = BtnSample.transform.parent.gameObject;
            int i = 0;
            foreach (PlayerSkill skill in values)
            {
                if (skill == PlayerSkill.Undefined)
                {
                    continue;
                }
                GameObject clone = NGUITools.AddChild(parent, BtnSample);
                // Each clone goes last, so the table keeps the buttons in enum order.
                clone.transform.SetAsLastSibling();
                SkillBtn btn = clone.GetComponent<SkillBtn>();
                btn.Initialize(skill);
                btn.OnClickSignal.AddListener(RefreshBtns);
                btn.OnHoverSignal.AddListener(OnHover);
                Btns[i++] = btn;
            }
            Destroy(BtnSample);
            parent.GetComponent<UITable>().Reposition();
        }

        private void OnHover(bool isOver, PlayerSkill skill)
        {
            SkillNameLabel.gameObject.SetActive(isOver);
            SkillDefinitionLabel.gameObject.SetActive(isOver);
            if (!isOver)
            {
                return;
            }

            // Localization keys are the skill name plus a suffix, e.g. a skill named Heal gives
            // "HealSkill" and "HealSkillDefinition".
            SkillNameLabel.text = Localization.Get(skill + "Skill");
            SkillDefinitionLabel.text = Localization.Get(skill + "SkillDefinition");
        }

        private void InitIcon()
        {
            SkillBtn selected = GetSelected();
            if (selected)
            {
                SelectIcon.transform.localPosition = selected.transform.localPosition;
            }
            else
            {
                // Hidden when nothing is selected; RefreshBtns shows it again after a later click.
                SelectIcon.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Refreshes every button as it scans, and if more than one reports selected the last one
        /// wins.
        /// </summary>
        private SkillBtn GetSelected()
        {
            SkillBtn selected = null;

            foreach (SkillBtn skillBtn in Btns)
            {
                skillBtn.Refresh();
                if (skillBtn.IsSelected)
                {
                    selected = skillBtn;
                }
            }
            return selected;
        }

        private void RefreshBtns()
        {
            SkillBtn selected = GetSelected();
            if (!selected)
            {
                return;
            }

            SelectIcon.SetActive(true);
            TweenPosition tweenPosition = SelectIcon.GetComponent<TweenPosition>();
            // The move starts from the icon's current position, so it glides over from the
            // previous selection.
            tweenPosition.SetStartToCurrentValue();
            tweenPosition.to = selected.transform.localPosition;
            tweenPosition.ResetToBeginning();
            tweenPosition.PlayForward();

            foreach (TweenAlpha tweener in _iconTweens)
            {
                // Alpha tweens restart from the beginning so the icon fades in again on every
                // selection.
                tweener.ResetToBeginning();
                tweener.PlayForward();            
            }
        }
    }
}
