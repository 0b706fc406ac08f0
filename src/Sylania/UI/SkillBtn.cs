/*
 * Drives one skill choice button. Initialize assigns the skill, derives the normal, disabled and
 * highlight sprite names from it, and turns off the button and its collider when the skill is
 * unavailable. A click stores the skill as the active one in user settings and dispatches
 * OnClickSignal; hover dispatches OnHoverSignal with the skill.
 */
using strange.extensions.signal.impl;
using UnityEngine;

namespace Sylania.UI
{
    [RequireComponent(typeof(UIButton))]
    [RequireComponent(typeof(CircleCollider2D))]
    public class SkillBtn : MonoBehaviour
    {
        public Signal OnClickSignal = new Signal();
        public Signal<bool, PlayerSkill> OnHoverSignal = new Signal<bool, PlayerSkill>();

        public PlayerSkill Type;
        public bool IsSelected;

        private UIButton _btn;

        /// <summary>
        /// Needs Initialize to have run first, since it uses the cached button.
        /// </summary>
        public void Refresh()
        {
            bool isAvailable = UserSettings.Instance.IsSkillAvailable(Type);

            // Selected only when the skill is both the active one and available.
            IsSelected = Type == UserSettings.Instance.ActiveSkill && isAvailable;

            // Unavailable skills show the disabled sprite even in the normal state.
            _btn.normalSprite = isAvailable ? Type.ToString() : _btn.disabledSprite;
        }

        private void OnHover(bool isOver)
        {
            OnHoverSignal.Dispatch(isOver, Type);
        }

        private void OnClick()
        {
            UserSettings.Instance.ActiveSkill = Type;
            OnClickSignal.Dispatch();
        }

        public void Initialize(PlayerSkill skill)
        {
            Type = skill;
            _btn = GetComponent<UIButton>();
            string spriteName = Type.ToString();
            _btn.disabledSprite = spriteName + "_disabled";
            _btn.normalSprite = spriteName;
            _btn.hoverSprite = Type + "_highlight";

            Refresh();

            if (UserSettings.Instance.IsSkillAvailable(Type))
            {
                return;
            }

            _btn.isEnabled = false;
            GetComponent<CircleCollider2D>().enabled = false;
        }
    }
}
