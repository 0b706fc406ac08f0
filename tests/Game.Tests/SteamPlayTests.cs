/*
 * Plays level 1 and checks that capturing a sphere and winning the level advance the Steam stats
 * and unlock the matching achievements. Also checks that a stat raised to 2999 before the run
 * reaches its achievement on the next conquest. Stat returns whatever GetStat writes into value
 * and ignores its bool result.
 */
using Example;
using Steamworks;
using Sylania;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SteamPlayTests
    {
        static int Stat(string name)
        {
            int value;
            SteamUserStats.GetStat(name, out value);
            return value;
        }

        /// <summary>Level 1 from the menu: a neutral captured, then the AI's sphere brought down, without an upgrade or a sphere lost.</summary>
        [Fact]
        public void CapturingASphereAndWinningALevelAdvanceTheStatsAndUnlockTheirAchievements()
        {
            TestWorld.Begin();
            UserSettings.Instance.TutorShown = true;
            Engine.Run(4);
            GameStart.Click(0, -55, 25);
            Engine.Run(3);
            Assert.Equal(0, Stat("100SpheresProgress"));
            var neutral = GameStart.Find("Sphere 4").GetComponent<Sphere>();
            // Space and a right-click at that spot send the player's points, repeated up to 10
            // times until Sphere 4 is the player's.
            for (int i = 0; i < 10 && neutral.Owner != Sphere.PlayerIdx; i++)
            {
                GameStart.Execute("key Space");
                GameStart.Execute("rclick -4.1 1.7");
                Engine.Run(3);
            }
            // One capture adds 1 to both sphere counters, but First_step is not yet unlocked.
            Assert.Equal(1, Stat("100SpheresProgress"));
            Assert.Equal(1, Stat("3000SpheresProgress"));
            Assert.False(SteamTests.Achieved(SteamWrapper.Achievement.First_step));

            // Damage of 100 to every sphere above the player's id ends the level as a win.
            foreach (var sphere in GameMaster.Instance.SpheresByID(id => id > Sphere.PlayerIdx))
                sphere.ApplyDamage(100);
            Engine.Run(6);
            Assert.NotNull(GameStart.Find("UI Root/UIDialogs/LevelEndPanel(Clone)"));
            Assert.Equal(1, Stat("10LevelsProgress"));
            Assert.Equal(1, Stat("40LevelsProgress"));
            Assert.True(SteamTests.Achieved(SteamWrapper.Achievement.First_step));
            // This win unlocks Strategist and Ascetic but not Continuation.
            Assert.True(SteamTests.Achieved(SteamWrapper.Achievement.Strategist) && SteamTests.Achieved(SteamWrapper.Achievement.Ascetic));
            Assert.False(SteamTests.Achieved(SteamWrapper.Achievement.Continuation));
            Assert.Empty(Engine.Exceptions);
        }

        /// <summary>Stats that Steam kept from earlier runs: the 3000th sphere captured unlocks the achievement Steam knows as "Conqueror".</summary>
        [Fact]
        public void TheLastSphereAchievementCountsToThreeThousand()
        {
            TestWorld.Begin();
            // Waits up to 300 frames for the Steam client to run, since SetStat is asserted to
            // succeed.
            for (int i = 0; i < 300 && !SteamClientStandIn.IsRunning; i++)
                Engine.Frame();
            Assert.True(SteamUserStats.SetStat("3000SpheresProgress", 2999));
            Engine.Run(4);
            // One conquest from 2999 reaches 3000 and unlocks the achievement.
            SteamWrapper.OnSphereConquered();
            Assert.Equal(3000, Stat("3000SpheresProgress"));
            bool achieved;
            SteamUserStats.GetAchievement("Conqueror", out achieved);
            Assert.True(achieved);
        }
    }
}
