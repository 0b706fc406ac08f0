/*
 * Holds the player's settings and progress as one lazily loaded instance, saved as an
 * AES-encrypted JSON file beside the game's data folder. The first access loads that file; when it
 * is missing, values are migrated from PlayerPrefs and written out at once. Callers change fields
 * or use the helper methods, then call Save, which rewrites the file and flushes PlayerPrefs.
 * Reset deletes the file and rebuilds the instance the same way.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Sylania.Common;
using Sylania.UI;

namespace Sylania
{
    [Serializable]
    public class UserSettings
    {
        private static UserSettings _instance;
        public static UserSettings Instance
        {
            // Loaded on first read; Reset swaps in a new object, so references kept from before
            // still point at the old one.
            get { return _instance ?? (_instance = Load()); }
        }

        public float SoundVolume = 1;
        public float MusicVolume = 0.7f;
        public bool FullscreenMode = true;
        public bool TutorShown = false;
        public int PoolWins = 0;
        public int PoolLoses = 0;
        public SelectionType SelectionMode = SelectionType.Rect;
        public CursorShape Cursor = CursorShape.Triangle;
        public Quality QualityLevel = Quality.High;
        public DifficultyLevel Difficulty = DifficultyLevel.Normal;

        public KeyCode AllAntibodiesKey = KeyCode.Space;
        public KeyCode AllSpheresKey = KeyCode.LeftAlt;
        public KeyCode PlusSphereKey = KeyCode.LeftShift;
        public KeyCode SkillHotKey = KeyCode.LeftControl;
        public KeyCode TimeBoostKey = KeyCode.Tab;

        /// <summary>
        /// Holds level keys, such as "level7" from the migration or a scene name from
        /// MarkLevelPassed.
        /// </summary>
        public List<string> PassedLevels = new List<string>();
        public Localizer.Lanuages Language = Localizer.Lanuages.Undefined;

        public bool RateDialogShown;
        public bool GlobalEndShown;
        public bool NewLifeDlcCompleted;
        public bool MutationsDlcCompleted;
        public bool AliensDlcCompleted;
        public bool StaticDlcCompleted;
        public Dictionary<Runes.RuneType, float> RuneBonus = new Dictionary<Runes.RuneType, float>();
        public int RunesTotal;
        /// <summary>
        /// Inventory slot index mapped to a rune type and its level.
        /// </summary>
        public Dictionary<int, Pair<Runes.RuneType, int>> InventoryRunes = new Dictionary<int, Pair<Runes.RuneType, int>>();

        public int PlayerColorIdx = 0;

        /// <summary>
        /// Preset key mapped to rune strings by slot index; skipped slots hold null.
        /// </summary>
        public Dictionary<string, List<string>> ActiveRunes = new Dictionary<string, List<string>>();

        public bool RunesAdapted;
        public bool RunesAdaptedSecond;

        public bool[] SingleTutorShown = new bool[9];

        public List<PlayerSkill> AvailableSkills = new List<PlayerSkill>(); 
        public PlayerSkill ActiveSkill;

        #region Public interface

        public void Reset()
        {
            RemoveSaveFile();
            _instance = Load();
        }

        /// <summary>
        /// Reading a missing type adds a 0 entry, so even a read changes the dictionary that Save
        /// writes.
        /// </summary>
        public float GetPlayerRuneBonus(Runes.RuneType rType)
        {
            if (!RuneBonus.ContainsKey(rType))
            {
                RuneBonus.Add(rType, 0);
            }

            return RuneBonus[rType];
        }


        public void SetPlayerRuneBonus(Runes.RuneType rType, float value)
        {
            if (!RuneBonus.ContainsKey(rType))
            {
                RuneBonus.Add(rType, 0);
            }
            
            RuneBonus[rType] = value;

        }

        public void RemoveInventoryRune(int idx)
        {
            if (!InventoryRunes.ContainsKey(idx)) return;


            InventoryRunes.Remove(idx);
        }

        /// <summary>
        /// An existing slot's Pair is updated in place, so a Pair returned earlier by
        /// GetInventoryRune sees the new values.
        /// </summary>
        public void SaveInventoryRune(Runes.RuneType rType, int level, int idx)
        {
            if (!InventoryRunes.ContainsKey(idx))
            {
                InventoryRunes.Add(idx, new Pair<Runes.RuneType, int>(rType, level));
                return;
            }

            var item = InventoryRunes[idx];
            item.Key = rType;
            item.Value = level;
        }

        public Pair<Runes.RuneType, int> GetInventoryRune(int idx)
        {
            // Returns the stored Pair itself, not a copy, or null for an empty slot.
            return InventoryRunes.ContainsKey(idx) ? InventoryRunes[idx] : null;
        }

        #endregion

        #region Private methods

        private static string FilePath
        {
            // The save file sits one directory above Application.dataPath.
            get { return Application.dataPath + "/../data.sav"; }
        }

        /// <summary>
        /// Only a missing file falls back to PlayerPrefs; any other read, decrypt or parse error
        /// propagates to the caller of Instance.
        /// </summary>
        private static UserSettings Load()
        {
            UserSettings result;

            try
            {
                var file = new FileStream(FilePath, FileMode.Open);
                using (var reader = new StreamReader(file))
                {
                    var data = AES.Decrypt(reader.ReadToEnd(), "Encrypt");
                    result = JsonDotNetConverter.To<UserSettings>(data);
                }
            }
            catch (FileNotFoundException)
            {
                result = new UserSettings();
                result.LoadFromPrefs();
                
                result.Save();
            }

            return result;
        }

        /// <summary>
        /// Migrates the older PlayerPrefs keys into a fresh instance; without a musicVolume key it
        /// takes 1, not the 0.7 field default.
        /// </summary>
        private void LoadFromPrefs()
        {
            TutorShown = IntToBool(PlayerPrefs.GetInt("tutorial"));
            SoundVolume = PlayerPrefs.GetFloat("soundVolume", 1);
            MusicVolume = PlayerPrefs.GetFloat("musicVolume", 1);
            PoolWins = PlayerPrefs.GetInt("poolWins", 0);
            PoolLoses = PlayerPrefs.GetInt("poolLoses", 0);
            SelectionMode = (SelectionType) PlayerPrefs.GetInt("selectionMode", (int) SelectionType.Rect);
            Cursor = (CursorShape) PlayerPrefs.GetInt("cursorShape", (int) CursorShape.Triangle);
            
            GlobalEndShown = IntToBool(PlayerPrefs.GetInt("GlobalEndShown", 0));

            RunesTotal = PlayerPrefs.GetInt("InventoryRunesTotal", 0);

            PlayerColorIdx = PlayerPrefs.GetInt("PlayerColorIdx", 0);

            foreach (Runes.RuneType rType in Enum.GetValues(typeof(Runes.RuneType)))
            {
                // Dictionary.Add throws on a duplicate key; this runs once on a fresh instance
                // whose RuneBonus starts empty.
                RuneBonus.Add(rType, PlayerPrefs.GetFloat("PlayerBonus_" + rType, 0));
            }
            
            // Stops at the first empty Inventory_i entry, so slots after a gap are not loaded even
            // when RunesTotal counts them.
            for (int i = 0; i < RunesTotal; i++)
            {
                var inventoryItem = PlayerPrefs.GetString(string.Format("Inventory_{0}", i));
                if (string.IsNullOrEmpty(inventoryItem)) break;

                var rInfo = Utils.RuneFromString(inventoryItem);

                SaveInventoryRune(rInfo.Key, rInfo.Value, i);
            }

            // Scans level0 to level999 and stores the PlayerPrefs key itself as the level name.
            for (int i = 0; i < 1000; i++)
            {
                var key = "level" + i;
                if (PlayerPrefs.GetInt(key) == 1)
                {
                    PassedLevels.Add(key);
                }
            }

            int buildsCount = 20;

            for (int i = 0; i < buildsCount; i++)
            {
                // A missing key yields null, which SetBuildRune stores anyway, so the player build
                // always ends up with twenty entries.
                string runeString = PlayerPrefs.GetString(Utils.ToBuildKey(EvolutionPanelView.PlayerBuildPrefix, i), null);
                SetBuildRune(EvolutionPanelView.PlayerBuildPrefix, i, runeString);
            }

            for (KeyCode keyCode = KeyCode.Alpha0; keyCode <= KeyCode.Alpha9; keyCode++)
            {
				// Builds one preset per digit key; Alpha1 gives "Preset__Alpha1", with the
				// prefix's own underscore making it double.
				var key = string.Format("{0}_{1}", "Preset_", keyCode);
                for (int i = 0; i < buildsCount; i++)
                {
                    string runeString = PlayerPrefs.GetString(Utils.ToBuildKey(key, i));
                    // Empty slots are skipped; SetBuildRune fills the gap before a later rune.
                    if (runeString != "")
                    {
                        SetBuildRune(key, i, runeString);
                    }

                }
            }
        }

        public static void RemoveSaveFile()
        {
            File.Delete(FilePath);
        }

        /// <summary>
        /// FileMode.Create truncates an existing file; if access is denied the file write is
        /// skipped, though PlayerPrefs is still flushed.
        /// </summary>
        public void Save()
        {
            try
            {
                var file = new FileStream(FilePath, FileMode.Create);

                var data = JsonDotNetConverter.From(this);
                var encryptedData = AES.Encrypt(data, "Encrypt");

                var writer = new StreamWriter(file);
                writer.Write(encryptedData);
                // Closing the writer also closes the FileStream and flushes the encrypted text to
                // disk.
                writer.Close();
            }
            catch (UnauthorizedAccessException)
            {
            }

            PlayerPrefs.Save();
        }

        private static bool IntToBool(int value)
        {
            return value > 0;
        }

        private static int BoolToInt(bool value)
        {
            return value ? 1 : 0;
        }

        /// <summary>
        /// Adds each name once, keeping PassedLevels free of duplicates.
        /// </summary>
        public void MarkLevelPassed(string loadedLevelName)
        {
            if (!PassedLevels.Contains(loadedLevelName))
            {
                PassedLevels.Add(loadedLevelName);
            }
        }

        public bool IsLevelPassed(string levelName)
        {
            return PassedLevels.Contains(levelName);
        }

       

        public string GetBuildRune(string preset, int idx)
        {
            if (!ActiveRunes.ContainsKey(preset)) return null;

            // idx must be below the preset's list count, or the indexer throws
            // ArgumentOutOfRangeException.
            return ActiveRunes[preset][idx];
        }

        public void ClearBuildPreset(string preset)
        {
            if (!ActiveRunes.ContainsKey(preset)) return;

            ActiveRunes[preset].Clear();
        }

        public void RemoveBuildRune(string preset, int i)
        {
            if (!ActiveRunes.ContainsKey(preset)) return;

            var presetRunes = ActiveRunes[preset];
            // Removing shifts every later slot down by one.
            if (presetRunes.Count > i)
            {
                presetRunes.RemoveAt(i);
            }
        }

        /// <summary>
        /// Pads with null up to index i, then inserts: with two entries and i = 5, nulls fill slots
        /// 2 to 4 and the rune lands at 5. If slot i is already filled, it and later entries shift
        /// up one.
        /// </summary>
        public void SetBuildRune(string preset, int i, string runeStr)
        {
            if (!ActiveRunes.ContainsKey(preset))
            {
                ActiveRunes.Add(preset, new List<string>());
            }

            while (ActiveRunes[preset].Count < i) ActiveRunes[preset].Add(null);
            ActiveRunes[preset].Insert(i,runeStr);
        }

        /// <summary>
        /// The first skill made available also becomes the active one; later ones leave ActiveSkill
        /// unchanged.
        /// </summary>
        public void SetSkillAvailable(PlayerSkill type)
        {
            if (AvailableSkills.Contains(type)) return;

            AvailableSkills.Add(type);
            if (AvailableSkills.Count == 1)
            {
                ActiveSkill = type;
            }
        }

        public bool IsSkillAvailable(PlayerSkill type)
        {
            return AvailableSkills.Contains(type);
        }

        #endregion
    }
}
