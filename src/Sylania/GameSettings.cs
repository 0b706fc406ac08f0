/*
 * Acts as the central static store for game-wide constants and lookups: level number ranges per
 * campaign section, owner and player glow colors, skill unlocks per level, and difficulty-based AI
 * timing. Init loads the speed, selector sound, AI and owner color assets once from Resources, and
 * the static properties forward to them, so Init must run before any of those properties is read.
 * Several helpers read UserSettings.Instance and the loaded scene's name, so their results depend
 * on current settings and on scenes being named "level" followed by a number.
 */
using System.Collections.Generic;
using Sylania;
using UnityEngine;

namespace Sylania
{
public static class GameSettings
{
	public static int OriginalLastLevel = 72;
	public static int BiowallsLastLevel = 123;
	public static int MutationsLastLevel = 173;
    public static int AliensLastLevel = 223;
    public static int HotColdLastLevel = 273;
    public static int StaticLastLevel = 323;

    /// <summary>
    /// Each first level is the previous section's last level plus one (72 then 73, 123 then 124,
    /// and so on), so the sections form contiguous ranges.
    /// </summary>
    public static int BiowallsFirstLevel = 73;
    public static int MutationsFirstLevel = 124;
    public static int AliensFirstLevel = 174;
    public static int HotColdFirstLevel = 224;
    public static int StaticFirstLevel = 274;

    public const string MainCampaignEndLevel = "level72";
    public const string NewLifeEndLevel = "level123";
    public const string MutationEndLevel = "level173";
    public const string AliensEndLevel = "level223";
    public const string StaticEndLevel = "level323";

    /// <summary>
    /// Owner index of the player; it is also the key in ActiveGlowColors that DetectPlayerColor
    /// overwrites.
    /// </summary>
    public static readonly int PlayerIdx = 1;
	
	/// <summary>
	/// Indexed by sphere level in GetPointsForUpgrade, which clamps the level to 0 through 3.
	/// </summary>
	public static readonly float[] Upgrades = new float[] { 40, 40, 50, 60 };
    public static readonly float TimeBoost = 2f;
    public static readonly float BossSphereScale = 1.4f;
    public static float[] SpheresHp = new float[] { 20, 20, 30, 40 };
    public static float BossHpBoost = 1.25f;

	public static bool IsInitialized = false;

    public static string SiteURL = "http://studio.example/";
    public static string FacebookURL = "https://www.facebook.com/ExampleStudio/";
    public static string TwitterURL = "https://twitter.com/ExampleStudio";

    public static float MaxAudioPitch = 1.2f;

    private static SpeedData _speedData;
    private static SelectorSoundsData _selectorSoundsData;
    private static AIData _aiData;
    private static OwnerColorsData _ownerColorsData;

    public static int[][] RuneRewardCombinations = new int[][]
    {
        new int[]{1,1},
        new int[]{1,1,1},       
        new int[]{2},
        new int[]{1,2}
    };
   
    /// <summary>
    /// Keyed by owner index 0 to 10, so GetActiveColor throws for any other owner. Entry 1 is
    /// replaced by DetectPlayerColor.
    /// </summary>
    public static Dictionary<int, Color32> ActiveGlowColors = new Dictionary<int, Color32>()
	{
	    {0, new Color32(36, 49, 79, 255)}, // konditional
	    {1, new Color32(0, 12, 214, 255)}, // player
	    {2, new Color32(0, 154, 214, 255)}, // light blue
	    {3, new Color32(99, 91, 2, 255)}, // dark yellow
	    {4, new Color32(37, 129, 246, 255)}, // darkblue
	    {5, new Color32(99, 68, 2, 255)}, // dark yellow
	    {6, new Color32(43, 207, 0, 255)}, // dark green
	    {7, new Color32(172, 0, 2, 255)}, // dark red
	    {8, new Color32(131, 79, 255, 255)}, // dark violet
	    {9, new Color32(225, 255, 107, 255)}, //  yellow
	    {10, new Color32(81, 0, 0, 255)}, //  dark red
	};

    /// <summary>
    /// Maps a scene name to the skill unlocked there; GetUnlockedSkill returns Undefined for names
    /// not listed here.
    /// </summary>
    public static Dictionary<string, PlayerSkill> SkillsPerLevel = new Dictionary<string, PlayerSkill>()
    {
        {"level82", PlayerSkill.Slime},
        {"level92", PlayerSkill.Antibodies},
        {"level102", PlayerSkill.Frozen},
        {"level112", PlayerSkill.Blob},
        {"level122", PlayerSkill.Lightning},
    };

    /// <summary>
    /// Gives the minimum level number at which each skill may be used inside the Static range;
    /// CanUseSkillStaticDLC never allows skills missing from this table.
    /// </summary>
    private static Dictionary<PlayerSkill, int> SkillsStaticDLCPerLevel = new Dictionary<PlayerSkill, int>()
    {
        {PlayerSkill.Connection, 274},
        {PlayerSkill.Nipper, 274},
        {PlayerSkill.Shield, 274},
        {PlayerSkill.CaptureAntibodies, 275},
        {PlayerSkill.Gravitation, 283},
        {PlayerSkill.PushAntibodies, 293},
    };

