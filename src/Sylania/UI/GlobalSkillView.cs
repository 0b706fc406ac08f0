/*
 * Shows one in-game skill button with hover highlight and a radial cooldown fill. Start hides the
 * button in the main menu, when no SkillsController exists, or when the DLC rules bar the skill.
 * Otherwise it sets sprites and handlers, waits one frame, then fetches the player's skill from
 * GlobalSkillsContainer. Until that lookup succeeds, clicks do nothing and no cooldown is drawn.
 */
using System.Collections;
using UnityEngine;

namespace Sylania.UI
{
    public class GlobalSkillView : MonoBehaviour
    {
        public PlayerSkill SkillType;
        public UIButton Btn;
        public UISprite CooldownSprite;
        public UISprite BackgroundSprite;

        private SkillBase _skill;

        private IEnumerator Start()
        {
            bool canSkillBeActivated = !Utils.IsMainMenu() && SkillsController.Instance != null;
            gameObject.SetActive(canSkillBeActivated);

            if (!canSkillBeActivated)
            {
                yield break;
            }

            if (!GameSettings.CanUseSkillStaticDLC(SkillType))
            {
                gameObject.SetActive(false);
                yield break;
            }

            SetCooldownProgress(0);
            EventDelegate.Set(Btn.onClick, ActivateSkill);
            UIEventTrigger trigger = Btn.GetComponent<UIEventTrigger>();
            EventDelegate.Add(trigger.onHoverOver, () => BackgroundSprite.spriteName = SkillType + "_highlight");
            EventDelegate.Add(trigger.onHoverOut, () => BackgroundSprite.spriteName = SkillType.ToString());
            SetSprites();
            SetActive(true);
            // The skill lookup happens one frame later; if the container is still missing, _skill
            // stays null.
            yield return null;
            if (GlobalSkillsContainer.Instance != null)
            {
                _skill = GlobalSkillsContainer.Instance.GetSkill(Sphere.PlayerIdx, SkillType);
            }
        }

        private void Update()
        {
            if (_skill == null || _skill.IsReady() || _skill.CooldownTimer == null)
            {
                return;
            }
            // The fill shrinks as the cooldown runs, e.g. progress 0.25 leaves 0.75 filled; once
            // the skill is ready, the last value is no longer updated.
            SetCooldownProgress(1 - _skill.CooldownTimer.Progress);
        }

        private void SetSprites()
        {
            string spriteName = SkillType.ToString();
            // The button's normal sprite and the cooldown overlay both use the disabled variant.
            Btn.normalSprite = CooldownSprite.spriteName = spriteName + "_disabled";
            BackgroundSprite.spriteName = spriteName;
        }

        private void SetCooldownProgress(float value)
        {
            CooldownSprite.fillAmount = value;
        }

        public void ActivateSkill()
        {
            if (_skill != null)
            {
                _skill.Activate();
            }
        }

        private void SetActive(bool value)
        {
            Btn.enabled = value;
            BackgroundSprite.enabled = value;
            CooldownSprite.enabled = value;
        }
    }
}
