using strange.extensions.signal.impl;
using UnityEngine;

namespace Sylania.UI
{
    public class SkillView : MonoBehaviour
    {
        public UIButton Btn;
        public UISprite CooldownSprite;
        public UISprite BackgroundSprite;

        private void Start()
        {
            // Hidden in the main menu or when the skills controller is disabled; nothing is bound
            // then.
            var enabled = !Utils.IsMainMenu() && SkillsController.Instance.enabled;
            gameObject.SetActive(enabled);
            if (!enabled)
            {
                return;
            }

            // The cooldown fill starts empty and is then driven by the controller's tick signal.
            SetCooldownProgress(0);
            SkillsController.Instance.OnCooldownTickSignal.AddListener(SetCooldownProgress);

            EventDelegate.Set(Btn.onClick, SkillsController.Instance.ActivateSkill);

            var trigger = Btn.GetComponent<UIEventTrigger>();

            // The highlight appears only while the skill is ready; hover out always restores the
            // plain sprite.
            EventDelegate.Set(trigger.onHoverOver, delegate
            {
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

        private void SetSprites()
        {
            var activeSkillStr = UserSettings.Instance.ActiveSkill.ToString();
            // The button's normal sprite and the cooldown overlay share the "_disabled" sprite.
            Btn.normalSprite = CooldownSprite.spriteName = activeSkillStr + "_disabled";
            BackgroundSprite.spriteName = activeSkillStr;
        }

        private void OnDestroy()
        {
            // The listener is removed only while the object is still active in the hierarchy.
            if (gameObject.activeInHierarchy)
            {
                SkillsController.Instance.OnCooldownTickSignal.RemoveListener(SetCooldownProgress);
            }
        }

        private void SetCooldownProgress(float value)
        {
            CooldownSprite.fillAmount = value;
        }
    }
}