	/// <summary>
	/// Indexed by UserSettings.Instance.PlayerColorIdx; a color index outside 0 to 4 makes
	/// DetectPlayerColor and GetPlayerColor throw.
	/// </summary>
	public static Dictionary<int, Color32> PlayerGlowColors = new Dictionary<int, Color32>()
	{
		{0, new Color32(0, 12, 214, 255)},//игрок синий
		{1, new Color32(185, 135, 108, 255)}, // фиолетовый
	    {2, new Color32(0, 104, 155, 255)}, //  голубой
	    {3, new Color32(137, 2, 134, 255)}, // розовый
        {4, new Color32(159, 159, 159, 159)}, // белый
    };


    //	Magic numbers
    public static readonly float MutationAntibodiesSpeedModificator = 1.5f;
    public static readonly float MutationOrganismSpeedModification = 1.2f;

    public static readonly float MutationArmorSpeedModification = 0.5f;
    public static readonly float MutationArmorHelthModification = 2f;

    public static readonly float MutationBombHelthModification = 0.5f;
    public static readonly float MutationBombSpeedModification = 1.5f;

	#region sphere settings

	public static float DefaultConqueredSphereSpeed
	{
		// Like every asset-backed getter below, this throws if Init has not run, or if
		// Resources.Load found no asset at the path.
		get { return _speedData.DefaultConqueredSphereSpeed; }
	}

	public static float ConqueredSphereAcceleration
	{
		get { return _speedData.ConqueredSphereAcceleration; }
	}

	public static float ConqueredSphereDistanceDeacceleration
	{
		get { return _speedData.ConqueredSphereDistanceDeacceleration; }
	}

	public static float DefaultPlayerSphereSpeed
	{
		get { return _speedData.DefaultPlayerSphereSpeed; }
	}

	public static float PlayerSphereAcceleration
	{
		get { return _speedData.PlayerSphereAcceleration; }
	}

	public static float PlayerSphereDistanceDeacceleration
	{
		get { return _speedData.PlayerSphereDistanceDeacceleration; }
	}

    public static float PlayerSphereMass
    {
        get { return _speedData.PlayerSphereMass; }
    }

    #endregion

    #region AI

    public static float AIUpdateTimeSkills
    {
        get { return _aiData.UpdateTimeSkills; }
    }

    public static float AIUpdateTimeDefenceSelf
    {
        get { return _aiData.UpdateTimeDefenseSelf; }
    }

    public static float AIRadiusDefenseSelf
    {
        get { return _aiData.RadiusDefenseSelf; }
    }

    public static float AIDangerousPercentDefenceSelf
    {
        get { return _aiData.DangerousPercentDefenceSelf; }
    }

    #endregion

    #region SelectorSounds

    public static AudioClip SelectorMoveClip
    {
        get { return _selectorSoundsData.MoveAudioClip; }
    }

    public static AudioClip SelectorUpgradeClip
    {
        get { return _selectorSoundsData.UpgradeAudioClip; }
    }

    #endregion

    #region OwnerColors

    public static OwnerColorsData OwnerColorsData
    {
        get { return _ownerColorsData; }
    }
    #endregion

    public static void Init()
    {
	    // The flag is set before the loads, so a second call returns at once even if a load came
	    // back empty.
	    if (!IsInitialized)
	    {
	        IsInitialized = true;
            // Paths are relative to a Resources folder; a missing asset leaves its field null.
            _speedData = Resources.Load<SpeedData>("Speed Data/Speed Data");
            _selectorSoundsData = Resources.Load<SelectorSoundsData>("Sounds Data/Selector Sounds Data");
	        _aiData = Resources.Load<AIData>("AI Data/AI Data");
            _ownerColorsData = Resources.Load<OwnerColorsData>("Owner Colors/Owner Colors Data");
	    }
	}
	
    #region Methods
    public static string GetPlayerSphereTextureName(int colorIdx, int level)
	{
		return string.Format("player_sphere_{0}_{1}", colorIdx, level); // player_sphere_0_0
	}

	public static void DetectPlayerColor()
	{
		// Rewrites the player's entry in the shared ActiveGlowColors table, so every later
		// GetActiveColor call for the player returns the chosen color.
		ActiveGlowColors[PlayerIdx] = PlayerGlowColors[UserSettings.Instance.PlayerColorIdx];
	}

    public static Sprite GetGlowSpriteName(int owner, int level)
    {
		// Player spheres use the selected color index and others use the owner number: color 2 at
		// level 3 gives "player_2 3 glow", and owner 4 at level 1 gives "4 1 glow".
		string spriteTemplate = owner == Sphere.PlayerIdx ? "player_" + UserSettings.Instance.PlayerColorIdx : owner.ToString();
        string itemName = string.Format("{0} {1} glow", spriteTemplate, level); // item name = 'owner i level' glow

        return SpritesManager.Instance.GetSprite(itemName);
    }

