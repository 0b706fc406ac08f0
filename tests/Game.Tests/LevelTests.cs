/*
 * Drives whole game levels through scripted input and checks the results. Each test calls Play to
 * start a fresh world at a level, then alternates text commands sent by Run with Engine.Run calls
 * that let time pass. It reads state back through Sphere, Points, the selector and the saved
 * settings. Attack repeats a select-all and right-click order on a sphere until its condition
 * holds or its time is spent. No fields are shared between tests, and Dispose fails any test after
 * which Engine.Exceptions is not empty.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Example;
using Sylania;
using Sylania.UI;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class LevelTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance per test and calls Dispose after each one, so an engine
        /// exception fails the test that caused it even when all its own asserts passed.
        /// </summary>
        public void Dispose()
        {
            Assert.Empty(Engine.Exceptions);
        }

        /// <summary>A fresh start with the level loaded (free content), at the difficulty given, the in-game tutorial seen.</summary>
        static void Play(int level, DifficultyLevel difficulty = DifficultyLevel.Normal)
        {
            TestWorld.Begin();
            // Settings are changed after Begin and before the level loads, so the level starts
            // with them already in place.
            UserSettings.Instance.Difficulty = difficulty;
            UserSettings.Instance.TutorShown = true;
            Application.LoadLevel("level" + level);
            // One short step lets the loaded scene start before the caller's first command.
            Engine.Run(0.04f);
        }

        static Sphere Sphere(int n)
        {
            // Spheres are looked up by scene name, e.g. Sphere(4) finds "Sphere 4"; a missing one
            // makes Find return null, and GetComponent then throws.
            return GameStart.Find("Sphere " + n).GetComponent<Sphere>();
        }

        static void Run(string format, params object[] args)
        {
            // Commands are a verb followed by space-separated arguments; the invariant culture
            // writes float coordinates such as -11.5 with a dot whatever the machine's locale.
            GameStart.Execute(string.Format(CultureInfo.InvariantCulture, format, args));
        }

        static int Points(int owner)
        {
            return GameMaster.Instance.PointsAmountByOwner(owner);
        }

        /// <summary>Every few seconds, all the player's points are sent at the sphere, until done or time is up.</summary>
        static void Attack(Sphere target, Func<bool> done, float seconds)
        {
            // t grows by the same 3 handed to Engine.Run, so seconds caps the game time used: 60
            // allows at most 20 rounds (t = 0, 3, ..., 57). done is checked before each round, so
            // an already-true condition sends no order.
            for (float t = 0; t < seconds && !done(); t += 3)
            {
                Run("key Space");
                // The target's position is read again each round, so a sphere that moves is still
                // followed.
                Run("rclick {0} {1}", target.transform.position.x, target.transform.position.y);
                Engine.Run(3);
            }
        }

        [Fact]
        public void PlayerSelectsSpheresAndPointsCapturesANeutralAndMoves()
        {
            Play(1);
            Engine.Run(12);
            // Sphere 1 is the player's home at (-11, 0). The 12 seconds before give it time to
            // gather the five or more points the selections below expect.
            Sphere home = Sphere(1), neutral = Sphere(4);
            var selector = Selector.Instance;
            Run("click -11 0");
            Assert.Equal(new[] { home }, selector.selectedSpheres);
            // A box around the home selects its points rather than the sphere, and empties the
            // sphere selection.
            Run("drag -13.5 -3 -8.5 3");
            Assert.Empty(selector.selectedSpheres);
            Assert.InRange(selector.selectedPoints.Count, 5, Points(1));
            // In circle mode, a click on an empty spot clears the point selection, and a drag
            // selects points again.
            UserSettings.Instance.SelectionMode = SelectionType.Circle;
            Run("click 0 -8");
            Assert.Empty(selector.selectedPoints);
            Run("drag -14 -3 -8 3");
            Assert.InRange(selector.selectedPoints.Count, 5, Points(1));
            Run("key Space");
            // Space selects every one of the player's points.
            Assert.Equal(Points(1), selector.selectedPoints.Count);
            UserSettings.Instance.SetPlayerRuneBonus(Runes.RuneType.SphereSpeed, 0.5f);
            // The rune bonus must be set before the capture, because the speed is checked on the
            // sphere right after it changes owner.
            Attack(neutral, () => neutral.Owner == 1, 60);
            Assert.Equal(1, neutral.Owner);
            Assert.Empty(selector.selectedPoints);
            // The captured sphere moves with its new owner's speed rune.
            Assert.Equal(4.5f, neutral.speed);

            Run("click -11 0");
            // Holding LeftShift makes the second click add the captured sphere to the selection
            // instead of replacing it.
            Run("hold LeftShift");
            Run("click {0} {1}", neutral.transform.position.x, neutral.transform.position.y);
            Run("release LeftShift");
            Assert.Equal(2, selector.selectedSpheres.Count);
            Run("rclick -8 -5");
            Engine.Run(6);
            // Both spheres must be within 3 units of the ordered point after 6 seconds.
            Assert.All(new[] { home, neutral }, s => Assert.InRange(Vector2.Distance(s.transform.position, new Vector2(-8, -5)), 0, 3));
            Run("key LeftAlt");
            Assert.Equal(2, selector.selectedSpheres.Count);
        }

        [Fact]
        public void ARightButtonDragPansTheCameraAndGivesNoOrder()
        {
            Play(1);
            Run("click -8 -4");
            Run("key LeftAlt");
            Run("hold Mouse1");
            Run("rclick -2 -1");
            Engine.Run(3);
            Assert.NotEqual(Vector2.zero, (Vector2)Camera.main.transform.position);
            Assert.Equal(new Vector2(-11, 0), (Vector2)Sphere(1).transform.position);
        }

        [Fact]
        public void FeedingPointsUpgradesAnOwnSphereToLevelThree()
        {
            Play(1);
            // The AI stands still, so no attack thins the points counted.
            GameMaster.Instance.GetAI(2).enabled = false;
            var home = Sphere(1);
            Engine.Run(1);
            // A tuple compares level, maximum HP and spawn time in one assert.
            Assert.Equal((1, 20f, 1f), (home.Level, home.MaxHP, home.spawner.SpawnTime));
            // Every 5 seconds the home's own points are sent into it; the loop stops at level 3 or
            // after 30 rounds (150 seconds).
            for (float seconds = 0; seconds < 150 && home.Level < 3; seconds += 5)
            {
                Engine.Run(5);
                Run("key Space");
                Run("rclick {0} {1}", home.transform.position.x, home.transform.position.y);
            }
            Engine.Run(3);
            // At level 3 maximum HP doubles from 20 to 40, spawn time drops from 1 to 0.33, and
            // the cap is 50 points.
            Assert.Equal((3, 40f, 0.33f), (home.Level, home.MaxHP, home.spawner.SpawnTime));
            Assert.Equal(50, home.spawner.MaxPoints);
            Run("key Space");
            int points = Points(1);
            // Points sent at a sphere already at level 3 stay selected, and the player's total
            // does not drop.
            Run("rclick {0} {1}", home.transform.position.x, home.transform.position.y);
            Engine.Run(3);
            Assert.Equal(points, Selector.Instance.selectedPoints.Count);
            Assert.True(Points(1) >= points);
        }

        [Fact]
        public void TheAiCapturesAndUpgradesOnItsOwn()
        {
            Play(4, DifficultyLevel.Hard);
            Func<Sphere[]> owned = () => GameMaster.Instance.SpheresByID(id => id == 2);
            // Polls in 5-second steps, up to 150 seconds, until owner 2 holds more than one sphere
            // and one of them is above level 1.
            for (int i = 0; i < 30 && !(owned().Length > 1 && owned().Any(s => s.Level > 1)); i++)
                Engine.Run(5);
            Assert.True(owned().Length > 1);
            var upgraded = owned().First(s => s.Level > 1);
            // A downgrade sets the lower level's mass from the sphere's own, not from the last level's.
            upgraded.ApplyDamage(upgraded.Hp);
            // The level is read after the hit: mass 1.5 if the sphere now stands at level 2,
            // otherwise 1.
            Assert.Equal(upgraded.Level == 2 ? 1.5f : 1f, upgraded.CachedRigidbody.mass);
        }

        /// <summary>
        /// A downgraded sphere stops breathing; a fractional hit regenerates back to full HP. Hit past
        /// its HP at level 2, the player's sphere carries the rest into level 1, and not into its next
        /// upgrade.
        /// </summary>
        [Fact]
        public void DamageCarriedIntoALowerLevelIsNotTakenAgainAtTheNextUpgrade()
        {
            Play(1);
            var home = Sphere(1);
            var neutral = Sphere(5);
            Engine.Run(1);
            neutral.ApplyDamage(30);
            Assert.False(neutral.SphereRenderer.GetComponent<BreathScript>().Expander.enabled);
            // Half a point of damage must be fully regenerated within 8 seconds, back to exactly
            // MaxHP.
            home.ApplyDamage(0.5f);
            Engine.Run(8);
            Assert.Equal(home.MaxHP, home.Hp);

            var stats = (0, 0f);
            // The listener keeps the level and HP of the latest signal; the downgrade below raises
            // it too, and the first check reads that.
            home.OnUpgradeSignal.AddListener(s => stats = (s.Level, s.Hp));
            Attack(home, () => home.Level == 2, 150);
            Engine.Run(2);
            // With the numbers checked here, 35 damage against level 2's 30 HP leaves 5 over, and
            // level 1's 20 less those 5 gives the 15 expected.
            home.ApplyDamage(35);
            Engine.Run(2);
            Assert.Equal((1, 15f), stats);
            // At the second upgrade the sphere must be back at a full 30, so the 5 carried into
            // level 1 are not subtracted again.
            Attack(home, () => home.Level == 2, 150);
            Engine.Run(2);
            Assert.Equal((2, 30f), stats);
        }

        [Fact]
        public void WinningSavesTheLevelAndTheNextButtonLoadsTheFollowingOne()
        {
            Play(1);
            Engine.Run(12);
            foreach (var n in new[] { 4, 3, 5 })
                Attack(Sphere(n), () => Sphere(n).Owner == 1, 60);
            var ai = Sphere(2);
            // Waits up to 120 one-second steps for the AI's sphere 2 to reach level 2 before it is
            // attacked.
            for (int i = 0; i < 120 && ai.Level < 2; i++)
                Engine.Run(1);
            var levels = new List<int>();
            Attack(ai, () =>
            {
                // LastOrDefault gives 0 for the empty list, so the first level seen is always
                // recorded; after that, only changes are added.
                if (levels.LastOrDefault() != ai.Level)
                    levels.Add(ai.Level);
                return ai.Owner != 2;
            }, 60);
            // The recorded levels must fall one at a time down to 1. Starting at 2 they read [2,
            // 1], so no level is skipped.
            Assert.Equal(Enumerable.Range(1, levels[0]).Reverse(), levels);
            Assert.NotEqual(2, ai.Owner);
            Engine.Run(3);
            // The end animation's shrink of the points finishes, though they stop at the least size.
            Assert.All(GameObject.FindGameObjectsWithTag("Point"), p => Assert.DoesNotContain(p.GetComponents<Expander>(), e => e.enabled));
            // The checks below read UserSettings.Instance again after ForgetSettings, in the same
            // way MenuTests.Saved does.
            TestWorld.ForgetSettings();
            Assert.True(UserSettings.Instance.IsLevelPassed("level1"));
            // The number of runes shown on the end panel must equal the saved total.
            Assert.Equal(GameStart.Find(EndPanel + "/Runes").transform.childCount, UserSettings.Instance.RunesTotal);
            Assert.Equal("English_Victory", ResultOfEndDialog());
            Assert.Equal("NextLabel", GameStart.Find(EndPanel + "/Buttons/Next/Label").GetComponent<UILabel>().text);
            // Ui returns text ending in "clicked" when the click went through; Next then loads
            // level2.
            Assert.EndsWith("clicked", GameStart.Ui(EndPanel + "/Buttons/Next"));
            Assert.Equal("level2", Application.loadedLevelName);
        }

        const string EndPanel = "UI Root/UIDialogs/LevelEndPanel(Clone)";

        static string ResultOfEndDialog()
        {
            var texture = GameStart.Find(EndPanel + "/Result").GetComponent<UITexture>().mainTexture;
            // A result without a texture gives null, which never equals an expected name.
            return texture == null ? null : texture.name;
        }

        [Fact]
        public void LosingShowsTheDefeatAndRestartReloadsTheLevel()
        {
            Play(3, DifficultyLevel.Hard);
            // Polls in 5-second steps, up to 200 seconds, until the end panel appears; on Hard the
            // level 3 AI is expected to win.
            for (int i = 0; i < 40 && GameStart.Find(EndPanel) == null; i++)
                Engine.Run(5);
            Assert.Equal("English_Defeat", ResultOfEndDialog());
            Assert.False(UserSettings.Instance.IsLevelPassed("level3"));
            var before = GameMaster.Instance;
            // After a defeat, the same Next button reloads level3 with a new GameMaster, and
            // sphere 1 belongs to the player again.
            Assert.EndsWith("clicked", GameStart.Ui(EndPanel + "/Buttons/Next"));
            Assert.Equal("level3", Application.loadedLevelName);
            Assert.NotSame(before, GameMaster.Instance);
            Engine.Run(1);
            Assert.Equal(1, Sphere(1).Owner);
        }

        /// <summary>Levels 1 to 71 passed, then level72's AI spheres brought down: the campaign-complete dialog, the first time only.</summary>
        [Fact]
        public void WinningTheCampaignsLastLevelShowsTheCompleteDialogOnce()
        {
            Play(72);
            for (int i = 1; i < 72; i++)
                UserSettings.Instance.MarkLevelPassed("level" + i);
            // In round 0, the first win opens the campaign-complete dialog. Round 1 runs after
            // level72 is reloaded; GlobalEndShown is already set, so the ordinary end panel opens
            // instead.
            for (int round = 0; round < 2; round++)
            {
                Engine.Run(1);
                // Every sphere with an owner id above 1 takes 100 damage.
                foreach (var sphere in GameMaster.Instance.SpheresByID(id => id > 1))
                    sphere.ApplyDamage(100);
                Engine.Run(3);
                Assert.True(UserSettings.Instance.GlobalEndShown);
                var complete = GameStart.Find("UI Root/UIDialogs/GameEndPanel(Clone)");
                Assert.Equal(round == 0, complete != null);
                if (complete != null)
                {
                    Assert.Equal("GameCompleteLabel1", complete.transform.Find("Label").GetComponent<UILabel>().text);
                    Assert.Equal(4, complete.transform.Find("Runes").childCount);
                }
                Assert.Equal(round == 1, GameStart.Find(EndPanel) != null);
                Application.LoadLevel("level72");
            }
        }

        [Fact]
        public void TheCameraPansAndZoomsWithinTheWallsLimits()
        {
            Play(1);
            var cam = Camera.main;
            var limits = Utils.FindWall().CameraLimits;
            // Holding D for half a second moves the camera to an x of at least 3, but no farther
            // than the wall's limit.
            Run("hold D");
            Engine.Run(0.5f);
            Run("release D");
            float x = cam.transform.position.x;
            Assert.InRange(x, 3, limits.xMax);

            Engine.SetMousePosition(Screen.width / 2f, Screen.height / 2f);
            // Button 2 is the middle button; dragging it 200 pixels right must move the camera
            // left by more than 2 units.
            Engine.PressMouse(2);
            Engine.Frame();
            Engine.SetMousePosition(Screen.width / 2f + 200, Screen.height / 2f);
            Engine.Run(0.1f);
            Engine.ReleaseMouse(2);
            Engine.Run(1);
            Assert.True(cam.transform.position.x < x - 2);

            // With the mouse held near the top-right corner for 5 seconds, edge scrolling must
            // stop exactly at the limits' maximum corner.
            Engine.SetMousePosition(Screen.width - 2, Screen.height - 2);
            Engine.Run(5);
            Assert.Equal(new Vector2(limits.xMax, limits.yMax), (Vector2)cam.transform.position);

            // One scroll step gives size 4. A full second of X reaches exactly 9, and of Z returns
            // exactly to 4, which shows both keys stop at fixed sizes.
            Run("scroll 1");
            Engine.Run(1);
            Assert.Equal(4f, cam.orthographicSize);
            Run("hold X");
            Engine.Run(1);
            Run("release X");
            Assert.Equal(9f, cam.orthographicSize);
            Run("hold Z");
            Engine.Run(1);
            Run("release Z");
            Assert.Equal(4f, cam.orthographicSize);
        }

        [Fact]
        public void TimeBoostAndThePauseDialog()
        {
            Play(1);
            // By the key, then by the HUD button.
            foreach (var target in new[] { "{0} Tab", "ui{0} UI Root/HUD/TimeBoost" })
            {
                Run(target, "hold");
                Engine.Run(1);
                Assert.Equal(2f, Time.timeScale);
                Run(target, "release");
                Engine.Run(1);
                Assert.Equal(1f, Time.timeScale);
            }

            const string pause = "UI Root/UIDialogs/PauseDialog";
            Run("key Escape");
            Engine.Run(1);
            Assert.True(GameStart.Find(pause).activeSelf);
            Assert.Equal(0f, Time.timeScale);
            Assert.EndsWith("clicked", GameStart.Ui(pause + "/Buttons/Resume"));
            Engine.Run(1);
            Assert.False(GameStart.Find(pause).activeSelf);
            Assert.Equal(1f, Time.timeScale);
            // The second Escape closes the dialog the first one opened.
            Run("key Escape");
            Run("key Escape");
            Engine.Run(1);
            Assert.False(GameStart.Find(pause).activeSelf);

            var level = GameMaster.Instance;
            Run("key Escape");
            // Restart asks first; only Yes replaces the GameMaster, and time scale is then back to
            // 1.
            GameStart.Ui(pause + "/Buttons/Restart");
            Assert.EndsWith("clicked", GameStart.Ui("UI Root/UIDialogs/YesNoPanel(Clone)/Container/Yes"));
            Engine.Run(1);
            Assert.NotSame(level, GameMaster.Instance);
            Assert.Equal(1f, Time.timeScale);

            Run("key Escape");
            GameStart.Ui(pause + "/Buttons/Exit");
            // No keeps level1 and leaves the pause dialog open, so Exit can be clicked again
            // without pressing Escape.
            GameStart.Ui("UI Root/UIDialogs/YesNoPanel(Clone)/Container/No");
            Engine.Run(1);
            Assert.Equal("level1", Application.loadedLevelName);
            GameStart.Ui(pause + "/Buttons/Exit");
            GameStart.Ui("UI Root/UIDialogs/YesNoPanel(Clone)/Container/Yes");
            Assert.Equal("menu", Application.loadedLevelName);
        }

        [Fact]
        public void ASpawnerStopsAtItsLevelsCapAndReplacesPointsSentAway()
        {
            Play(1);
            // After 40 seconds the count holds at 30. Once points are ordered to (-11, 6), it
            // reaches 35 within 5.5 seconds.
            Engine.Run(40);
            Assert.Equal(30, Points(1));
            Run("key Space");
            Run("rclick -11 6");
            Engine.Run(5.5f);
            Assert.Equal(35, Points(1));
        }
    }
}
