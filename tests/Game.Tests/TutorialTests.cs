/*
 * Plays the in-game tutorial and the per-level hints through the UI, asserting on label text,
 * panel visibility and the time scale. Each test starts from TestWorld.Begin, and Dispose then
 * asserts that no engine exceptions were recorded, so an exception logged anywhere in a test fails
 * it. Play loads a level by number and runs six seconds so that delayed panels have appeared
 * before anything is checked.
 */
using System;
using Example;
using Steamworks;
using Sylania;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class TutorialTests : IDisposable
    {
        const string Panel = "UI Root/UIDialogs/IngameTutorialPanel(Clone)";

        public void Dispose()
        {
            Assert.Empty(Engine.Exceptions);
        }

        static string Text(string path)
        {
            return GameStart.Find(path).GetComponent<UILabel>().text;
        }

        static bool Shown(string path)
        {
            var go = GameStart.Find(path);
            // A missing object yields false rather than throwing, so absence and hiding count
            // alike.
            return go != null && go.activeInHierarchy && GameStart.Visible(go.transform);
        }

        /// <summary>Loads the level and waits past the five seconds MainPanelView waits.</summary>
        static void Play(int level)
        {
            Application.LoadLevel("level" + level);
            Engine.Run(6);
        }

        [Fact]
        public void FirstLevelShowsTheTutorialOnceThenEachSingleHintOnItsLevel()
        {
            TestWorld.Begin();
            Engine.Run(4);
            GameStart.Click(0, -55, 25);
            Engine.Run(1);
            Assert.Equal("level1", Application.loadedLevelName);
            Engine.Run(4);
            // Four seconds into the level the panel is still hidden; after two more it is open and
            // time is paused.
            Assert.False(Shown(Panel));
            Engine.Run(2);
            Assert.Equal(0f, Time.timeScale);
            for (int i = 1; i <= Scenes.IngameSlides; i++)
            {
                Assert.Equal(i + " / " + Scenes.IngameSlides, Text(Panel + "/Container/Counter"));
                // The counter is 1-based while the key is 0-based: for i = 1 the counter reads "1
                // / N" and the key is "TutorialMinor0_PC".
                Assert.Equal("TutorialMinor" + (i - 1) + "_PC", Text(Panel + "/Container/Minor"));
                Assert.EndsWith("clicked", GameStart.Ui(Panel + "/Container/Next"));
            }
            Engine.Run(2);
            Assert.False(Shown(Panel));
            Assert.Equal(1f, Time.timeScale);
            TestWorld.ForgetSettings();
            // TutorShown must still read true after TestWorld.ForgetSettings.
            Assert.True(UserSettings.Instance.TutorShown);

            Play(1);
            Assert.False(Shown(Panel));
            // Level 2 shows one single-page hint; dismissing it sets SingleTutorShown[4], so the
            // next visit to level 2 shows nothing.
            Play(2);
            Assert.Equal("1 / 1", Text(Panel + "/Container/Counter"));
            Assert.Equal("TutorialMajor9_PC", Text(Panel + "/Container/Major"));
            GameStart.Ui(Panel + "/Container/Next");
            Engine.Run(1);
            Assert.False(Shown(Panel));
            Assert.True(UserSettings.Instance.SingleTutorShown[4]);
            Play(2);
            Assert.False(Shown(Panel));
            Play(5);
            Assert.Equal("TutorialMajor5_PC", Text(Panel + "/Container/Major"));
            Assert.EndsWith("clicked", GameStart.Ui(Panel + "/Container/Next"));
        }

        [Fact]
        public void StaticHintShowsOncePerLevel()
        {
            const string hint = "UI Root/UIDialogs/StaticHint";
            TestWorld.Begin();
            SteamClientStandIn.SetDlcOwnedForTest(1735800, true);
            // With TutorShown set, the first-level tutorial panel is not expected in this test.
            UserSettings.Instance.TutorShown = true;
            UserSettings.Instance.MarkLevelPassed("level" + GameSettings.StaticFirstLevel);
            // Three visits: visit / 2 gives level offsets 0, 0, 1, matching the click x of -55,
            // -55, -45, so the hint shows on visits 0 and 2 but not on the repeat visit 1.
            for (int visit = 0; visit < 3; visit++)
            {
                Engine.Run(4);
                Assert.EndsWith("clicked", GameStart.Ui("UI Root/MainPanel/Pages/Static/Btn"));
                GameStart.Click(0, visit < 2 ? -55 : -45, 25);
                Engine.Run(2);
                Assert.Equal("level" + (GameSettings.StaticFirstLevel + visit / 2), Application.loadedLevelName);
                Engine.Run(5);
                Assert.Equal(visit != 1, Shown(hint));
                if (visit != 1)
                {
                    Assert.EndsWith("clicked", GameStart.Ui(hint + "/Close"));
                    Engine.Run(1);
                    // Closing removes the hint object entirely, so Find returns null.
                    Assert.Null(GameStart.Find(hint));
                }
                // Escape, Exit and Yes leave the level, so the next pass starts from the main
                // panel again.
                GameStart.Execute("key Escape");
                GameStart.Ui("UI Root/UIDialogs/PauseDialog/Buttons/Exit");
                GameStart.Ui("UI Root/UIDialogs/YesNoPanel(Clone)/Container/Yes");
            }
        }
    }
}