    public static Sprite GetUpgradeSprite(int owner)
    {
        // Only the player's color index varies the name; every other owner shares "UpgradeFill_0".
        string spriteTemplate = owner == Sphere.PlayerIdx ? UserSettings.Instance.PlayerColorIdx.ToString() : "0";
        string itemName = string.Format("UpgradeFill_{0}", spriteTemplate);

        return SpritesManager.Instance.GetSprite(itemName);
    }

    public static Color GetActiveColor(int owner, float alpha = 1)
    {
        // The Color32 converts to channels in the 0 to 1 range, and the stored alpha is then
        // replaced by the argument.
        Color c = ActiveGlowColors[owner];
        c.a = alpha;

        return c;
    }

    public static Color GetPlayerColor(int selectedIdx, float alpha = 1)
    {
        Color c = PlayerGlowColors[selectedIdx];
        c.a = alpha;

        return c;
    }


	/// <summary>
	/// Calculates the points for upgrade. Used for drawing purpose.
	/// </summary>
	/// <returns>The points for upgrade.</returns>
	/// <param name="owner">Owner.</param>
	/// <param name="level">Level.</param>
	public static float GetPointsForUpgrade(int owner, int level)
	{
		// Clamping maps out-of-range levels to the ends: level 5 reads Upgrades[3] = 60, and level
		// -1 reads Upgrades[0] = 40.
		level = Mathf.Clamp(level, 0, Upgrades.Length - 1);
		float points = Upgrades[level]; // level 0 is '1', level '1' is '2', ...

        // Only the player at clamped level 2 gets the bonus: 50 times 1.25 = 62.5.
        if (owner == Sphere.PlayerIdx && level == 2)
        {
            points *= 1.25f;
        }

	    return points;
	}
	

	public static float GetAiUpdateInterval()
	{
		// Stays at 1 second for any difficulty not listed below.
		float seconds = 1;
		switch (UserSettings.Instance.Difficulty)
		{
			case DifficultyLevel.Normal:
				seconds = 10;
				break;
			case DifficultyLevel.Simple:
				seconds = 20;
				break;
			case DifficultyLevel.Hard:
				seconds = 5;
				break;
			case DifficultyLevel.Easy:
				seconds = 40;
				break;
		}

		// The early levels lengthen the interval: Hard on level1 gives 5 times 2.5 = 12.5 seconds.
		switch (Application.loadedLevelName)
		{
			case "level1":
				seconds *= 2.5f;
				break;
			case "level2":
				seconds *= 2;
				break;
			case "level3":
				seconds *= 1.5f;
				break;
		}

		return seconds;
	}

	public static float GetAiRageChance()
	{
		float chance = 1;

		switch (UserSettings.Instance.Difficulty)
		{
			case DifficultyLevel.Normal:
				chance = .25f;
				break;
			case DifficultyLevel.Simple:
				chance = .12f;
				break;
			case DifficultyLevel.Hard:
				chance = .3f;
				break;
			case DifficultyLevel.Easy:
				chance = 0;
				break;
		}

		// The early levels reduce the chance: level1 zeroes it, and Normal on level2 gives 0.25 /
		// 3, about 0.083.
		switch (Application.loadedLevelName)
		{
			case "level1":
				chance *= 0;
				break;
			case "level2":
				chance /= 3;
				break;
			case "level3":
				chance /= 2;
				break;
		}

		return chance;
	}

    public static PlayerSkill GetUnlockedSkill(string levelName)
    {
        if (!SkillsPerLevel.ContainsKey(levelName))
        {
            return PlayerSkill.Undefined;
        }

        return SkillsPerLevel[levelName];
    }

    public static int GetCurrentLevelNum()
    {
        // Strips "level" and parses the rest, so "level280" gives 280; any scene whose remainder
        // is not an integer, such as "pool", makes int.Parse throw.
        return int.Parse(Application.loadedLevelName.Replace("level", ""));
    }

    public static bool CanUseStaticDLCSkills()
    {
        // Checked before parsing because the pool scene name holds no level number.
        if (Application.loadedLevelName == "pool")
        {
            return false;
        }

        int currentLevel = GameSettings.GetCurrentLevelNum();
        
        // Allowed only within the Static range, 274 to 323 inclusive.
        if (currentLevel < GameSettings.StaticFirstLevel || currentLevel > GameSettings.StaticLastLevel)
        {
            return false;
        }

        return true;
    }

    public static bool CanUseSkillStaticDLC(PlayerSkill playerSkill)
    {
        if (!CanUseStaticDLCSkills())
        {
            return false;
        }
        if (!SkillsStaticDLCPerLevel.ContainsKey(playerSkill))
        {
            return false;
        }
        int currentLevel = GameSettings.GetCurrentLevelNum();
        int requiredLevel = SkillsStaticDLCPerLevel[playerSkill];

        // Example: Gravitation needs level 283, so it is refused on level 280 and allowed on level
        // 290.
        if (currentLevel < requiredLevel)
        {
            return false;
        }

        return true;
    }
    #endregion
}
}
