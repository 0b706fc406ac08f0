// Plain stand-in for Steamworks.NET's static API classes the game and SteamManager call: SteamAPI,
// SteamUserStats, SteamApps, SteamUtils and SteamFriends. Each call goes to the in-memory Steam
// client stand-in (SteamClientStandIn).
namespace Steamworks
{
    public static class SteamAPI
    {
        /// <summary>Starts the client stand-in; it always starts.</summary>
        public static bool Init()
        {
            return SteamClientStandIn.Start();
        }

        /// <summary>Delivers the queued callback results to the registered callbacks.</summary>
        public static void RunCallbacks()
        {
            SteamClientStandIn.RunCallbacks();
        }

        public static void Shutdown()
        {
            SteamClientStandIn.Stop();
        }

        /// <summary>
        /// The stand-in never relaunches through Steam, as with steam_appid.txt beside the game.
        /// </summary>
        public static bool RestartAppIfNecessary(AppId_t unOwnAppID)
        {
            return false;
        }
    }

    public static class SteamUserStats
    {
        /// <summary>Queues a UserStatsReceived_t for the app id.</summary>
        public static bool RequestCurrentStats()
        {
            return SteamClientStandIn.RequestCurrentStats();
        }

        /// <summary>Queues a UserStatsStored_t and a UserAchievementStored_t per new unlock.</summary>
        public static bool StoreStats()
        {
            return SteamClientStandIn.StoreStats();
        }

        public static bool ResetAllStats(bool bAchievementsToo)
        {
            return SteamClientStandIn.ResetAllStats(bAchievementsToo);
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            return SteamClientStandIn.GetAchievement(pchName, out pbAchieved);
        }

        public static bool SetAchievement(string pchName)
        {
            return SteamClientStandIn.SetAchievement(pchName);
        }

        public static bool GetStat(string pchName, out int pData)
        {
            return SteamClientStandIn.GetStat(pchName, out pData);
        }

        public static bool SetStat(string pchName, int nData)
        {
            return SteamClientStandIn.SetStat(pchName, nData);
        }
    }

    public static class SteamApps
    {
        /// <summary>False (unpaid) unless a test set the DLC owned.</summary>
        public static bool BIsDlcInstalled(AppId_t appID)
        {
            return SteamClientStandIn.IsDlcOwned(appID.m_AppId);
        }
    }

    public static class SteamUtils
    {
        /// <summary>The app id read from steam_appid.txt when SteamAPI.Init ran.</summary>
        public static AppId_t GetAppID()
        {
            return new AppId_t(SteamClientStandIn.AppId);
        }
    }

    public static class SteamFriends
    {
        /// <summary>The stand-in has no overlay: the page is logged and kept.</summary>
        public static void ActivateGameOverlayToWebPage(string pchURL)
        {
            SteamClientStandIn.OpenOverlayPage(pchURL);
        }
    }
}
