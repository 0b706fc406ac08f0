/*
 * Bridges the game to Steam: it brings up the Steam API, keeps local copies of achievement flags
 * and progress stats, pushes changes back and answers DLC ownership queries. Initialize creates an
 * object carrying SteamManager and this component. Start registers the Steam callbacks, retrying
 * init every three seconds while Steam is not ready. Update asks for current stats until the
 * request is issued, then calls StoreStats whenever a setter has raised _requireStore.
 * OnUserStatsReceived fills the achievement list and counters, and the game hooks feed SetStats
 * and UnlockAchivement, which skip unknown or already-unlocked achievements.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Sylania;
using Steamworks;
using strange.extensions.signal.impl;
using UnityEngine;

public class SteamWrapper : MonoBehaviour
{
	/// <summary>
	/// Member names are sent as the Steam achievement API names and parsed back from them, so
	/// renaming a member breaks its link to Steam.
	/// </summary>
	public enum Achievement
	{
		Strategist,

		Ascetic,

		Lone_warrior,
	
		Untouchable,

		First_step,
	
		Continuation,
	
		Midway,

		Winner,
	
		Overlord,
	
		Champion,

		// Захватите 100 сфер
		Aggressor,

		// захватить 500 сфер
		Invader,

		// захватить 1000 сфер
		Dominator,

		Conqueror
	}

	/// <summary>
	/// Dispatched with no payload from OnDlcInstalled when Steam reports an installed DLC.
	/// </summary>
	public static readonly Signal OnDlcInstalledSignal = new Signal();
	
	/// <summary>
	/// RegisterCallbacks overwrites this with the running app id, and callbacks carrying another
	/// game id are ignored.
	/// </summary>
	protected static ulong GameId = 386260;

	/// <summary>
	/// Becomes true only after a successful stats receipt, not when Initialize runs.
	/// </summary>
	public static bool IsInitialized
	{
		get;
		private set;
	}

	static SteamWrapper()
	{
		IsInitialized = false;
	}

	/// <summary>
	/// Local copy of one achievement's unlocked flag, so unlock checks need not query Steam.
	/// </summary>
	class AchievementData
	{
		public readonly Achievement AchievementId;

		public bool IsAchieved;

		public AchievementData(Achievement achievementId, bool isAchieved = false)
		{
			AchievementId = achievementId;
			IsAchieved = isAchieved;
		}
	}

	/// <summary>
	/// Empty until OnUserStatsReceived fills it; until then lookups return null and unlock and stat
	/// calls do nothing.
	/// </summary>
	private static readonly List<AchievementData> Achievements = new List<AchievementData>();

	/// <summary>
	/// Holds the return value of RequestCurrentStats, so it means the request was issued; a failed
	/// receipt resets it so Update asks again.
	/// </summary>
	static bool _statsRecieved;
	/// <summary>
	/// Local copies of the Steam stats of matching names; the hooks write the same total into every
	/// sphere counter, and likewise into both level counters.
	/// </summary>
	static int _levelsProgress10;
	static int _levelsProgress40;
	static int _spheresProgress100;
	static int _spheresProgress500;
	static int _spheresProgress1000;
	static int _spheresProgress3000;
	/// <summary>
	/// Pending-store flag raised by the setters and cleared by Update, so all changes made in one
	/// frame go out in one StoreStats call.
	/// </summary>
	static bool _requireStore;

	// Achivements
	static Callback<UserStatsReceived_t>     _userStatsReceived;
	static Callback<UserStatsStored_t>       _userStatsStored;
	static Callback<UserAchievementStored_t> _userAchievementStored;
	static Callback<DlcInstalled_t>          _dlcInstalled;

	/// <summary>
	/// Running totals for the game hooks, seeded on receipt from the 3000-sphere and 40-level
	/// stats.
	/// </summary>
	static int _spheresConqueredTotal = 0;
	static int _levelsPassesTotal = 0;

	/// <summary>
	/// Steam app ids of the DLCs, checked through SteamApps.BIsDlcInstalled.
	/// </summary>
	private const uint POOL_DLC_ID = 412000;
	private const uint NEWLIFE_DLC_ID = 461200;
	private const uint COLORS_DLC_ID = 437660;
	private const uint MUTATIONS_DLC_ID = 574280;
	private const uint ALIENS_DLC_ID = 736450;
	private const uint HOTCOLD_DLC_ID = 1048360;
	private const uint STATIC_DLC_ID = 1735800;
	
	private const string RecommendUrl = "http://store.steampowered.com/recommended/recommendgame/386260";
	private const string DlcUrl = "https://store.steampowered.com/dlc/386260/";

	public static string RegistryPath = "Software\\Example Studio\\Sylania";
	public static string FilePath = "Sylania/save.dat";

	/// <summary>
	/// Returns early once stats have loaded; otherwise the actual registration happens in the new
	/// component's Start.
	/// </summary>
	public static void Initialize()
	{
		if (IsInitialized)
		{
			return;
		}
		var steamServiceObject = new GameObject();
		steamServiceObject.AddComponent<SteamManager>();
		steamServiceObject.AddComponent<SteamWrapper>();
		steamServiceObject.name = "SteamService";
		steamServiceObject.isStatic = true;
	}
	
	private void Start()
	{
		// If SteamManager is not ready, a coroutine retries; otherwise callbacks are registered at
		// once unless stats have already loaded.
		if (!SteamManager.Initialized)
		{
			StartCoroutine(RegisterRoutine());
		}
		else
		{
			if (IsInitialized)
			{
				return;
			}
			
			RegisterCallbacks();
		}
	}

	private IEnumerator RegisterRoutine()
	{
		var wait = new WaitForSeconds(3);

		while (!SteamManager.Initialized)
		{
			bool isInitialized = false;
			// Exceptions from Init are swallowed, so the loop just tries again after the
			// three-second wait.
			try
			{
				isInitialized = SteamManager.Instance.Init(false);
			}
			catch (Exception)
			{
				// do nothing
			}

			if (isInitialized)
			{
				RegisterCallbacks();
				break;
			}
			
			yield return wait;
		}
	}

	private void Update()
	{
		if (!SteamManager.Initialized)
		{
			return;
		}

		if (!_statsRecieved)
		{
			_statsRecieved = SteamUserStats.RequestCurrentStats();
		}
		else
		{
			if (!_requireStore)
			{
				return;
			}

			// Cleared before storing, so a failed StoreStats is not repeated until a later change
			// raises the flag.
			_requireStore = false;
			try
			{
				Debug.Log("Stats updated to steam");
				SteamUserStats.StoreStats();
			}
			catch (Exception)
			{
				Log.Error("StoreStats failed");
			}
		}	
	}

	private void RegisterCallbacks()
	{
		// Makes the game-id checks in the callbacks compare against the running app.
		GameId = SteamUtils.GetAppID().m_AppId;
		Debug.Log("GameId " + GameId);

		_userStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
		_userStatsStored = Callback<UserStatsStored_t>.Create(OnUserStatsStored);
		_userAchievementStored = Callback<UserAchievementStored_t>.Create(OnAchievementStored);
		_dlcInstalled = Callback<DlcInstalled_t>.Create(OnDlcInstalled);
	}

	private static void OnDlcInstalled(DlcInstalled_t data)
	{
		OnDlcInstalledSignal.Dispatch();
	}

	/// <summary>
	/// Очищает все ачивки и достижения.
	/// </summary>
	public static void ResetAll()
	{
		// Passing true clears achievements as well as stats.
		SteamUserStats.ResetAllStats(true);
	}

	public static void UnlockAchivement(Achievement ach)
	{
		// Returns without doing anything before stats arrive, because the list is empty then, or
		// when the local flag already shows the achievement as unlocked.
		var achData = AchievementById(ach);
		if (achData == null || achData.IsAchieved)
		{
			return;
		}
		
		_requireStore = true;
		
		try
		{
			// The local flag is set before the Steam call, so it stays set even if SetAchievement
			// throws.
			achData.IsAchieved = true;
			SteamUserStats.SetAchievement(ach.ToString());

			Debug.LogFormat("UnlockAchivement {0}", ach);
		}
		catch (Exception)
		{
			Debug.LogErrorFormat("UnlockAchivement {0} failed", ach);
		}
	}

	public static bool IsAchieved(Achievement id)
	{
		// Unknown ids report false; before stats arrive, that covers every id.
		var achievement = Achievements.FirstOrDefault(d => d.AchievementId == id);
		return achievement != null && achievement.IsAchieved;
	}

	private static AchievementData AchievementById(Achievement id)
	{
		return Achievements.FirstOrDefault(d => d.AchievementId == id);
	}
	
	private static AchievementData AchievementByName(string name)
	{
		// Matches Steam's achievement API name against the enum member name.
		return Achievements.FirstOrDefault(d => d.AchievementId.ToString() == name);
	}

	/// <summary>
	/// Writes the progress, clamped to max, to the stat mapped to ach. For example, 120 spheres
	/// toward 100 is stored as 100.
	/// </summary>
	public static void SetStats(Achievement ach, int current, int max)
	{
		var achData = AchievementById(ach);
		if (achData == null || achData.IsAchieved)
		{
			return;
		}
		
		bool achieve = false;
		int value = 0;
		string statKey = string.Empty;
		_requireStore = true;
		
		// Only the six progress achievements map to a stat, and those are the only ones the hooks
		// pass in.
		switch (ach)
		{
			case Achievement.Continuation:
				statKey = "10LevelsProgress";
				value = _levelsProgress10;
				break;
			case Achievement.Midway:
				statKey = "40LevelsProgress";
				value = _levelsProgress40;
				break;
			case Achievement.Aggressor:
				statKey = "100SpheresProgress";
				value = _spheresProgress100;
				break;
			case Achievement.Invader:
				statKey = "500SpheresProgress";
				value = _spheresProgress500;
				break;
			case Achievement.Dominator:
				statKey = "1000SpheresProgress";
				value = _spheresProgress1000;
				break;
			case Achievement.Conqueror:
				statKey = "3000SpheresProgress";
				value = _spheresProgress3000;
				break;
		}

		try
		{
			SteamUserStats.SetStat(statKey, Mathf.Min(current, max));
		}
		catch (Exception)
		{
			Log.Error("Failed to set stats {0}", statKey);
		}

		// The unlock is decided from the local counter rather than from current; callers update
		// that counter first, so Aggressor unlocks when the 100-sphere counter reaches 100.
		achieve = value >= max;

		if (achieve)
		{
			UnlockAchivement(ach);
		}

		// Keeps the local flag in step with the outcome, so later calls return early once the
		// achievement is unlocked.
		achData.IsAchieved = achieve;
	}

	public static void OpenRecommend()
	{
		SteamFriends.ActivateGameOverlayToWebPage(RecommendUrl);
	}

	public static void OpenDlcList()
	{
		SteamFriends.ActivateGameOverlayToWebPage(DlcUrl);
	}

	// callbacks from steam ==========================
	private static void OnAchievementStored(UserAchievementStored_t pCallback)
	{
		if (GameId != pCallback.m_nGameID)
		{
			return;
		}

		// A max progress of zero marks a full unlock; any other value is only a progress notice
		// and is logged.
		if (0 == pCallback.m_nMaxProgress)
		{
			var achievement = AchievementByName(pCallback.m_rgchAchievementName);
			
			if (achievement != null)
			{
				achievement.IsAchieved = true;
			}

			Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' unlocked!");
		}
		else
		{
			Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' progress callback, (" + pCallback.m_nCurProgress + "," + pCallback.m_nMaxProgress + ")");	
		}
	}

	private void OnUserStatsStored(UserStatsStored_t pCallback)
	{
		if (GameId != pCallback.m_nGameID)
		{
			return;
		}

		if (EResult.k_EResultOK == pCallback.m_eResult)
		{
			Debug.Log("StoreStats - success");
		}
		else if (EResult.k_EResultInvalidParam == pCallback.m_eResult)
		{
			// One or more stats we set broke a constraint. They've been reverted,
			// and we should re-iterate the values now to keep in sync.
			Debug.Log("StoreStats - some failed to validate");
			// Fake up a callback here so that we re-load the values.
			OnUserStatsReceived(new UserStatsReceived_t {
				m_eResult = EResult.k_EResultOK,
				m_nGameID = GameId
			});
		}
		else
		{
			Debug.Log("StoreStats - failed, " + pCallback.m_eResult);
		}
		
	}

	private static void OnUserStatsReceived(UserStatsReceived_t pCallback)
	{
		if (!SteamManager.Initialized)
		{
			return;
		}

		if (GameId != pCallback.m_nGameID)
		{
			return;
		}

		if (EResult.k_EResultOK == pCallback.m_eResult)
		{
			Debug.Log("Received stats and achievements from Steam\n");
			IsInitialized = true;

			var type = typeof(Achievement);
			var achievementIds = Enum.GetNames(type);
			// Rebuilt from the enum names on every successful receipt, so a re-read replaces old
			// flags; names Steam does not know are left out and cannot be unlocked.
			Achievements.Clear();

			foreach (var achId in achievementIds)
			{
				bool isAchieved = false;
				if (SteamUserStats.GetAchievement(achId, out isAchieved))
				{
					var id = (Achievement)Enum.Parse(type, achId);
					Achievements.Add(new AchievementData(id, isAchieved));
				}
				else
				{
					Debug.LogWarning("SteamUserStats.GetAchievement failed for Achievement " + achId + "\nIs it registered in the Steam Partner site?");
				}
			}

			SteamUserStats.GetStat("10LevelsProgress", out _levelsProgress10);
			SteamUserStats.GetStat("40LevelsProgress", out _levelsProgress40);
			SteamUserStats.GetStat("100SpheresProgress", out _spheresProgress100);
			SteamUserStats.GetStat("500SpheresProgress", out _spheresProgress500);
			SteamUserStats.GetStat("1000SpheresProgress", out _spheresProgress1000);
			SteamUserStats.GetStat("3000SpheresProgress", out _spheresProgress3000);

			// Totals resume from Steam; the largest-target stat stands for the whole count,
			// because each group's counters always get the same value.
			_spheresConqueredTotal = _spheresProgress3000;
			_levelsPassesTotal = _levelsProgress40;

			Debug.Log("All steam data loaded!");
		}
		else
		{
			// Lets Update send a new stats request on the next frame.
			_statsRecieved = false;
			Debug.Log("RequestStats - failed, " + pCallback.m_eResult);
		}
	}

	// Integration points for achivemnts in the game
	public static void OnSphereConquered()
	{
		// Each conquest adds one and copies the total into all four counters; for example, the
		// 100th call unlocks Aggressor.
		_spheresConqueredTotal++;

		int total = _spheresConqueredTotal;
		_spheresProgress3000 = total;
		_spheresProgress1000 = total;
		_spheresProgress500 = total;
		_spheresProgress100 = total;

		SetStats(Achievement.Aggressor, _spheresProgress100, 100);
		SetStats(Achievement.Invader, _spheresProgress500, 500);
		SetStats(Achievement.Dominator, _spheresProgress1000, 1000);
		SetStats(Achievement.Conqueror, _spheresProgress3000, 3000);
		_requireStore = true;
	}

	public static void OnLevelPassed(int totalPassed)
	{
		// Keeps the larger of the reported and remembered counts, so reports of 12 and then 9 keep
		// the count at 12.
		_levelsPassesTotal = Mathf.Max(totalPassed, _levelsPassesTotal);
		_levelsProgress10 = _levelsProgress40 = _levelsPassesTotal;
		Debug.LogFormat("OnLevelPassed {0}", _levelsPassesTotal);
		
		SetStats(Achievement.Continuation, _levelsProgress10, 10);
		SetStats(Achievement.Midway, _levelsProgress40, 40);

		// First step
		var firstStep = AchievementById(Achievement.First_step);
		// Checks the reported totalPassed, so any call with at least one passed level unlocks
		// First_step.
		if (firstStep != null && totalPassed >= 1 && !firstStep.IsAchieved)
		{
			UnlockAchivement(Achievement.First_step);
		}
		
		_requireStore = true;
	}

	// original campaign
	public static void OnOriginalComplete()
	{
		UnlockAchivement(Achievement.Winner);
	}

	public static void OnBiowallsComplete()
	{
		UnlockAchivement(Achievement.Overlord);
	}

	public static void OnGameComplete()
	{
		UnlockAchivement(Achievement.Champion);
	}

	public static void OnCompleteWithoutLosingOrganism()
	{
		UnlockAchivement(Achievement.Strategist);
	}

	public static void OnComleteWithoutUpgrades()
	{
		UnlockAchivement(Achievement.Ascetic);
	}

	public static void OnComleteWithOneSphere()
	{
		UnlockAchivement(Achievement.Lone_warrior);
	}

	public static void OnCompleteWithoutTouching()
	{
		UnlockAchivement(Achievement.Untouchable);
	}

	public static bool IsPoolDlcPurchased()
	{
		return IsDlcPurchased(POOL_DLC_ID);
	}
	
	public static bool IsNewLifeDlcPurchased()
	{
		return IsDlcPurchased(NEWLIFE_DLC_ID);
	}
	
	public static bool IsColorsDlcPurchased()
	{
		return IsDlcPurchased(COLORS_DLC_ID);
	}
	
	public static bool IsMutationDlcPurchased()
	{
		return IsDlcPurchased(MUTATIONS_DLC_ID);
	}
	
	public static bool IsAliensDlcPurchased()
	{
		return IsDlcPurchased(ALIENS_DLC_ID);
	}
	
	public static bool IsHotColdDlcPurchased()
	{
		return IsDlcPurchased(HOTCOLD_DLC_ID);
	}
	
	public static bool IsStaticDlcPurchased()
	{
		return IsDlcPurchased(STATIC_DLC_ID);
	}

	protected static bool IsDlcPurchased(uint id)
	{
		var result = false;
		if (!SteamManager.Initialized)
		{
			return false;
		}

		try
		{
			// Debug builds treat every DLC as owned; in other builds the installed check decides,
			// and a Steam exception yields false.
			result = Debug.isDebugBuild || SteamApps.BIsDlcInstalled(new AppId_t(id));
		}
		catch (Exception)
		{
			Debug.LogErrorFormat("Failed to check DLC purchase {0}. Some steam error", id);
		}

		return result;
	}

	public static bool IsAllDlcPurchased()
	{
		// Stops at the first DLC that is not owned.
		return IsPoolDlcPurchased() 
		       && IsNewLifeDlcPurchased()
		       && IsColorsDlcPurchased()
		       && IsMutationDlcPurchased()
		       && IsAliensDlcPurchased()
		       && IsHotColdDlcPurchased()
		       && IsStaticDlcPurchased();
	}

}
