// Test helper: a fresh engine and game state for each test, in a data folder of its own. The
// engine and the game keep their state in statics, so tests run one at a time.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using Example;
using Steamworks;
using strange.extensions.signal.impl;
using Sylania;
using Sylania.UI;
using UnityEngine;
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

        /// <summary>
        /// A new run with the DLC owned at launch (and what `saved` sets), the in-game tutorial seen
        /// and the campaign's levels before `level` passed; on the menu, the campaign's page, then the
        /// level's sphere clicked. keep false: the DLC answers unpaid from the moment the page is open.
        /// </summary>
        public static void Play(uint dlc, string page, int first, int level, Action<UserSettings> saved = null, bool keep = true)
        {
            Begin();
            SteamClientStandIn.SetDlcOwnedForTest(dlc, true);
            UserSettings.Instance.TutorShown = true;
            for (int i = first; i < level; i++)
                UserSettings.Instance.MarkLevelPassed("level" + i);
            saved?.Invoke(UserSettings.Instance);
            UserSettings.Instance.Save();
            Engine.Run(4);
            if (first <= 117 && level > 117)
            {
                Assert.EndsWith("clicked", GameStart.Ui("UI Root/UIDialogs/RecommendPanel(Clone)/Container/Later"));
                Engine.Run(1);
            }
            Assert.EndsWith("clicked", GameStart.Ui("UI Root/MainPanel/Pages/" + page + "/Btn"));
            SteamClientStandIn.SetDlcOwnedForTest(dlc, keep);
            ClickLevel(level);
        }

        /// <summary>The campaign's page on the menu, then the level's sphere clicked.</summary>
        public static void Open(string page, int level)
        {
            Assert.EndsWith("clicked", GameStart.Ui("UI Root/MainPanel/Pages/" + page + "/Btn"));
            ClickLevel(level);
        }

        static void ClickLevel(int level)
        {
            var sphere = UnityEngine.Object.FindObjectOfType<MenuManager>().Spheres.First(s => s.LevelIndex == level).transform.position;
            GameStart.Click(0, sphere.x, sphere.y);
            Engine.Run(2);
            Assert.Equal("level" + level, Application.loadedLevelName);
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
