using System.Collections.Generic;
using System.Linq;
using Example;
using strange.extensions.signal.impl;
using Sylania;
using Sylania.UI;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class EvolutionTests
    {
        const string Back = "UI Root/UIDialogs/EvolutionPanel(Clone)/Back";

        /// <summary>Runes won as EndLevelDialog saves them, then the panel opened as MainPanelView.ShowEvolution does.</summary>
        static EvolutionPanelView Open(int nextLevel, params string[] runes)
        {
            foreach (var rune in runes)
            {
                var total = UserSettings.Instance.RunesTotal;
                var type = (Runes.RuneType)System.Enum.Parse(typeof(Runes.RuneType), rune.Substring(0, rune.Length - 1));
                UserSettings.Instance.SaveInventoryRune(type, rune[rune.Length - 1] - '0', total++);
                UserSettings.Instance.RunesTotal = total;
            }
            Engine.Build(() =>
            {
                Kit.Add<IngameCameraController>(Kit.Go("Main Camera"));
                Kit.UiRoot();
            });
            var panel = DialogsManager.Show<EvolutionPanelView>(GUIElements.EvolutionPanel);
            panel.Initialize(new Signal(), nextLevel);
            Engine.Frame();
            return panel;
        }

        static string Drag(EvolutionPanelView panel, params string[] moves)
        {
            for (int i = 0; i < moves.Length; i += 2)
                Evolution.Drag(panel.transform, moves[i], moves[i + 1]);
            Engine.Run(1);
            return Evolution.Describe(panel.transform);
        }

        [Fact]
        public void RunesWonAreBuiltIntoBonusesThatAreSavedOnClose()
        {
            var dataPath = TestWorld.Begin();
            var panel = Open(5, "Upgrade1", "Armor2", "PointsSpeed2", "Armor3", "Armor2");
            Assert.Contains("inventory: Armor3 Armor2 Armor2 PointsSpeed2 Upgrade1", Evolution.Describe(panel.transform));

            var state = Drag(panel, "inv0", "slot0", "inv0", "slot3", "inv1", "slot1");
            Assert.Contains("inventory: Armor2 Upgrade1", state);
            Assert.Contains("build: slot0=Armor3 slot1=PointsSpeed2 slot3=Armor2", state);
            Assert.Contains("Armor: bar 0.33, counter 33", state);
            Assert.Contains("PointsSpeed: bar 0.13, counter 13", state);

            state = Drag(panel, "slot3", "inv");
            Assert.Contains("inventory: Armor2 Armor2 Upgrade1", state);
            Assert.Contains("Armor: bar 0.20, counter 20", state);

            Assert.Equal("ui UI Root/UIDialogs/EvolutionPanel(Clone)/NextLevel: clicked", GameStart.Ui("UI Root/UIDialogs/EvolutionPanel(Clone)/NextLevel"));
            Assert.Equal("level5", Application.loadedLevelName);
            Assert.Empty(Engine.Exceptions);
            TestWorld.Begin(dataPath);
            var saved = UserSettings.Instance;
            Assert.Equal(6f, saved.GetPlayerRuneBonus(Runes.RuneType.Armor));
            Assert.Equal(0.106f, saved.GetPlayerRuneBonus(Runes.RuneType.PointsSpeed));
            Assert.Equal("Armor_3", saved.GetBuildRune(EvolutionPanelView.PlayerBuildPrefix, 0));
            Assert.Equal(3, saved.RunesTotal);
            Assert.Contains("build: slot0=Armor3 slot1=PointsSpeed2", Evolution.Describe(Open(-1).transform));
        }

        [Fact]
        public void ARunePastItsTypesLimitIsRefusedAndTheBonusIsClamped()
        {
            TestWorld.Begin();
            var panel = Open(-1, "Armor3", "Armor3", "Armor3", "Armor3", "Armor3", "Armor2", "Armor1", "Upgrade1");
            var state = Drag(panel, "inv0", "slot0", "inv0", "slot1", "inv0", "slot2", "inv0", "slot3", "inv1", "slot4");
            Assert.Contains("Armor: bar 0.93, counter 93", state);

            // 28 placed is under the limit of 30, so a level 3 rune is still taken and the sum clamped.
            state = Drag(panel, "inv0", "slot5");
            Assert.Contains("slot5=Armor3", state);
            Assert.Contains("Armor: bar 1.00, counter 100", state);

            Evolution.Drag(panel.transform, "inv0", "slot6");
            state = Evolution.Describe(panel.transform);
            Assert.Contains("inventory: Armor1 Upgrade1", state);
            Assert.DoesNotContain("slot6", state);
            Assert.Contains("Armor: bar 1.00, counter 100, Max", state);
            Assert.Contains("slot6=Upgrade1", Drag(panel, "inv1", "slot6"));

            GameStart.Ui(Back);
            Assert.Equal(30f, UserSettings.Instance.GetPlayerRuneBonus(Runes.RuneType.Armor));
            Assert.Equal(1f, UserSettings.Instance.GetPlayerRuneBonus(Runes.RuneType.Upgrade));
        }

        [Fact]
        public void TheCombinerTakesRunesOfOneKindAndMakesOneOfTheNextLevel()
        {
            TestWorld.Begin();
            var panel = Open(-1, "Armor1", "Armor1", "Armor1", "Armor1", "Armor1", "Upgrade1", "Armor2", "SphereSpeed3");
            var created = new List<string>();
            panel.CreateInventoryRuneSignal.AddListener((type, level) => created.Add(type.ToString() + level));

            var state = Drag(panel, "inv2", "comb", "inv0", "comb", "inv1", "comb", "inv6", "comb", "inv2", "comb");
            Assert.Contains("inventory: SphereSpeed3 Armor2 Armor1 Armor1 Armor1 Upgrade1", state);
            Assert.Contains("combiner: Armor1 Armor1", state);
            Assert.Empty(created);

            state = Drag(panel, "inv2", "comb");
            Assert.Equal(new[] { "Armor2" }, created);
            Assert.Contains("inventory: SphereSpeed3 Armor2 Armor2 Armor1 Armor1 Upgrade1", state);
            Assert.Contains("combiner: " + System.Environment.NewLine, state);

            Assert.Contains("combiner: Armor1" + System.Environment.NewLine, Drag(panel, "inv3", "comb", "inv3", "comb", "comb1", "inv"));
            GameStart.Ui(Back);
            var saved = Enumerable.Range(0, UserSettings.Instance.RunesTotal).Select(i => UserSettings.Instance.GetInventoryRune(i));
            Assert.Equal("SphereSpeed3 Armor2 Armor2 Armor1 Armor1 Upgrade1", string.Join(" ", saved.Select(r => r.Key.ToString() + r.Value)));
        }

        /// <summary>
        /// Until a level scene is built: a bare player sphere takes the saved bonuses as Sphere.SetStats does, through ReinitalizeRunes.
        /// </summary>
        [Fact]
        public void TheSavedBonusesReachThePlayersSpheres()
        {
            TestWorld.Begin();
            UserSettings.Instance.SetPlayerRuneBonus(Runes.RuneType.Armor, 6);
            UserSettings.Instance.SetPlayerRuneBonus(Runes.RuneType.Upgrade, 2);
            UserSettings.Instance.SetPlayerRuneBonus(Runes.RuneType.PointsSpeed, 0.106f);
            Engine.RegisterResource("Speed Data/Speed Data", ScriptableObject.CreateInstance<SpeedData>());
            GameSettings.Init();
            Sphere sphere = null;
            Engine.Build(() =>
            {
                var go = Kit.Go("Sphere");
                Kit.Add<Rigidbody2D>(go);
                sphere = Kit.Add<Sphere>(go);
                sphere.spawner = Kit.Add<ObjectSpawner>(go);
                sphere.spawner.Owner = Sphere.PlayerIdx;
                sphere.MaxHP = sphere.Hp = 10;
                sphere.PointsToUpgrade = 5;
            });
            typeof(Sphere).GetMethod("ReinitalizeRunes", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(sphere, null);
            Assert.Equal(16f, sphere.MaxHP);
            Assert.Equal(3f, sphere.PointsToUpgrade);
            Assert.Equal(1.106f, sphere.spawner.PointsSpeedModification);
        }
    }
}
