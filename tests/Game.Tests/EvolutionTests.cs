/*
 * Drives the evolution panel as a player would and reads it back through Evolution.Describe. Open
 * calls TestWorld.Begin on a data path, runs four seconds, writes the given runes straight into
 * the saved inventory and clicks the menu's Evolution button. Drag moves runes between the places
 * the tests name, and Back closes the panel. Because every Open begins the world again, reopening
 * on the same data path shows only what closing the panel stored: the build, its bonuses and the
 * inventory.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using Sylania;
using Sylania.UI;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class EvolutionTests
    {
        const string Panel = "UI Root/UIDialogs/EvolutionPanel(Clone)";

        /// <summary>The menu reached from the intro, runes won as EndLevelDialog saves them, then the menu's Evolution button.</summary>
        static Transform Open(string dataPath, params string[] runes)
        {
            TestWorld.Begin(dataPath);
            Engine.Run(4);
            foreach (var rune in runes)
            {
                // Each rune string is a RuneType name followed by a one-digit level, so "Armor2"
                // is saved as Armor at level 2. A two-digit level would be misread, and a name not
                // in the enum makes Enum.Parse throw.
                var total = UserSettings.Instance.RunesTotal;
                var type = (Runes.RuneType)System.Enum.Parse(typeof(Runes.RuneType), rune.Substring(0, rune.Length - 1));
                // total++ passes the old count as the inventory index and then counts the rune.
                // Runes therefore fill indices RunesTotal, RunesTotal + 1 and so on, and
                // RunesTotal is written back after each one.
                UserSettings.Instance.SaveInventoryRune(type, rune[rune.Length - 1] - '0', total++);
                UserSettings.Instance.RunesTotal = total;
            }
            // The button is clicked only after all runes are stored, so the panel opens with them
            // in its inventory.
            Assert.EndsWith("clicked", GameStart.Ui("UI Root/MainPanel/Evolution"));
            return GameStart.Find(Panel).transform;
        }

        static string Drag(Transform panel, params string[] moves)
        {
            // Moves come as from, to pairs, and an odd count would index past the end. One second
            // runs after all the moves and before the panel is described.
            for (int i = 0; i < moves.Length; i += 2)
                Evolution.Drag(panel, moves[i], moves[i + 1]);
            Engine.Run(1);
            return Evolution.Describe(panel);
        }

        static void Back()
        {
            // Closing must remove the panel within half a second, and the engine must have logged
            // no exception up to then.
            Assert.EndsWith("clicked", GameStart.Ui(Panel + "/Back"));
            Engine.Run(0.5f);
            Assert.Null(GameStart.Find(Panel));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void RunesWonAreBuiltIntoBonusesThatAreSavedOnClose()
        {
            var dataPath = TestWorld.NewDataPath();
            var panel = Open(dataPath, "Upgrade1", "Armor2", "PointsSpeed2", "Armor3", "Armor2");
            Assert.Contains("inventory: Armor3 Armor2 Armor2 PointsSpeed2 Upgrade1", Evolution.Describe(panel));
            // Levels/Original stays hidden while the panel is open and is shown again once Back
            // closes it.
            Assert.False(GameStart.Find("Levels/Original").activeSelf);
            Assert.False(panel.Find("NextLevel").gameObject.activeSelf);

            // Each move shifts the inventory left. The first inv0 takes Armor3 to slot0, the next
            // inv0 is the first Armor2 and goes to slot3, and inv1 is then PointsSpeed2, which
            // leaves Armor2 and Upgrade1.
            var state = Drag(panel, "inv0", "slot0", "inv0", "slot3", "inv1", "slot1");
            Assert.Contains("inventory: Armor2 Upgrade1", state);
            Assert.Contains("build: slot0=Armor3 slot1=PointsSpeed2 slot3=Armor2", state);
            Assert.Contains("Armor: bar 0.33, counter 33", state);
            Assert.Contains("PointsSpeed: bar 0.13, counter 13", state);

            // Taking the Armor2 back drops Armor from 0.33 to 0.20. That 0.20 is the bar for
            // Armor3 alone, whose saved bonus of 6 is asserted below. Both readings fit a bonus
            // sum over 30, the limit the third test names: 10 / 30 and 6 / 30.
            state = Drag(panel, "slot3", "inv");
            Assert.Contains("inventory: Armor2 Armor2 Upgrade1", state);
            Assert.Contains("Armor: bar 0.20, counter 20", state);

            Back();
            Assert.True(GameStart.Find("Levels/Original").activeSelf);
            // Open begins the world again on the same data path and adds no runes, so what follows
            // reads only what closing the panel saved.
            panel = Open(dataPath);
            var saved = UserSettings.Instance;
            Assert.Equal(6f, saved.GetPlayerRuneBonus(Runes.RuneType.Armor));
            Assert.Equal(0.106f, saved.GetPlayerRuneBonus(Runes.RuneType.PointsSpeed));
            Assert.Equal("Armor_3", saved.GetBuildRune(EvolutionPanelView.PlayerBuildPrefix, 0));
            // The three runes left in the inventory (Armor2, Armor2, Upgrade1) are all that
            // RunesTotal counts; the built runes are kept apart under PlayerBuildPrefix.
            Assert.Equal(3, saved.RunesTotal);
            Assert.Contains("build: slot0=Armor3 slot1=PointsSpeed2", Evolution.Describe(panel));
        }

        /// <summary>The player's sphere and its points in level1, after a second.</summary>
        static string PlayerSphereInLevel1()
        {
            Application.LoadLevel("level1");
            Engine.Run(1);
            var sphere = GameStart.Find("Sphere 1").GetComponent<Sphere>();
            // Speeds are formatted with the invariant culture and deduplicated, so a single value
            // is listed when all points move alike.
            var speeds = sphere.GetPoints().Select(p => p.speed.ToString("0.0", System.Globalization.CultureInfo.InvariantCulture));
            return "hp " + sphere.MaxHP + ", to upgrade " + sphere.PointsToUpgrade + ", points' speed " + string.Join(" ", speeds.Distinct());
        }

        [Fact]
        public void TheBuildClosedInThePanelGivesThePlayersSpheresItsBonusesInTheNextLevel()
        {
            TestWorld.Begin();
            Assert.Equal("hp 20, to upgrade 40, points' speed 150.0", PlayerSphereInLevel1());
            var panel = Open(null, "Armor3", "Upgrade1", "PointsSpeed2");
            // Each inv0 takes the first rune left, so the three runes fill slots 0, 1 and 2
            // whatever their listed order.
            Drag(panel, "inv0", "slot0", "inv0", "slot1", "inv0", "slot2");
            Back();
            // Against the first reading, hp rises by the 6 of Armor3 and the points to upgrade
            // fall by 1 for Upgrade1. The speed becomes 150 × 1.106 = 165.9, using the
            // PointsSpeed2 bonus of 0.106 saved in the first test.
            Assert.Equal("hp 26, to upgrade 39, points' speed 165.9", PlayerSphereInLevel1());
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void ARunePastItsTypesLimitIsRefusedAndTheBonusIsClamped()
        {
            var panel = Open(null, "Armor3", "Armor3", "Armor3", "Armor3", "Armor3", "Armor2", "Armor1", "Upgrade1");
            // Four Armor3 go in, then inv1, which is the Armor2 behind the one remaining Armor3.
            // That gives 4 × 6 + 4 = 28, shown as 0.93 of 30.
            var state = Drag(panel, "inv0", "slot0", "inv0", "slot1", "inv0", "slot2", "inv0", "slot3", "inv1", "slot4");
            Assert.Contains("Armor: bar 0.93, counter 93", state);

            // 28 placed is under the limit of 30, so a level 3 rune is still taken and the sum clamped.
            state = Drag(panel, "inv0", "slot5");
            Assert.Contains("slot5=Armor3", state);
            Assert.Contains("Armor: bar 1.00, counter 100", state);

            // With 34 placed, the limit is passed. Armor1 is refused and slot6 stays empty, yet a
            // rune of another type, Upgrade1, still fits that slot.
            Evolution.Drag(panel, "inv0", "slot6");
            state = Evolution.Describe(panel);
            Assert.Contains("inventory: Armor1 Upgrade1", state);
            Assert.DoesNotContain("slot6", state);
            Assert.Contains("Armor: bar 1.00, counter 100, Max", state);
            Assert.Contains("slot6=Upgrade1", Drag(panel, "inv1", "slot6"));

            Back();
            // Only the clamped 30 is saved for Armor, not the 34 placed.
            Assert.Equal(30f, UserSettings.Instance.GetPlayerRuneBonus(Runes.RuneType.Armor));
            Assert.Equal(1f, UserSettings.Instance.GetPlayerRuneBonus(Runes.RuneType.Upgrade));
        }

        [Fact]
        public void TheCombinerTakesRunesOfOneKindAndMakesOneOfTheNextLevel()
        {
            var panel = Open(null, "Armor1", "Armor1", "Armor1", "Armor1", "Armor1", "Upgrade1", "Armor2", "SphereSpeed3");
            var created = new List<string>();
            panel.GetComponent<EvolutionPanelView>().CreateInventoryRuneSignal.AddListener((type, level) => created.Add(type.ToString() + level));

            // The inventory lists SphereSpeed3 and Armor2 ahead of the five Armor1. After the
            // first Armor1 leaves, inv0, inv1 and inv6 are SphereSpeed3, Armor2 and Upgrade1; the
            // combiner turns these away because they differ from the Armor1 already in it, and
            // they stay in the inventory.
            var state = Drag(panel, "inv2", "comb", "inv0", "comb", "inv1", "comb", "inv6", "comb", "inv2", "comb");
            Assert.Contains("inventory: SphereSpeed3 Armor2 Armor1 Armor1 Armor1 Upgrade1", state);
            Assert.Contains("combiner: Armor1 Armor1", state);
            Assert.Empty(created);

            // The third Armor1 makes one Armor2: it is raised through CreateInventoryRuneSignal,
            // it lands in the inventory, and the combiner empties.
            state = Drag(panel, "inv2", "comb");
            Assert.Equal(new[] { "Armor2" }, created);
            Assert.Contains("inventory: SphereSpeed3 Armor2 Armor2 Armor1 Armor1 Upgrade1", state);
            Assert.Contains("combiner: " + System.Environment.NewLine, state);

            // Two Armor1 go in, and comb1 takes the second one back out, so one is left in the
            // combiner.
            Assert.Contains("combiner: Armor1" + System.Environment.NewLine, Drag(panel, "inv3", "comb", "inv3", "comb", "comb1", "inv"));
            Back();
            // The Armor1 still in the combiner at closing is saved back into the inventory. Six
            // runes are therefore read from indices 0 to RunesTotal − 1.
            var saved = Enumerable.Range(0, UserSettings.Instance.RunesTotal).Select(i => UserSettings.Instance.GetInventoryRune(i));
            Assert.Equal("SphereSpeed3 Armor2 Armor2 Armor1 Armor1 Upgrade1", string.Join(" ", saved.Select(r => r.Key.ToString() + r.Value)));
        }
    }
}
