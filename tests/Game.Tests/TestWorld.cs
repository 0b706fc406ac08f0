// Test helper: a fresh engine and game state for each test, in a data folder of its own. The
// engine and the game keep their state in statics, so tests run one at a time.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using Example;
using strange.extensions.signal.impl;
using Sylania;
using Sylania.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public static class TestWorld
    {
        const BindingFlags Any = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// A new data folder and the start on its first scene, with the game's statics as in a new
        /// process: the saved settings forgotten, Steam not yet started, no tween or timer left.
        /// </summary>
        public static string Begin(string dataPath = null)
        {
            dataPath = dataPath ?? NewDataPath();
            ForgetSettings();
            Steamworks.SteamClientStandIn.Reset();
            foreach (var callback in typeof(SteamWrapper).GetFields(Any).Where(f => f.FieldType.Name.StartsWith("Callback")))
                ((IDisposable)callback.GetValue(null))?.Dispose();
            typeof(SteamWrapper).GetProperty("IsInitialized").SetValue(null, false);
            typeof(SteamWrapper).GetField("_statsRecieved", Any).SetValue(null, false);
            ((IList)typeof(SteamWrapper).GetField("Achievements", Any).GetValue(null)).Clear();
            typeof(MenuManager).GetField("IsInitialized", Any).SetValue(null, false);
            Sphere.IsSphereLost = Sphere.PlayerUpgraded = Sphere.IsTouchedByEnemy = true;
            Sphere.IsSingleOrganism = false;
            typeof(TimeController).GetField("_timer", Any).SetValue(null, null);
            TutorialControllerBase.OnFinished = new Signal();
            typeof(MainPanelView).GetField("CurrentLevelPage", Any).SetValue(null, 0);
            typeof(MainPanelView).GetField("_pageCachedPositions", Any).SetValue(null, null);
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
            typeof(UserSettings).GetField("_instance", Any).SetValue(null, null);
        }
    }
}
