// Hazards, bosses and mutations of the DLC campaigns, reached as a player reaches them: the DLC
// owned at launch, earlier levels saved as passed, the campaign's page and the level's sphere clicked
// on the menu. Most tests first take the AI spheres down, so that only the hazard and the player act.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Example;
using Sylania;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>
    /// xUnit makes a new instance for each test and disposes it afterwards, so Dispose runs after
    /// every test in this class.
    /// </summary>
    public class HazardTests : IDisposable
    {
        /// <summary>
        /// Each campaign has one of these values, passed as the first argument of TestWorld.Play.
        /// </summary>
        const uint NewLife = 461200, Mutations = 574280, Aliens = 736450, HotCold = 1048360, Static = 1735800;
        const string EndPanel = "UI Root/UIDialogs/LevelEndPanel(Clone)";

        /// <summary>Run each frame by Until, to check a rule the whole time.</summary>
        static Action _watch;

        public void Dispose()
        {
            // _watch is static, so a watcher left behind by a failed test would otherwise run in
            // the next test's Until loops. Every test must also end with no engine exception
            // logged.
            _watch = null;
            Assert.Empty(Engine.Exceptions);
        }

        /// <summary>The AI spheres of the owners given brought down to neutral; they roam no more.</summary>
        static void Calm(Func<int, bool> owners)
        {
            // Id 1 never reaches the owners test. Every sphere chosen takes 100 damage and is then
            // held where it is.
            foreach (var sphere in GameMaster.Instance.SpheresByID(id => id > 1 && owners(id)))
            {
                sphere.ApplyDamage(100);
                Still(sphere);
            }
        }

        static void Still(Sphere sphere)
        {
            // RandomMover is optional, and a sphere without one is only stopped.
            var roamer = sphere.GetComponent<RandomMover>();
            if (roamer != null)
                roamer.enabled = false;
            sphere.Stop();
        }

        static T Get<T>(string name) where T : Component
        {
            return GameStart.Find(name).GetComponent<T>();
        }

        static void Run(string format, params object[] args)
        {
            // The invariant culture keeps a dot as the decimal separator, so a coordinate such as
            // -14.5 is sent as written even where the machine's culture uses a comma.
            GameStart.Execute(string.Format(CultureInfo.InvariantCulture, format, args));
        }

        static void Click(string button, Component target)
        {
            // The command carries the target's world x and y, and z is dropped.
            var p = target.transform.position;
            Run("{0} {1} {2}", button, p.x, p.y);
        }

        /// <summary>Frames until done, at most the seconds given; whether it came.</summary>
        static bool Until(Func<bool> done, float seconds)
        {
            // done is checked before each frame, so a condition that is already true runs no frame
            // at all. Time counts in steps of Time.FrameSeconds, not in real time, and the watcher
            // sees the state after each frame. The final done() also counts a condition that turns
            // true on the last frame.
            for (float t = 0; t < seconds && !done(); t += Time.FrameSeconds)
            {
                Engine.Frame();
                _watch?.Invoke();
            }
            return done();
        }

        /// <summary>All the player's points sent at the target again and again until it is gone.</summary>
        static bool Attack(Component target, float seconds)
        {
            // t grows by 4 each round however long the wait took, so 30 seconds give eight rounds.
            // Each round presses Space, right-clicks the target and waits up to 4 seconds. The
            // click is skipped if the target is already gone after Space.
            for (float t = 0; t < seconds && target != null; t += 4)
            {
                Run("key Space");
                if (target != null)
                    Click("rclick", target);
                Until(() => target == null, 4);
            }
            return target == null;
        }

        [Fact]
        public void AliensComeUpToTheNestsLimitFleeDieAndHoldTheWinUntilTheLastIsGone()
        {
            TestWorld.Play(Aliens, "Aliens", 174, 174);
            Calm(id => true);
            var reaper = Get<AlienReaper>("Reaper");
            var stalker = Get<AlienStalker>("Stalker");
            // State is a non-public instance field of AlienReaper. It is read through reflection,
            // as text, so the watcher can log it every frame.
            var field = typeof(AlienReaper).GetField("State", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            var seen = new List<string>();
            int health = reaper.Health;
            string state = field.GetValue(reaper).ToString();
            // state is updated only after the health check, so a hurt reaper is logged with the
            // state it had the frame before. Once the stalker's speed exceeds 3, the watcher notes
            // whether its health was 6 or less at that moment.
            _watch = () =>
            {
                if (reaper.Health < health)
                    seen.Add("reaper hurt while " + state);
                health = reaper.Health;
                state = field.GetValue(reaper).ToString();
                seen.Add(state);
                if (stalker != null && stalker.speed > 3)
                    seen.Add(stalker.Health <= 6 ? "stalker flees after 6 hits" : "stalker flees sooner");
            };
            var player = Get<Sphere>("Sphere 1");
            var nest = Get<Nest>("Nest");
            // Something hurts the player within 8 seconds, even though every AI sphere is calmed.
            Assert.True(Until(() => player.Hp < player.MaxHP, 8));

            // Only aliens with a non-zero SpawnedBy are counted, so aliens placed in the level do
            // not count toward the three.
            Func<int> spawned = () => Object.FindObjectsOfType<Alien>().Count(a => a.SpawnedBy != 0);
            Assert.True(Until(() => spawned() == 3, 20));
            // Six more seconds without a fourth show that three is the limit. Killing one must
            // then let the count refill to three within six seconds.
            Assert.False(Until(() => spawned() > 3, 6));
            Object.FindObjectsOfType<Alien>().First(a => a.SpawnedBy != 0).ApplyDamage(100);
            Assert.True(Until(() => spawned() == 2, 1));
            Assert.True(Until(() => spawned() == 3, 6));
            Assert.True(Attack(stalker, 30));
            Assert.Contains("stalker flees after 6 hits", seen);
            Assert.DoesNotContain("stalker flees sooner", seen);
            Assert.True(Attack(reaper, 40));
            // The reaper must have been Open at some frame, yet it may only have taken damage
            // while Closed.
            Assert.Contains("Open", seen);
            Assert.Contains("reaper hurt while Closed", seen);
            Assert.DoesNotContain("reaper hurt while Open", seen);
            _watch = null;

            // After the nest falls, the aliens left keep the level going: there is no end after
            // four seconds, and the player wins only once each of them is killed.
            Assert.True(Attack(nest, 40));
            Engine.Run(4);
            Assert.NotEmpty(Object.FindObjectsOfType<Alien>());
            Assert.False(GameMaster.Instance.IsEnd);
            foreach (var left in Object.FindObjectsOfType<Alien>())
                left.ApplyDamage(100);
            Engine.Run(4);
            Assert.True(GameMaster.Instance.IsWin);
        }

        [Fact]
        public void AThornKillsPointsGrassLetsASphereThroughAndClosesAPlantHoldsPointsAndSlowsSpheres()
        {
            TestWorld.Play(NewLife, "NewLife", 73, 73);
            Calm(id => id != 3);
            // The AI left holds its sphere, so the level goes on, and stands still.
            GameMaster.Instance.GetAI(3).enabled = false;
            Still(Get<Sphere>("Sphere 3"));
            Run("key Space");
            // Space fills selectedPoints, and copying the selection now fixes which points were
            // sent at the thorn.
            var sent = Selector.Instance.selectedPoints.ToArray();
            var thorn = Get<Transform>("Thorn");
            Click("rclick", thorn);
            var last = sent.Select(p => p.transform.position).ToArray();
            // last keeps each point's last live position, because a destroyed point's entry is
            // left as it was. The check after the loop therefore tests where each point died,
            // which must be within 1.5 of the thorn.
            Assert.True(Until(() =>
            {
                for (int i = 0; i < sent.Length; i++)
                    last[i] = sent[i] == null ? last[i] : sent[i].transform.position;
                return sent.All(p => p == null);
            }, 5));
            Assert.All(last, p => Assert.InRange(Vector2.Distance(p, thorn.position), 0, 1.5f));

            var player = Get<Sphere>("Sphere 1");
            var grass = GameStart.Find("Grass/Blade").GetComponent<Collider2D>();
            // The sphere at -15 0 is selected and sent to -7 0. The blade must become a trigger
            // while the sphere is still left of x = -12, so it opens ahead of the sphere, and it
            // must close again after the sphere has passed -9.
            Run("click -15 0");
            Run("rclick -7 0");
            Assert.True(Until(() => grass.isTrigger, 5));
            Assert.True(player.transform.position.x < -12);
            Assert.True(Until(() => player.transform.position.x > -9, 5));
            Assert.True(Until(() => !grass.isTrigger, 15));

            var plant = Get<Plant>("Plant");
            Engine.Run(8);
            Run("key Space");
            Click("rclick", plant);
            Engine.Run(5);
            // The held points are those ignoring move commands. A second send elsewhere leaves
            // every held point that is still alive within 0.5 of the plant.
            var held = GameMaster.Instance.Points.buffer.Where(p => p != null && p.IgnoreMoveCommands).ToArray();
            Assert.NotEmpty(held);
            Run("key Space");
            Run("rclick -7 -3");
            Engine.Run(3);
            Assert.All(held.Where(p => p != null), p => Assert.InRange(Vector2.Distance(p.transform.position, plant.transform.position), 0, 0.5f));

            Click("click", player);
            Click("rclick", plant);
            // On the plant the player's sphere slows from 3 to exactly 2.5, and moving it off
            // brings 3 back.
            Assert.True(Until(() => player.speed < 3, 6));
            Assert.Equal(2.5f, player.speed);
            Click("click", player);
            Run("rclick -14.5 1.5");
            Assert.True(Until(() => player.speed == 3, 6));
        }

        [Fact]
        public void FrozenFieldsFreezeThenSlowAndReleaseWhatLeaves()
        {
            TestWorld.Play(HotCold, "HotCold", 224, 224);
            Run("key Space");
            var sent = Selector.Instance.selectedPoints.ToArray();
            // Right-clicking FrozenGrass sends the points there. Within 5 seconds a FrozenField
            // exists and FrozenGrass is gone.
            Click("rclick", Get<Transform>("FrozenGrass"));
            Func<FrozenField> field = () => Object.FindObjectOfType<FrozenField>();
            Assert.True(Until(() => field() != null, 5));
            var frozen = field();
            Assert.True(GameStart.Find("FrozenGrass") == null);
            Engine.Run(1);
            // The frozen points are those of the sent group that ignore move commands, and each
            // must be at speed 0.
            var held = sent.Where(p => p != null && p.IgnoreMoveCommands).ToArray();
            Assert.NotEmpty(held);
            Assert.All(held, p => Assert.Equal(0f, p.speed));

            Engine.Run(2.5f);
            var player = Get<Sphere>("Sphere 1");
            Click("click", player);
            // On the field the player's sphere drops to speed 2, but unlike the points it still
            // takes move commands, so it can be sent away and regains 3.
            Click("rclick", frozen);
            Assert.True(Until(() => player.speed < 3, 5));
            Assert.Equal(2f, player.speed);
            Assert.False(player.IgnoreMoveCommands);
            Click("click", player);
            Run("rclick -15 4");
            Assert.True(Until(() => player.speed == 3, 6));

            // Once the field is gone, within 10 seconds, no point it held ignores commands any
            // more. A new field must then appear somewhere with x above 0.
            Assert.True(Until(() => frozen == null, 10));
            Assert.All(held.Where(p => p != null), p => Assert.False(p.IgnoreMoveCommands));
            Assert.True(Until(() => Object.FindObjectsOfType<FrozenField>().Any(f => f.transform.position.x > 0), 10));
        }

        [Fact]
        public void ABombKillsPointsAndHurtsASphereOnceTrapsHoldTheFirstBombOrSphereAndFitIt()
        {
            // The saved settings give the player an Upgrade rune bonus of 30 before the level
            // starts, and every AI except owner 4 is calmed.
            TestWorld.Play(Static, "Static", 274, 274, saved: s => s.SetPlayerRuneBonus(Runes.RuneType.Upgrade, 30));
            Calm(id => id != 4);
            // Traps are ordered by y, so traps[0] is the lowest one, and the bomb must sit in it
            // within 0.3 seconds.
            var traps = Object.FindObjectsOfType<StaticTrap>().OrderBy(t => t.transform.position.y).ToArray();
            var bomb = Get<Bomb>("Bomb");
            Engine.Run(0.3f);
            Assert.True(bomb.InTrap && bomb.IgnoreMoveCommands);
            Assert.InRange(Vector2.Distance(bomb.transform.position, traps[0].transform.position), 0, 0.25f);
            Assert.Equal(0.5f, traps[0].transform.localScale.x, 3);

            var player = Get<Sphere>("Sphere 1");
            Click("click", player);
            Click("rclick", traps[1]);
            Assert.True(Until(() => player.InTrap, 5));
            Assert.True(Until(() => Vector2.Distance(player.transform.position, traps[1].transform.position) < 0.25f, 5));
            // A precision of 3 compares the floats rounded to three decimals. With the player's
            // sphere in it, traps[1] must read 1 / 1.5 + 0.1 ≈ 0.767, and 1.2 / 1.5 + 0.1 = 0.9
            // once that sphere reaches level 2.
            Assert.Equal(1 / 1.5f + 0.1f, traps[1].transform.localScale.x, 3);
            Run("key Space");
            var sent = Selector.Instance.selectedPoints.ToArray();
            Click("rclick", bomb);
            Assert.True(Until(() => bomb == null, 5));
            Engine.Run(1);
            // The blast must kill at least 3 plus half of the sent points, using integer division,
            // so at least 13 of 21. It must take exactly 10 from the player's sphere.
            Assert.InRange(sent.Count(p => p == null), 3 + sent.Length / 2, sent.Length);
            Assert.Equal(player.MaxHP - 10, player.Hp);

            Click("click", player);
            // Ordered off to -15 0, the sphere is still inside traps[1] two seconds later.
            Run("rclick -15 0");
            Engine.Run(2);
            Assert.InRange(Vector2.Distance(player.transform.position, traps[1].transform.position), 0, 0.25f);

            // Up to ten rounds send the points into the player's own sphere until it reaches level
            // 2. The trap then refits around the sphere without letting it go.
            for (int i = 0; i < 10 && player.Level < 2; i++)
            {
                Run("key Space");
                Click("rclick", player);
                Engine.Run(5);
            }
            Assert.Equal(2, player.Level);
            Assert.Equal(1.2f / 1.5f + 0.1f, traps[1].transform.localScale.x, 3);
            Assert.InRange(Vector2.Distance(player.transform.position, traps[1].transform.position), 0, 0.25f);
        }

        [Fact]
        public void BossSpawnersActWhileTheBossOwnsItsSphereItsBarFollowsItAndBeatingItUnlocksTheSkill()
        {
            TestWorld.Play(NewLife, "NewLife", 73, 82);
            var boss = Get<Sphere>("Boss");
            var bar = Object.FindObjectOfType<BossHpBarView>();
            Assert.True(Until(() => Object.FindObjectOfType<SlimeCloud>() != null, 7));
            float armor = GameMaster.Instance.GetAI(6).GetRuneBonus(Runes.RuneType.Armor);
            // The expected bar value is built from the boss's hp and AI 6's armor rune bonus. With
            // a bonus of 0 it is (Hp + 25) / 675, compared to three decimals.
            Assert.Equal((boss.Hp + (20 + armor) * 1.25f) / (6 * (90 + 3 * armor) * 1.25f), bar.Value, 3);
            boss.ApplyDamage(200);
            // 200 damage leaves the boss's sphere with owner 0. The bar must then empty and hide
            // within 2 seconds, the slime clouds must go, and none may return in the next 7
            // seconds.
            Assert.Equal(0, boss.Owner);
            Assert.True(Until(() => bar.Value == 0 && !GameStart.Visible(bar.transform), 2));
            Assert.True(Until(() => Object.FindObjectOfType<SlimeCloud>() == null, 7));
            Engine.Run(7);
            Assert.Null(Object.FindObjectOfType<SlimeCloud>());

            TestWorld.Play(NewLife, "NewLife", 73, 92);
            boss = Get<Sphere>("Boss");
            Func<InfidelPoint[]> infidels = () => Object.FindObjectsOfType<InfidelPoint>();
            Assert.True(Until(() => infidels().Length > 0, 2));
            // The first infidel point must appear within 5 of the boss. After an InfidelMaster
            // shows up, points not in the earlier set must follow within 8 seconds.
            Assert.InRange(Vector2.Distance(infidels()[0].transform.position, boss.transform.position), 0, 5);
            Assert.True(Until(() => Object.FindObjectOfType<InfidelMaster>() != null, 5));
            var left = infidels();
            Assert.True(Until(() => infidels().Except(left).Any(), 8));

            TestWorld.Play(NewLife, "NewLife", 73, 102);
            Assert.True(Until(() => Object.FindObjectOfType<FrozenTrail>() != null, 2));
            // A FrozenField with BossIdx 8 must appear within 11 seconds of the trail.
            Assert.True(Until(() => Object.FindObjectsOfType<FrozenField>().Any(f => f.BossIdx == 8), 11));

            TestWorld.Play(NewLife, "NewLife", 73, 112);
            Calm(id => id < 9);
            var blobs = new List<PointsIncubator>();
            var died = new float[0];
            // Incubators are taken one at a time, up to eight, and the loop stops once a held
            // point has lasted past 13.9 seconds. died is reset for each incubator, so the check
            // after the loop concerns the last one.
            for (int i = 0; i < 8 && !died.Any(d => d > 13.9f); i++)
            {
                PointsIncubator blob = null;
                var held = new Point[0];
                // blob and held are set inside the condition, so the wait ends holding the first
                // unseen incubator that already has points inside. It must belong to owner 9 and
                // hold 8 points.
                Assert.True(Until(() => (blob = Object.FindObjectsOfType<PointsIncubator>().FirstOrDefault(b => !blobs.Contains(b))) != null
                    && (held = blob.GetComponentsInChildren<Point>()).Length > 0, 9));
                blobs.Add(blob);
                Assert.Equal((9, 8), (blob.Owner, held.Length));
                float born = Time.time;
                died = new float[held.Length];
                // A zero in died marks a point not yet seen gone, and its first absence stores the
                // seconds since born. Every point must be gone by 14.1 seconds.
                Assert.True(Until(() =>
                {
                    for (int k = 0; k < held.Length; k++)
                        died[k] = held[k] == null && died[k] == 0 ? Time.time - born : died[k];
                    return held.All(p => p == null);
                }, 15));
                Assert.All(died, d => Assert.InRange(d, 0, 14.1f));
            }
            Assert.Contains(died, d => d > 13.9f);

            TestWorld.Play(NewLife, "NewLife", 73, 122);
            Calm(id => id < 10);
            boss = Get<Sphere>("Boss");
            // Twelve seconds pass, then up to eight rounds send the points at the boss until a
            // LightningField appears.
            Engine.Run(12);
            for (int i = 0; i < 8 && Object.FindObjectOfType<LightningField>() == null; i++)
            {
                Run("key Space");
                Click("rclick", boss);
                Until(() => Object.FindObjectOfType<LightningField>() != null, 4);
            }
            Assert.NotNull(Object.FindObjectOfType<LightningField>());
            // 200 damage to every AI sphere ends the level. The end panel must show within 8
            // seconds and, half a second later, name the Lightning skill, which is now available.
            foreach (var sphere in GameMaster.Instance.SpheresByID(id => id > 1))
                sphere.ApplyDamage(200);
            Assert.True(Until(() => GameStart.Find(EndPanel) != null, 8));
            Engine.Run(0.5f);
            Assert.True(UserSettings.Instance.IsSkillAvailable(PlayerSkill.Lightning));
            Assert.Equal("AbilityLabel: LightningSkill", GameStart.Find(EndPanel + "/Skill/Label").GetComponent<UILabel>().text);
        }

        [Fact]
        public void MutationsComeWithTheirDlcArmorDoublesHpTheBombExplodesSpeedMutationsSpeedUp()
        {
            // With keep: false, no MutationBase exists after a second and Sphere 5 has max HP 20.
            // Played again with the default, Sphere 5's armor mutation gives it 40 and speed 1.5.
            TestWorld.Play(Mutations, "Mutations", 124, 125, keep: false);
            Engine.Run(1);
            Assert.Empty(Object.FindObjectsOfType<MutationBase>());
            Assert.Equal(20f, Get<Sphere>("Sphere 5").MaxHP);

            TestWorld.Play(Mutations, "Mutations", 124, 125);
            var armor = Get<Sphere>("Sphere 5");
            Assert.Equal((Mutation.Armor, 40f, 1.5f), (armor.MutationType, armor.MaxHP, armor.speed));
            Assert.Equal(Mutation.OrganismSpeed, Get<Sphere>("Sphere 6").MutationType);
            // OrganismSpeed gives 3 × 1.2 = 3.6. AntibodiesSpeed gives owner 3's points 150 × (1 +
            // that AI's PointsSpeed bonus) × 1.5, which is 225 with no bonus. All of these are
            // compared to three decimals.
            Assert.Equal(3 * 1.2f, Get<Sphere>("Sphere 6").speed, 3);
            Assert.Equal(Mutation.AntibodiesSpeed, Get<Sphere>("Sphere 3").MutationType);
            float runes = 1 + GameMaster.Instance.GetAI(3).GetRuneBonus(Runes.RuneType.PointsSpeed);
            Assert.All(GameMaster.Instance.Points.buffer.Where(p => p != null && p.Owner == 3), p => Assert.Equal(150 * runes * 1.5f, p.speed, 3));

            Calm(id => id != 4);
            var bomb = Get<Sphere>("Sphere 4");
            var player = Get<Sphere>("Sphere 1");
            Assert.Equal((Mutation.Bomb, 4, 10f), (bomb.MutationType, bomb.Owner, bomb.MaxHP));
            var blasts = new HashSet<int>();
            for (int i = 0; i < 60 && !blasts.Contains(-2); i++)
            {
                // beyond lies 1.5 past the bomb on the line from the player, so the move takes the
                // player's sphere across the bomb: with the player at (-3, 0) and the bomb at (0,
                // 0) it is (1.5, 0). If the two positions match, normalized gives zero and beyond
                // is the bomb itself.
                var beyond = bomb.transform.position + (bomb.transform.position - player.transform.position).normalized * 1.5f;
                Run("key Space");
                // Each round first sends the points off to -15 -7, then selects the player's
                // sphere alone and moves it.
                Run("rclick -15 -7");
                Click("click", player);
                Run("rclick {0} {1}", beyond.x, beyond.y);
                // For half a second, every Explosion present adds its IgnoreOwner. Rounds stop
                // once -2 is seen, after at most 60, and only -2 and 0 may have occurred.
                Until(() =>
                {
                    foreach (var blast in Object.FindObjectsOfType<Explosion>())
                        blasts.Add(blast.IgnoreOwner);
                    return blasts.Contains(-2);
                }, 0.5f);
            }
            Assert.Equal(new[] { -2, 0 }, blasts.OrderBy(o => o));
        }
    }
}
