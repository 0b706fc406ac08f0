/*
 * On Start, shows the skill unlocked by the current scene, or hides itself when that scene unlocks
 * none.
 */
using Sylania;
using UnityEngine;

namespace Sylania.UI
{
public class SkillFrameView : MonoBehaviour
{
    [SerializeField]
    protected UISprite SkillSprite;

    [SerializeField]
    protected UILabel SkillLabel;

    private void Start()
    {
        Initialize();
    }

    protected void Initialize()
    {
        var skill = GameSettings.GetUnlockedSkill(Application.loadedLevelName);

        if (skill == PlayerSkill.Undefined)
        {
            gameObject.SetActive(false);
            return;
        }

        SkillSprite.spriteName = skill.ToString();

        // The localization key is the skill's enum name plus Skill, while the sprite uses the bare
        // enum name.
        var skillName = Localization.Get(skill + "Skill");
        var skillWord = Localization.Get("AbilityLabel");

        SkillLabel.text = string.Format("{0}: {1}", skillWord, skillName);
    }
}
}
