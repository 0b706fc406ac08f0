/*
 * Shows the campaign-complete screen for the current level. It picks a cap texture configured for
 * the level, writes the completion text, sets the completion flag of whichever campaign ends here,
 * grants max-level runes and saves, then hides the main panel and opens. DLC endings grant one
 * rune of every type, while any other level counts as the main campaign end and grants four runes
 * of randomly chosen groups.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Sylania.UI
{
    public class GameEndDialog : EndDialogBase
    {

        #region Inspector Fields
        [SerializeField]
        protected UILabel Label;

        [SerializeField]
        protected UITexture CapSprite;

        [SerializeField]
        protected CapSetups[] Caps;
        #endregion

        #region Show / Hide

        public void Show()
        {
            // Levels with no matching CapSetups entry keep whatever texture CapSprite already has.
            var selected = Caps.FirstOrDefault(cap => cap.LevelName == Application.loadedLevelName);

            if (selected != null)
            {
                CapSprite.mainTexture = selected.Texture;
            }

            #region Labels

            // Shared by every DLC ending: "%campaign_name%" in the localized mask is replaced by
            // the localized DLC name, and the same all-types rune reward is granted.
            var setName = new System.Action<string>((dlcName) =>
            {
                var text = Regex.Replace(Localization.Get("CompleteLabelMask"), "%campaign_name%", Localization.Get(dlcName));
                Label.text = text;
                CreateNewLifeCampaignRunes();
            });

            switch (Application.loadedLevelName)
            {
                case GameSettings.MutationEndLevel:
                    setName("MutationsLevels");
                    UserSettings.Instance.MutationsDlcCompleted = true;
                    break;
                case GameSettings.NewLifeEndLevel:
                    setName("NewBeginningLevels");
                    UserSettings.Instance.NewLifeDlcCompleted = true;
                    break;
                case GameSettings.AliensEndLevel:
                    setName("AliensLevels");
                    UserSettings.Instance.AliensDlcCompleted = true;
                    break;
                case GameSettings.StaticEndLevel:
                    setName("StaticLevels");
                    UserSettings.Instance.StaticDlcCompleted = true;
                    break;
                // Any level name not matched above, including the main campaign's last level,
                // takes this branch.
                default:
                    UserSettings.Instance.GlobalEndShown = true;

                    Label.text = Localization.Get("GameCompleteLabel1");
                    CreateMainCampaignRunes();
                    break;
            }

            // Saving after the switch stores the completion flag set in whichever branch ran.
            UserSettings.Instance.Save();

            #endregion

            MainPanelView.Instance.Hide();
            OnShow();
        }

        private void CreateMainCampaignRunes()
        {
            MenuManager.InitSteamProgress();

            // Four runes, all at Runes.MaxLevel; only the type varies, taken from a fresh GetGroup
            // each time.
            for (int i = 0; i < 4; i++)
            {
                var group = GetGroup();
                CreateRune(Runes.MaxLevel, group.Type);
            }
        }

        private void CreateNewLifeCampaignRunes()
        {
            MenuManager.InitSteamProgress();

            // One rune per RuneType enum value, so the size of the reward follows the enum's
            // member count.
            foreach (var type in System.Enum.GetValues(typeof(Runes.RuneType)))
            {
                CreateRune(Runes.MaxLevel, (Runes.RuneType)type);
            }
        }
        #endregion

        [System.Serializable]
        protected class CapSetups
        {
            public string LevelName;
            public Texture Texture;
        }
    }
}
