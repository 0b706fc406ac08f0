/*
 * Drives the game through TestWorld and Engine to check Pool mode. Its menu button stays hidden
 * until its DLC is owned, Play builds a random arena, a result is counted in the pool stats the
 * dialog shows, and restarts place both inner wall kinds. PlayPool is the shared setup and must
 * come first in a test: it begins the world and sets the DLC and tutorial flags before the menu
 * loads, then leaves the pool level loading. Label reads the dialog's labels, so it works only
 * while the Pool dialog is open.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using Steamworks;
using Sylania;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class PoolTests
    {
        /// <summary>
        /// Dialog ends with a slash so that a child name can be appended to it, as Label does with
        /// "Wins" and PlayPool does with "Play".
        /// </summary>
        const string Pool = "UI Root/MainPanel/Pages/Pool/Btn", Dialog = "UI Root/UIDialogs/PoolDialogPanel(Clone)/Container/";

        static string Label(string name)
        {
            return GameStart.Find(Dialog + name).GetComponent<UILabel>().text;
        }

        [Fact]
        public void ThePoolButtonStaysHiddenWhileTheDlcIsUnpaid()
        {
            TestWorld.Begin();
            // Four seconds of engine time let the menu finish loading before its button is
            // inspected.
            Engine.Run(4);
            Assert.Equal("menu", Application.loadedLevelName);
            // GameStart.Ui returns a status string, and an ending of "not there" means the button
            // could not be clicked.
            Assert.EndsWith("not there", GameStart.Ui(Pool));
            Assert.Null(GameStart.Find("UI Root/UIDialogs/PoolDialogPanel(Clone)"));
        }

        /// <summary>A fresh start with the Pool DLC owned, the menu's Pool button, then the dialog's Play.</summary>
        static void PlayPool()
        {
            TestWorld.Begin();
            // Ownership is set before Engine.Run(4) because the menu reads it while loading; set
            // later, the button would stay hidden.
            SteamClientStandIn.SetDlcOwnedForTest(412000, true);
            UserSettings.Instance.TutorShown = true;
            Engine.Run(4);
            Assert.EndsWith("clicked", GameStart.Ui(Pool));
            // A fresh world has no pool games, so both counters read zero.
            Assert.Equal(("0", "0"), (Label("Wins"), Label("Losses")));
            Assert.EndsWith("clicked", GameStart.Ui(Dialog + "Play"));
        }

        [Fact]
        public void APoolLevelIsBuiltAtRandomAndItsResultCountsInThePoolStats()
        {
            PlayPool();
            Assert.Equal("pool", Application.loadedLevelName);
            // One more second lets the arena finish building before its wall, spheres and graph
            // are inspected.
            Engine.Run(1);
            var wall = Utils.FindWall();
            Assert.StartsWith("Wall ", wall.name);
            var spheres = GameMaster.Instance.Spheres;
            Assert.Contains(spheres, s => s.Owner == Sphere.PlayerIdx);
            // Owners above 1 are taken as AIs, and the distinct count must lie between 1 and the
            // wall's MaxAi.
            var ais = spheres.Select(s => s.Owner).Where(o => o > 1).Distinct().Count();
            Assert.InRange(ais, 1, wall.MaxAi);
            // Each sphere's distance from the origin, taken as its position magnitude, must not
            // exceed the wall's Radius.
            Assert.All(spheres, s => Assert.InRange(s.transform.position.magnitude, 0, wall.Radius));
            // A ScanCount of exactly 1 means the pathfinding graph was scanned once for the built
            // arena and not rescanned.
            Assert.Equal(1, Object.FindObjectOfType<AstarPath>().graphs[0].ScanCount);
            Assert.Equal(wall.CameraSize, Camera.main.orthographicSize);

            // Damage of 1000 is meant to destroy every player sphere, so the level ends as a loss.
            foreach (var sphere in GameMaster.Instance.SpheresByID(id => id == Sphere.PlayerIdx))
                sphere.ApplyDamage(1000);
            Engine.Run(6);
            Assert.Equal(1, UserSettings.Instance.PoolLoses);
            Assert.EndsWith("clicked", GameStart.Ui("UI Root/UIDialogs/LevelEndPanel(Clone)/Buttons/Exit"));
            Engine.Run(4);
            // The settings are forgotten before the dialog reopens, so a Losses label of 1 shows
            // that the loss was kept beyond the in-memory settings.
            TestWorld.ForgetSettings();
            Assert.EndsWith("clicked", GameStart.Ui(Pool));
            Assert.Equal(("0", "1"), (Label("Wins"), Label("Losses")));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void RestartedArenasPlaceEveryInnerWall()
        {
            PlayPool();
            var walls = new HashSet<string>();
            // The arena is picked at random, so a run may repeat a kind. Up to 30 restarts are
            // made, stopping once both inner wall names have been seen.
            for (int i = 0; i < 30 && walls.Count < 2; i++)
            {
                // 0.1 s lets the restarted level spawn its walls before their names are collected.
                Engine.Run(0.1f);
                walls.UnionWith(Object.FindObjectsOfType<Wall>().Select(w => w.name).Where(n => n.StartsWith("Inner")));
                Utils.RestartLevel();
            }
            // Ordering the names makes the check independent of which kind turned up first.
            Assert.Equal(new[] { "Inner Wall Long(Clone)", "Inner Wall Short(Clone)" }, walls.OrderBy(n => n));
        }
    }
}
