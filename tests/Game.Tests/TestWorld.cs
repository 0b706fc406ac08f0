// Test helper: a fresh engine and game state for each test, in a data folder of its own. The
// engine and the game keep their state in statics, so tests run one at a time.
using System;
using System.IO;
using System.Reflection;
using Example;
using Sylania;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public static class TestWorld
    {
        /// <summary>A new data folder, the saved settings forgotten, and the start on its first scene.</summary>
        public static string Begin(string dataPath = null)
        {
            dataPath = dataPath ?? NewDataPath();
            ForgetSettings();
            Steamworks.SteamClientStandIn.Reset();
            Go.killAllTweens();
            GameStart.Begin(dataPath);
            return dataPath;
        }

        public static string NewDataPath()
        {
            return Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"), "Game_Data");
        }

        /// <summary>Drops the loaded UserSettings, so the next read loads them from disk, as a new run does.</summary>
        public static void ForgetSettings()
        {
            typeof(UserSettings).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }
    }
}
