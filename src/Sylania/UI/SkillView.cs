/*
 * Start chooses the button setup once. In active-skill mode, clicks and the cooldown fill go
 * through SkillsController and its signal, with sprites named after UserSettings.ActiveSkill. In
 * fixed-type mode, the view subscribes to player-organism selection events, starts disabled and
 * announces its skill type one frame later. Selecting an organism that has that skill enables the
 * button, and Update then drives the fill from the skill's timer.
 */
using System.Collections;
using System.Linq;
using strange.extensions.signal.impl;
using UnityEngine;

namespace Sylania.UI
{
    /// <summary>
    /// A skill button. With no SkillType it is the button of the player's active skill, fed by
    /// SkillsController; with one, the button for that fixed skill type, bound to that skill on
    /// the selected player organism.
    /// </summary>
    public partial class SkillView : MonoBehaviour, IListener
    {
        public PlayerSkill SkillType;
        public UIButton Btn;
        public UISprite CooldownSprite;
        public UISprite BackgroundSprite;

        /// <summary>
        /// This is set only in fixed-type mode, by a selection. Deselection keeps the reference, so
        /// Update may go on writing the fill while the visuals are disabled.
        /// </summary>
        private SkillBase _skill;

        private void Start()
        {
            if (SkillType != PlayerSkill.Undefined)
            {
                StartCoroutine(StartSkillType());
                return;
            }

            // Active-skill mode needs the SkillsController component to be enabled, while
            // fixed-type mode only needs the instance to exist.
            var enabled = !Utils.IsMainMenu() && SkillsController.Instance.enabled;
            gameObject.SetActive(enabled);
            if (!enabled)
            {
                return;
            }

            SetCooldownProgress(0);
            // The fill starts empty and is then pushed by SkillsController on each cooldown tick.
            SkillsController.Instance.OnCooldownTickSignal.AddListener(SetCooldownProgress);

            EventDelegate.Set(Btn.onClick, SkillsController.Instance.ActivateSkill);

            var trigger = Btn.GetComponent<UIEventTrigger>();

            EventDelegate.Set(trigger.onHoverOver, delegate
            {
                // The highlight appears only while the skill is ready; hovering out always
                // restores the plain sprite.
                if (SkillsController.Instance.IsSkillReady())
                {
                    BackgroundSprite.spriteName = UserSettings.Instance.ActiveSkill + "_highlight";
                }
            });

            EventDelegate.Set(trigger.onHoverOut, delegate
            {
                BackgroundSprite.spriteName = UserSettings.Instance.ActiveSkill.ToString();
            });

            SetSprites();
        }

        private IEnumerator StartSkillType()
        {
            var isEnabled = !Utils.IsMainMenu() && SkillsController.Instance != null;
            gameObject.SetActive(isEnabled);

            if (!isEnabled)
            {
                yield break;
            }

            // Skill types refused by the DLC check hide the button and skip every subscription.
            if (!GameSettings.CanUseSkillStaticDLC(SkillType))
            {
                gameObject.SetActive(false);
                yield break;
            }

            EventManager.Instance.AddListener(EVENT_TYPE.ORGANISM_PLAYER_SELECTED, this);
            EventManager.Instance.AddListener(EVENT_TYPE.ORGANISM_PLAYER_DESELECTED, this);

            SetCooldownProgress(0);
            EventDelegate.Set(Btn.onClick, ActivateSkill);

            var trigger = Btn.GetComponent<UIEventTrigger>();
            EventDelegate.Set(trigger.onHoverOver, delegate
            {
                BackgroundSprite.spriteName = SkillType + "_highlight";
            });
            EventDelegate.Set(trigger.onHoverOut, delegate
            {
                BackgroundSprite.spriteName = SkillType.ToString();
            });

            SetSprites();
            SetActive(false);

            // Waiting one frame posts ADD_SKILL_TO_ORGANISMS after this frame's setup, with
            // SkillType as its parameter.
            yield return null;

            EventManager.Instance.PostNotification(EVENT_TYPE.ADD_SKILL_TO_ORGANISMS, this, SkillType);
        }

        private void Update()
        {
            if (_skill != null && !_skill.IsReady())
            {
                // The fill is one minus the timer's progress, so progress 0.25 shows 0.75. Once
                // the skill is ready, Update stops writing and the last value stays.
                SetCooldownProgress(1f - _skill.CooldownTimer.Progress);
            }
        }

        private void SetSprites()
        {
            var activeSkillStr = (SkillType == PlayerSkill.Undefined ? UserSettings.Instance.ActiveSkill : SkillType).ToString();
            Btn.normalSprite = CooldownSprite.spriteName = activeSkillStr + "_disabled";
            BackgroundSprite.spriteName = activeSkillStr;
        }

        private void OnDestroy()
        {
            // The cooldown listener is removed only if the object is still active in the hierarchy
            // when it is destroyed.
            if (gameObject.activeInHierarchy)
            {
                SkillsController.Instance.OnCooldownTickSignal.RemoveListener(SetCooldownProgress);
            }
        }

        private void SetCooldownProgress(float value)
        {
            CooldownSprite.fillAmount = value;
        }

        public void ActivateSkill()
	    {
	        _skill.Activate();
	    }

        private void OnSelectPlayerOrganism(Sphere sphere)
        {
            SetCooldownProgress(0f);
            OrganismSkillsContainer container = sphere.GetComponent<OrganismSkillsContainer>();
	        if (container != null)
	        {
	            // _skill is overwritten even when no skill matches, and then becomes null.
	            // SetActive is not called in that case, leaving the visuals as they were.
	            _skill = container.Skills.FirstOrDefault(p => p.Type == SkillType);
	            if (_skill != null)
	            {
	                SetActive(true);
	            }
	        }
	    }

        private void OnDeselectPlayerOrganism(Sphere sphere)
        {
            SetActive(false);
        }

        private void SetActive(bool value)
        {
            // This toggles components rather than the GameObject, so the object keeps receiving
            // events and running Update.
            Btn.enabled = value;
            BackgroundSprite.enabled = value;
            CooldownSprite.enabled = value;
        }

	    public void OnEvent(EVENT_TYPE Event_Type, Component Sender, object Param = null)
	    {
	        // Both events are expected to carry the Sphere as Param, which is cast without a
	        // check.
	        if (Event_Type == EVENT_TYPE.ORGANISM_PLAYER_SELECTED)
	        {
	            OnSelectPlayerOrganism((Sphere) Param);
	        }
            if (Event_Type == EVENT_TYPE.ORGANISM_PLAYER_DESELECTED)
            {
                OnDeselectPlayerOrganism((Sphere)Param);
            }
        }
    }
}
