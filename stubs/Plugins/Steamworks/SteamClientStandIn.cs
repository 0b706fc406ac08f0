// Plain stand-in for the Steam client behind Steamworks.NET. It starts without Steam; the app id is
// read from steam_appid.txt as Steam reads it (the working directory, then the game's own folder);
// stats and achievements live in memory (any name counts as registered, starting at 0 / locked);
// answers come back as callback results queued here and delivered by SteamAPI.RunCallbacks
// (SteamManager's Update); every DLC is unpaid unless a test sets it owned; overlay pages are
// printed and kept.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Steamworks
{
    public static class SteamClientStandIn
    {
        public const string AppIdFileName = "steam_appid.txt";

        private static readonly List<ISteamCallback> Callbacks = new List<ISteamCallback>();
        private static readonly List<object> PendingResults = new List<object>();
        private static readonly Dictionary<string, int> IntStats = new Dictionary<string, int>();
        private static readonly HashSet<string> Achieved = new HashSet<string>();
        private static readonly List<string> UnlockedSinceStore = new List<string>();
        private static readonly HashSet<uint> OwnedDlcs = new HashSet<uint>();
        private static readonly List<string> OverlayPages = new List<string>();

        public static bool IsRunning { get; private set; }

        /// <summary>The app id read at start; 0 when steam_appid.txt is missing.</summary>
        public static uint AppId { get; private set; }

        /// <summary>The overlay pages opened so far, oldest first.</summary>
        public static IReadOnlyList<string> OpenedOverlayPages
        {
            get { return OverlayPages; }
        }

        /// <summary>
        /// Test-only: sets a DLC owned or not. Neither the game nor the start calls this; setting one
        /// owned while the client runs queues a DlcInstalled_t, as Steam sends when a DLC gets
        /// installed during a session; one set owned before the game starts Steam is owned at launch.
        /// </summary>
        public static void SetDlcOwnedForTest(uint appId, bool owned)
        {
            if (owned && OwnedDlcs.Add(appId) && IsRunning)
            {
                PendingResults.Add(new DlcInstalled_t { m_nAppID = new AppId_t(appId) });
            }
            else if (!owned)
            {
                OwnedDlcs.Remove(appId);
            }
        }

        /// <summary>
        /// For tests: forgets stats, achievements, DLC ownership, queued results and overlay pages.
        /// Registered callbacks stay, as the game registers them once per process.
        /// </summary>
        public static void Reset()
        {
            PendingResults.Clear();
            IntStats.Clear();
            Achieved.Clear();
            UnlockedSinceStore.Clear();
            OwnedDlcs.Clear();
            OverlayPages.Clear();
        }

        /// <summary>
        /// Reads the app id from steam_appid.txt, or gives 0 when there is none.
        /// </summary>
        public static uint ReadAppIdFile()
        {
            foreach (var folder in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                var path = Path.Combine(folder, AppIdFileName);
                if (!File.Exists(path))
                {
                    continue;
                }
                var text = File.ReadAllText(path).Trim();
                int digits = 0;
                while (digits < text.Length && char.IsDigit(text[digits]))
                {
                    digits++;
                }
                uint appId;
                if (uint.TryParse(text.Substring(0, digits), out appId))
                {
                    return appId;
                }
            }
            return 0;
        }

        internal static bool Start()
        {
            if (IsRunning)
            {
                return true;
            }
            AppId = ReadAppIdFile();
            if (AppId == 0)
            {
                Debug.LogWarning("Steam stand-in: no " + AppIdFileName + " found, app id 0");
            }
            IsRunning = true;
            return true;
        }

        internal static void Stop()
        {
            IsRunning = false;
        }

        internal static void Register(ISteamCallback callback)
        {
            if (!Callbacks.Contains(callback))
            {
                Callbacks.Add(callback);
            }
        }

        internal static void Unregister(ISteamCallback callback)
        {
            Callbacks.Remove(callback);
        }

        internal static void RunCallbacks()
        {
            if (!IsRunning || PendingResults.Count == 0)
            {
                return;
            }
            // Results queued by a handler wait for the next RunCallbacks.
            var results = PendingResults.ToArray();
            PendingResults.Clear();
            foreach (var result in results)
            {
                foreach (var callback in Callbacks.ToArray())
                {
                    if (callback.ResultType == result.GetType())
                    {
                        callback.Dispatch(result);
                    }
                }
            }
        }

        internal static bool RequestCurrentStats()
        {
            if (!IsRunning)
            {
                return false;
            }
            PendingResults.Add(new UserStatsReceived_t { m_nGameID = AppId, m_eResult = EResult.k_EResultOK });
            return true;
        }

        internal static bool StoreStats()
        {
            if (!IsRunning)
            {
                return false;
            }
            PendingResults.Add(new UserStatsStored_t { m_nGameID = AppId, m_eResult = EResult.k_EResultOK });
            foreach (var name in UnlockedSinceStore)
            {
                PendingResults.Add(new UserAchievementStored_t
                {
                    m_nGameID = AppId,
                    m_rgchAchievementName = name,
                    m_nCurProgress = 0,
                    m_nMaxProgress = 0
                });
            }
            UnlockedSinceStore.Clear();
            return true;
        }

        internal static bool ResetAllStats(bool achievementsToo)
        {
            if (!IsRunning)
            {
                return false;
            }
            IntStats.Clear();
            if (achievementsToo)
            {
                Achieved.Clear();
                UnlockedSinceStore.Clear();
            }
            return true;
        }

        internal static bool GetAchievement(string name, out bool achieved)
        {
            achieved = IsRunning && Achieved.Contains(name);
            return IsRunning && !string.IsNullOrEmpty(name);
        }

        internal static bool SetAchievement(string name)
        {
            if (!IsRunning || string.IsNullOrEmpty(name))
            {
                return false;
            }
            if (Achieved.Add(name))
            {
                UnlockedSinceStore.Add(name);
            }
            return true;
        }

        internal static bool GetStat(string name, out int value)
        {
            value = 0;
            if (!IsRunning || string.IsNullOrEmpty(name))
            {
                return false;
            }
            IntStats.TryGetValue(name, out value);
            return true;
        }

        internal static bool SetStat(string name, int value)
        {
            if (!IsRunning || string.IsNullOrEmpty(name))
            {
                return false;
            }
            IntStats[name] = value;
            return true;
        }

        internal static bool IsDlcOwned(uint appId)
        {
            return OwnedDlcs.Contains(appId);
        }

        internal static void OpenOverlayPage(string url)
        {
            OverlayPages.Add(url);
            Engine.Print("Steam overlay: " + url);
        }
    }
}
