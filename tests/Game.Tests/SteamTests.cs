/*
 * Checks achievements the menu unlocks from saved progress, and that a fresh save unlocks none.
 * Also checks that the Rate and DLC buttons open their store pages through the Steam overlay
 * without quitting, and that the DLC button stays while HotCold alone is unowned. RunToMenu saves
 * passed levels before the menu loads, so the menu reads them on start.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using Example;
using Steamworks;
using Sylania;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SteamTests
    {
        const uint HotCold = 1048360;
        static readonly uint[] Dlcs = { 412000, 461200, 437660, 574280, 736450, HotCold, 1735800 };

        /// <summary>A new run to the menu with levels 1 to lastPassed saved as passed.</summary>
        static void RunToMenu(int lastPassed)
        {
            TestWorld.Begin();
            // Marks levels 1 to lastPassed; with 0 the loop marks none.
            for (int i = 1; i <= lastPassed; i++)
                UserSettings.Instance.MarkLevelPassed("level" + i);
            UserSettings.Instance.Save();
            Engine.Run(4);
            Assert.Equal("menu", Application.loadedLevelName);
        }

        internal static bool Achieved(SteamWrapper.Achievement id)
        {
            bool achieved;
            // The enum member's name is passed as the Steam achievement name, so the two must
            // match.
            SteamUserStats.GetAchievement(id.ToString(), out achieved);
            return achieved;
        }

        [Fact]
        public void WinnerAndOverlordUnlockOnceTheMenuFindsEachCampaignsLastLevelPassed()
        {
            // With levels up to 122 passed, Winner unlocks but not Overlord; with 123, both do,
            // along with Midway.
            RunToMenu(122);
            Assert.True(Achieved(SteamWrapper.Achievement.Winner));
            Assert.False(Achieved(SteamWrapper.Achievement.Overlord));
            RunToMenu(123);
            Assert.True(Achieved(SteamWrapper.Achievement.Winner) && Achieved(SteamWrapper.Achievement.Overlord));
            Assert.True(Achieved(SteamWrapper.Achievement.Midway));
        }

        [Fact]
        public void AFreshSavesFirstMenuUnlocksNoAchievement()
        {
            RunToMenu(0);
            Assert.True(SteamWrapper.IsInitialized);
            // Every Achievement enum value is checked, with Achieved used as the predicate.
            Assert.DoesNotContain(Enum.GetValues(typeof(SteamWrapper.Achievement)).Cast<SteamWrapper.Achievement>(), Achieved);
        }

        [Fact]
        public void DlcButtonAndRateDialogOpenTheirStorePages()
        {
            TestWorld.Begin();
            // Owned at launch: no install notice, so the DLC button does not restart the game.
            SteamClientStandIn.SetDlcOwnedForTest(Dlcs[0], true);
            // With level23 passed, the menu shows RecommendPanel, whose Rate is clicked next.
            UserSettings.Instance.MarkLevelPassed("level23");
            UserSettings.Instance.Save();
            Engine.Run(4);
            Assert.EndsWith("clicked", GameStart.Ui("UI Root/UIDialogs/RecommendPanel(Clone)/Container/Rate"));
            Engine.Run(1);
            Assert.EndsWith("clicked", GameStart.Ui("UI Root/MainPanel/Dlc/Btn"));
            // Pages are recorded in click order: the Rate page first, then the DLC page.
            Assert.Equal(new[] { "http://store.steampowered.com/recommended/recommendgame/386260", "https://store.steampowered.com/dlc/386260/" },
                SteamClientStandIn.OpenedOverlayPages);
            Assert.False(Engine.QuitRequested);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void DlcButtonStaysWhileHotColdIsUnpaid()
        {
            TestWorld.Begin();
            // Every listed DLC except HotCold is owned.
            foreach (var dlc in Dlcs.Where(d => d != HotCold))
                SteamClientStandIn.SetDlcOwnedForTest(dlc, true);
            Engine.Run(4);
            Assert.True(GameStart.Find("UI Root/MainPanel/Dlc").activeSelf);
        }
    }
}
