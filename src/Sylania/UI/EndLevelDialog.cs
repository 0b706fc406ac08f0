/*
 * Builds the end-of-level screen from a LevelResult. Show stores the result and runs Initialize,
 * which picks the result graphic and button label and, on defeat, starts a vignette that Update
 * then ramps up each frame. Initialize then either reveals a newly unlocked boss skill or hands
 * out rune rewards, and on pool levels it also updates the win and loss counters. The button
 * handlers choose between loading the next level, opening evolution, exiting after the final
 * level, or restarting.
 */
using UnityStandardAssets.ImageEffects;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Sylania.UI
{
    public class EndLevelDialog : EndDialogBase
    {
        #region Inspector Fields
        [SerializeField]
        protected UITexture ResultTexture;

        [SerializeField]
        protected UILocalize ConditionLabel;

        [SerializeField]
        protected float VignetteMaxIntensity = 16;

        [SerializeField]
        protected Color DefeatSpriteColor;

        [SerializeField]
        protected GameObject ButtonsContainer;

        [SerializeField]
        protected GameObject SkillFrame;
        #endregion

        // Effect
        protected VignetteAndChromaticAberration VignetteEffect;

        // Process
        protected LevelResult Result;

        #region Show / Hide

        /// <summary>
        /// Result must be set before Initialize, since every branch there reads it through
        /// IsVictory.
        /// </summary>
        public void Show(LevelResult result)
        {
            Result = result;
            MainPanelView.Instance.Hide();
            OnShow();
            Initialize();
        }
        #endregion
        private void Initialize()
        {
            // Result label
            ResultTexture.mainTexture = Resources.Load<Texture2D>(string.Format("EndGameLabels/{0}_{1}", Localization.language, Result));
            ResultTexture.MakePixelPerfect();

            ConditionLabel.key = IsVictory() ? "NextLabel" : "RestartLabel";

            if (!IsVictory())
            {
                ResultTexture.color = DefeatSpriteColor;
                // Starting at zero with the effect enabled lets Update grow the intensity toward
                // VignetteMaxIntensity; on victory VignetteEffect stays null, so Update does
                // nothing.
                VignetteEffect = UICamera.mainCamera.gameObject.GetComponent<VignetteAndChromaticAberration>();
                VignetteEffect.intensity = 0;
                VignetteEffect.enabled = true;
            }

            MenuManager.InitSteamProgress();

            // A new boss skill replaces the rune reward: runes are only created when
            // CheckBossSkill returns false.
            if (CheckBossSkill())
            {
                SkillFrame.SetActive(true);
            }
            else
            {
                SkillFrame.SetActive(false);
                InitRunes();
            }

            if (Utils.IsPoolLevel())
            {
                InitPoolStats();
            }
        }

        /// <summary>
        /// Returns true at most once per skill. When the DLC is owned, the current level unlocks a
        /// skill and that skill is not yet available, it marks the skill available and saves before
        /// returning true; later calls see it as available and return false.
        /// </summary>
        private bool CheckBossSkill()
        {
            if (!SteamWrapper.IsNewLifeDlcPurchased())
                return false;

            var skill = GameSettings.GetUnlockedSkill(Application.loadedLevelName);

            if (skill == PlayerSkill.Undefined
                || UserSettings.Instance.IsSkillAvailable(skill))
            {
                return false;
            }

            UserSettings.Instance.SetSkillAvailable(skill);
            UserSettings.Instance.Save();

            return true;
        }

        /// <summary>
        /// Runs on every Initialize, so each Show on a pool level adds one to the win or loss count
        /// and saves.
        /// </summary>
        private void InitPoolStats()
        {
            if (IsVictory())
                UserSettings.Instance.PoolWins++;
            else
                UserSettings.Instance.PoolLoses++;
            UserSettings.Instance.Save();
        }

        #region Runes
        /// <summary>
        /// On defeat no runes are given and the buttons move to their parent's local origin. On
        /// victory one combination is picked at random, and each entry is the level cap for one
        /// rune whose type and level weights come from GetGroup.
        /// </summary>
        private void InitRunes()
        {
            if (!IsVictory())
            {
                ButtonsContainer.transform.localPosition = Vector2.zero;
                return;
            }

            RuneGrid.gameObject.SetActive(true);

            int index = Random.Range(0, GameSettings.RuneRewardCombinations.Length);

            foreach (int maxLevel in GameSettings.RuneRewardCombinations[index])
            {
                var runeChance = GetGroup();
                // GetLevel returns a zero-based position, so +1 turns it into a level; e.g. a pick
                // of position 2 gives level 3, which is capped to 2 if the entry is 2.
                var level = Mathf.Min(GetLevel(runeChance.Values) + 1, maxLevel);
                CreateRune(level, runeChance.Type);
            }
            UserSettings.Instance.Save();
        }

        /// <summary>
        /// Keys each weight by its array position, so the weighted draw returns a position from 0
        /// to values.Length - 1.
        /// </summary>
        private static int GetLevel(float[] values)
        {
            var weightedDict = new Dictionary<int, float>();
            for (int i = 0; i < values.Length; i++)
            {
                weightedDict.Add(i, values[i]);
            }
            return weightedDict.RandomElementByWeight(e => e.Value).Key;
        }
        #endregion

        protected override void Update()
        {
            if (VignetteEffect != null && VignetteEffect.intensity < VignetteMaxIntensity)
            {
                // Grows by 20 per second of RealTime.deltaTime and clamps at the maximum; with the
                // default of 16 the ramp lasts 0.8 seconds.
                VignetteEffect.intensity = Mathf.Min(VignetteEffect.intensity + RealTime.deltaTime * 20, VignetteMaxIntensity);
            }
        }

        #region Conditinos

        bool IsVictory()
        {
            return Result == LevelResult.Victory;
        }

        /// <summary>
        /// On the final level there is no next scene to load, so this goes to OnExitClick instead.
        /// </summary>
        void LoadNext()
        {
            var nextLvl = Application.loadedLevel + 1;

            if (Utils.IsFinalLevel())
            {
                OnExitClick();
                return;
            }

            Application.LoadLevel(nextLvl);
        }
        #endregion

        #region OnClick

        public void OnEvolutionClick()
        {
            var nextLvl = Application.loadedLevel + 1;

            if (Utils.IsFinalLevel())
            {
                // After the final level, -1 is passed to LoadWithEvolution in place of a scene
                // index.
                nextLvl = -1;
            }

            MainPanelView.LoadWithEvolution(nextLvl);
        }

        public void OnConditionalClick()
        {
            // Only a victory on a non-pool level advances; a defeat or any pool-level result
            // restarts the current level.
            if (IsVictory() && !Utils.IsPoolLevel())
            {
                LoadNext();
                return;
            }

            Utils.RestartLevel();
        }
        #endregion
    }
}
