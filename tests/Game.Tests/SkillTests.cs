/*
 * Tests the skills: each New Life skill won from its boss, the Static DLC's organism skills on a
 * selected sphere, and global skills used by the player and the AIs. WinBoss leaves level 1 open
 * with the won skill in the HUD. EnemyAttack sends the points of the AI nearest sphere 1 at it.
 * CoolsDownThenFiresByHotkey checks a 20 s cooldown and the LeftControl hotkey. Commands go to
 * GameStart.Execute as text, and Dispose fails any test that logged an engine exception.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Example;
using Sylania;
using Sylania.UI;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    public class SkillTests : IDisposable
    {
        /// <summary>
        /// DLC ids passed to TestWorld.Play along with their names.
        /// </summary>
        const uint NewLife = 461200, Static = 1735800;
        const string EndPanel = "UI Root/UIDialogs/LevelEndPanel(Clone)", Hud = "UI Root/HUD/";

        /// <summary>
        /// xUnit disposes the class instance after each test, so this check closes every test.
        /// </summary>
        public void Dispose()
        {
            Assert.Empty(Engine.Exceptions);
        }

        /// <summary>
        /// Wins the boss level with New Life owned (the enemies' spheres worn down to neutral), which
        /// unlocks its skill, the first one won and so the active one; the end dialog's Exit leads to
        /// the menu, where level 1 is opened.
        /// </summary>
        static void WinBoss(int boss)
        {
            TestWorld.Play(NewLife, "NewLife", 73, boss);
            // Each AI sphere is hit for 50 until its Owner is no longer above 1; the inner loop
            // ends only when the damage changes ownership.
            foreach (var sphere in GameMaster.Instance.Spheres.Where(s => s.Owner > 1))
                while (sphere.Owner > 1)
                    sphere.ApplyDamage(50);
            // Polls one second at a time, for up to 20 seconds, until the end panel exists.
            for (int i = 0; i < 20 && GameStart.Find(EndPanel) == null; i++)
                Engine.Run(1);
            Assert.True(GameStart.Find(EndPanel + "/Skill").activeSelf);
            Ui(EndPanel + "/Buttons/Exit");
            Engine.Run(2);
            TestWorld.Open("Original", 1);
            Assert.True(GameStart.Find(Hud + "Skill").activeSelf);
        }

        static void Ui(string path)
        {
            Assert.EndsWith("clicked", GameStart.Ui(path));
        }

        static void Run(string format, params object[] args)
        {
            // InvariantCulture writes floats with a dot whatever the machine's culture, e.g. 1.5
            // becomes "1.5" in the command.
            GameStart.Execute(string.Format(CultureInfo.InvariantCulture, format, args));
        }

        static Sphere Sphere(int n)
        {
            return GameStart.Find("Sphere " + n).GetComponent<Sphere>();
        }

        static Point[] Points(Func<Point, bool> which)
        {
            // The null guard inside the predicate skips destroyed points.
            return GameMaster.Instance.PointsByOwner(p => p != null && which(p));
        }

        /// <summary>Where the AIs' points (or those given) crowd most.</summary>
        static Vector2 Crowd(Point[] enemies = null)
        {
            // Points destroyed since the array was built compare equal to null and are dropped.
            enemies = (enemies ?? Points(p => p.Owner > 1)).Where(p => p != null).ToArray();
            // Each point scores how many points, itself included, lie within 2 units; the highest
            // wins and ties go to the earlier one. With points at x 0, 1 and 5 the scores are 2, 2
            // and 1, so the point at 0 is chosen. An empty array makes First throw.
            return enemies.OrderByDescending(p => enemies.Count(q => Vector2.Distance(p.transform.position, q.transform.position) < 2)).First().transform.position;
        }

        static int Count<T>() where T : Object
        {
            return Object.FindObjectsOfType<T>().Length;
        }

        static bool Ready()
        {
            return SkillsController.Instance.IsSkillReady();
        }

        /// <summary>
        /// The player's points sent away, then the points of the AI nearest to the player's sphere
        /// sent at it, as the AI's Attack sends them.
        /// </summary>
        static Point[] EnemyAttack()
        {
            Run("click 0 -6");
            Run("key Space");
            Run("rclick 0 -6");
            var home = Sphere(1);
            // The owner of the AI sphere nearest sphere 1 is the side that attacks.
            int owner = GameMaster.Instance.Spheres.Where(s => s.Owner > 1).OrderBy(s => Vector2.Distance(s.transform.position, home.transform.position)).First().Owner;
            var attackers = Points(p => p.Owner == owner);
            foreach (var point in attackers)
                point.Attack(home);
            return attackers;
        }

        /// <summary>
        /// Cooling down 20 s from `fired`, the button does nothing; once ready, the hotkey fires the
        /// skill again (an aimed one, placed by the click given).
        /// </summary>
        static void CoolsDownThenFiresByHotkey(float fired, Func<int> effects, string click = "")
        {
            int before = effects();
            Ui(Hud + "Skill/Button");
            // Clicking the button during the cooldown must add nothing; <= also allows effects
            // that expire meanwhile.
            Assert.True(effects() <= before);
            // Runs until 19.8 s after firing. With fired 10 and Time.time 25 it runs 4.8 s, to
            // 29.8; 0.4 s more reaches 30.2. The skill must turn ready between 19.8 and 20.2 s
            // after firing.
            Engine.Run(fired + 19.8f - Time.time);
            Assert.False(Ready());
            Engine.Run(0.4f);
            Assert.True(Ready());
            before = effects();
            // LeftControl is the hotkey; for an aimed skill, the click given afterwards places it.
            Run("key LeftControl");
            Run(click);
            Assert.False(Ready());
            Assert.True(effects() > before);
        }

        [Fact]
        public void InTheStartTheSkillsStayLocked()
        {
            TestWorld.Begin();
            Engine.Run(4);
            Assert.False(GameStart.Find("UI Root/MainPanel/Skills").activeSelf);
            Assert.False(GameStart.Find("UI Root/MainPanel/Pages/Static").activeSelf);
            // This click leads to level 1, as the next assert checks.
            GameStart.Click(0, -55, 25);
            Engine.Run(2);
            Assert.Equal("level1", Application.loadedLevelName);
            Assert.False(GameStart.Find(Hud + "Skill").activeSelf);
            Assert.Null(GameStart.Find(Hud + "Skills"));
            // With the skill locked, the hotkey creates no SkillBase and logs why.
            Run("key LeftControl");
            Assert.Equal(0, Count<SkillBase>());
            Assert.Contains("log: skill: locked, New Life DLC unpaid", GameStart.Show());
        }

        [Fact]
        public void SlimeWonFromItsBossCloudsTheEnemysAttackersThenCoolsDown()
        {
            WinBoss(82);
            Ui(Hud + "Skill/Button");
            // Taken right after firing, this is the base time the cooldown helper measures from.
            float fired = Time.time;
            Assert.Equal(1, Count<SlimeCloud>());
            var attackers = EnemyAttack();
            // Nine seconds let the attackers reach the cloud. All of them must be destroyed and
            // sphere 1 must keep Hp 20.
            Engine.Run(9);
            Assert.All(attackers, p => Assert.True(p == null));
            Assert.Equal(20, Sphere(1).Hp);
            Engine.Run(1);
            // Ten seconds after firing, the cloud is gone.
            Assert.Equal(0, Count<SlimeCloud>());
            CoolsDownThenFiresByHotkey(fired, Count<SlimeCloud>);
        }

        [Fact]
        public void AntibodiesRoamAndFight()
        {
            WinBoss(92);
            Ui(Hud + "Skill/Button");
            float fired = Time.time;
            EnemyAttack();
            var antibodies = new HashSet<InfidelPoint>();
            // A point may die before a single snapshot would catch it, so every antibody seen over
            // 100 frames is gathered into the set.
            for (int i = 0; i < 100; i++, Engine.Frame())
                antibodies.UnionWith(Object.FindObjectsOfType<InfidelPoint>());
            Assert.Equal(5, antibodies.Count);
            // Antibodies belong to owner -1, neither the player's nor an AI's.
            Assert.All(antibodies, a => Assert.Equal(-1, a.Owner));
            // At least one roams more than 3 units from sphere 1.
            Assert.Contains(antibodies, a => a != null && Vector2.Distance(a.transform.position, Sphere(1).transform.position) > 3);
            // Waits up to 10 s for fighting to destroy an antibody.
            for (int i = 0; i < 10 && antibodies.All(a => a != null); i++)
                Engine.Run(1);
            Assert.Contains(antibodies, a => a == null);
            CoolsDownThenFiresByHotkey(fired, Count<InfidelPoint>);
        }

        [Fact]
        public void FrozenIsAimedCancelledByEscapeForFreeThenFreezesAndSlows()
        {
            WinBoss(102);
            Ui(Hud + "Skill/Button");
            // Escape while aiming cancels the skill and opens the pause dialog. After Resume, the
            // click places nothing and the skill stays ready, so the cancel cost nothing.
            Run("key Escape");
            Ui("UI Root/UIDialogs/PauseDialog/Buttons/Resume");
            Run("click 0 -8");
            Assert.Equal(0, Count<FrozenField>());
            Assert.True(Ready());
            var enemy = Sphere(2);
            var at = enemy.transform.position;
            Run("key LeftControl");
            Run("click {0} {1}", at.x, at.y);
            float fired = Time.time;
            Assert.Equal(1, Count<FrozenField>());
            // Position is re-read after placing; while frozen, the sphere must not move from it.
            at = enemy.transform.position;
            Engine.Run(2.5f);
            Assert.True(enemy.IgnoreMoveCommands);
            Assert.Equal(at, enemy.transform.position);
            Engine.Run(3);
            // Later, some owner-2 point moves again but below its base Speed, which shows the slow
            // after the freeze.
            Assert.Contains(Points(p => p.Owner == 2), p => !p.IgnoreMoveCommands && p.speed < p.Speed);
            Engine.Run(5);
            // By 10.5 s after firing, the sphere takes move commands again.
            Assert.False(enemy.IgnoreMoveCommands);
            CoolsDownThenFiresByHotkey(fired, Count<FrozenField>, "click 0 -8");
        }

        [Fact]
        public void BlobsPointsGoToTheFirstSideThatTouchesIt()
        {
            WinBoss(112);
            // The player's point count before firing; the blob must add at least 10.
            int points = Points(p => p.Owner == 1).Length;
            Ui(Hud + "Skill/Button");
            float fired = Time.time;
            Assert.Equal(1, Count<PointsIncubator>());
            Engine.Run(3);
            Assert.Equal(0, Count<PointsIncubator>());
            // Within 3 s the incubator is gone and its points went to the player, the first side
            // to touch it.
            Assert.True(Points(p => p.Owner == 1).Length >= points + 10);
            CoolsDownThenFiresByHotkey(fired, Count<PointsIncubator>);
        }

        [Fact]
        public void LightningKillsTheEnemysPointsNearThePlayersSpheres()
        {
            WinBoss(122);
            var attackers = EnemyAttack();
            Func<Point[]> near = () => attackers.Where(p => p != null && Vector2.Distance(p.transform.position, Sphere(1).transform.position) < 3.5f).ToArray();
            // Up to 500 frames pass until three attackers are within 3.5 units of sphere 1.
            for (int i = 0; i < 500 && near().Length < 3; i++)
                Engine.Frame();
            var struck = near();
            Assert.NotEmpty(struck);
            Ui(Hud + "Skill/Button");
            float fired = Time.time;
            Assert.Equal(1, Count<LightningField>());
            // Firing destroys the nearby attackers at once, before any engine time passes.
            Assert.All(struck, p => Assert.True(p == null));
            Engine.Run(2);
            Assert.Equal(0, Count<LightningField>());
            CoolsDownThenFiresByHotkey(fired, Count<LightningField>);
        }

        [Fact]
        public void OrganismSkillsOfASelectedSphereShieldStopsEnemyPointsNipperIsSentAtAnEnemy()
        {
            TestWorld.Play(Static, "Static", 274, 274);
            Engine.Run(1);
            // Shield stays disabled until a sphere is selected, and CaptureAntibodies is hidden on
            // this level.
            Assert.EndsWith("disabled", GameStart.Ui(Hud + "Skills/Shield/Button"));
            Assert.False(GameStart.Find(Hud + "Skills/CaptureAntibodies").activeSelf);
            var home = Sphere(1);
            // Clicking sphere 1 selects it, which makes its skills usable.
            Run("click {0} {1}", home.transform.position.x, home.transform.position.y);
            Ui(Hud + "Skills/Shield/Button");
            // After 5.5 s the shield exists with Health 15.
            Engine.Run(5.5f);
            var shield = home.GetComponentInChildren<Shield>();
            Assert.Equal(15, shield.Health);
            var attackers = EnemyAttack();
            Engine.Run(8);
            Assert.All(attackers, p => Assert.True(p == null));
            // The shield takes the hits: Hp stays 20 while the shield's Health drops.
            Assert.Equal(20, home.Hp);
            Assert.True(shield.Health < 15);

            Run("click {0} {1}", home.transform.position.x, home.transform.position.y);
            Ui(Hud + "Skills/Nipper/Button");
            Engine.Run(5.5f);
            var nipper = Object.FindObjectOfType<Nipper>();
            Assert.Equal(1, nipper.Owner);
            // Clicking the nipper selects it and turns its glow on; the right-click then sets its
            // target and turns the glow off.
            Run("click {0} {1}", nipper.transform.position.x, nipper.transform.position.y);
            Assert.True(nipper.GlowSprite.enabled);
            var target = GameMaster.Instance.Spheres.Where(s => s.Owner > 1).OrderBy(s => Vector2.Distance(s.transform.position, nipper.transform.position)).First();
            float hp = target.Hp;
            Run("rclick {0} {1}", target.transform.position.x, target.transform.position.y);
            Assert.Equal(target.transform, nipper.Target);
            Assert.False(nipper.GlowSprite.enabled);
            // Waits up to 15 s for the target to lose Hp.
            for (int i = 0; i < 15 && target.Hp >= hp; i++)
                Engine.Run(1);
            Assert.True(target.Hp < hp);
        }

        [Fact]
        public void ConnectionLinksTwoOwnSpheresAndSharesTheirDamage()
        {
            TestWorld.Play(Static, "Static", 274, 274);
            // The nearest neutral (owner 0) level-1 sphere is the one to capture and link.
            Sphere home = Sphere(1), other = GameMaster.Instance.Spheres.Where(s => s.Owner == 0 && s.Level == 1)
                .OrderBy(s => Vector2.Distance(s.transform.position, home.transform.position)).First();
            Engine.Run(10);
            // Space and a right-click on it send the player's points, repeated up to 20 times
            // until it is captured.
            for (int i = 0; i < 20 && other.Owner != 1; i++)
            {
                Run("key Space");
                Run("rclick {0} {1}", other.transform.position.x, other.transform.position.y);
                Engine.Run(3);
            }
            Run("click {0} {1}", home.transform.position.x, home.transform.position.y);
            Ui(Hud + "Skills/Connection/Button");
            // After the skill button, this click chooses the sphere to link.
            Run("click {0} {1}", other.transform.position.x, other.transform.position.y);
            var connection = Object.FindObjectOfType<Connection>();
            Assert.Same(other, connection.ConnectedSphere);
            float a = home.Hp, b = other.Hp;
            home.ApplyDamage(2);
            // Two damage to home is split, one each: Hp 20 and 10 become 19 and 9.
            Assert.Equal((a - 1, b - 1), (home.Hp, other.Hp));
            Engine.Run(20);
            // After 20 s the connection object is destroyed, so home takes the full 2 and the
            // other sphere nothing.
            Assert.True(connection == null);
            a = home.Hp;
            b = other.Hp;
            home.ApplyDamage(2);
            Assert.Equal((a - 2, b), (home.Hp, other.Hp));
        }

        [Fact]
        public void GlobalSkillsFromTheirLevelsOnForThePlayerOnAClickAndForTheAi()
        {
            TestWorld.Play(Static, "Static", 274, 283);
            Engine.Run(1);
            Assert.True(GameStart.Find(Hud + "Skills/Gravitation").activeSelf);
            Assert.False(GameStart.Find(Hud + "Skills/PushAntibodies").activeSelf);
            var skills = GlobalSkillsContainer.Instance.OwnerSkills;
            // Owners 1 to 4 each hold CaptureAntibodies then Gravitation, in that order; the
            // indexes [0] and [1] below rely on it.
            Assert.All(new[] { 1, 2, 3, 4 }, o => Assert.Equal(new[] { PlayerSkill.CaptureAntibodies, PlayerSkill.Gravitation }, skills[o].Select(s => s.Type)));

            var enemy = Crowd();
            Ui(Hud + "Skills/CaptureAntibodies/Button");
            Run("click {0} {1}", enemy.x, enemy.y);
            // The enemy points within 2 units of the click are collected right away, before the
            // capture acts on them.
            var caught = Points(p => p.Owner > 1 && Vector2.Distance(p.transform.position, enemy) < 2);
            Assert.NotEmpty(caught);
            Engine.Run(1.2f);
            Assert.Contains(caught, p => p != null && p.Owner == 1);
            Assert.False(skills[1][0].IsReady());

            // Choosing Gravitation and then cancelling with Escape leaves it ready.
            Ui(Hud + "Skills/Gravitation/Button");
            Run("key Escape");
            Ui("UI Root/UIDialogs/PauseDialog/Buttons/Resume");
            Assert.True(skills[1][1].IsReady());
            var attackers = EnemyAttack();
            Engine.Run(2);
            Ui(Hud + "Skills/Gravitation/Button");
            var centre = Crowd(attackers);
            var pulled = attackers.Where(p => p != null && Vector2.Distance(p.transform.position, centre) < 4).ToArray();
            // Spread is the mean distance of the surviving pulled points from the centre; it must
            // fall below half within 2 s.
            Func<float> spread = () => pulled.Where(p => p != null).Average(p => Vector2.Distance(p.transform.position, centre));
            float before = spread();
            Run("click {0} {1}", centre.x, centre.y);
            Assert.False(skills[1][1].IsReady());
            Engine.Run(2);
            Assert.True(spread() < before / 2);

            // Capture skills of the AI owners 2 to 4.
            var capture = skills[2].Concat(skills[3]).Concat(skills[4]).OfType<CaptureAntibodiesSkill>().ToArray();
            // Waits up to 1500 frames for some AI to fire its capture.
            for (int i = 0; i < 1500 && capture.All(s => s.IsReady()); i++)
                Engine.Frame();
            var ai = capture.First(s => !s.IsReady());
            Engine.Run(3.1f);
            // After 3.1 s, every point at least 0.5 inside the area's Radius belongs to that AI.
            Assert.All(Points(p => Vector2.Distance(p.transform.position, ai.AreaGO.transform.position) < ai.Radius - 0.5f), p => Assert.Equal(ai.OwnerID, p.Owner));
            Assert.Contains(skills[2].Concat(skills[3]).Concat(skills[4]), s => s is GravitationSkill && !s.IsReady());
        }

        [Fact]
        public void AnAisAreaSkillsFiredWithNoPointOfAnotherOwnerFireAgainAfterTheirCooldown()
        {
            TestWorld.Play(Static, "Static", 274, 283);
            Engine.Run(1);
            var skills = GlobalSkillsContainer.Instance.OwnerSkills[2].OfType<BaseMouseClickSkill>().ToArray();
            Assert.Equal(2, skills.Count(s => s.IsReady()));
            // Every point is handed to owner 2, so when its area skills fire no point of another
            // owner exists.
            foreach (var point in Points(p => p.Owner != 2))
                point.Owner = 2;
            foreach (var skill in skills)
                skill.Activate();
            // After 30.5 s, points of other owners exist again; firing now must leave both skills
            // cooling down.
            Engine.Run(30.5f);
            Assert.NotEmpty(Points(p => p.Owner != 2));
            foreach (var skill in skills)
                skill.Activate();
            Assert.All(skills, s => Assert.False(s.IsReady()));
        }

        [Fact]
        public void PushAntibodiesFromItsLevelOnForThePlayerAndTheAi()
        {
            TestWorld.Play(Static, "Static", 274, 293);
            Engine.Run(1);
            var skills = GlobalSkillsContainer.Instance.OwnerSkills;
            // PushAntibodies is the third skill, index 2, for every owner.
            Assert.All(new[] { 1, 2, 3, 4 }, o => Assert.IsType<PushAntibodiesSkill>(skills[o][2]));
            var home = Sphere(1);
            Func<Point[]> near = () => Points(p => p.Owner > 1 && Vector2.Distance(p.transform.position, home.transform.position) < 6);
            // Waits up to 1500 frames for three enemy points within 6 units of sphere 1.
            for (int i = 0; i < 1500 && near().Length < 3; i++)
                Engine.Frame();
            var pushed = near();
            Func<float> spread = () => pushed.Where(p => p != null).Average(p => Vector2.Distance(p.transform.position, home.transform.position));
            float before = spread();
            Ui(Hud + "Skills/PushAntibodies/Button");
            Assert.False(skills[1][2].IsReady());
            Engine.Run(2);
            Assert.All(pushed.Where(p => p != null), p => Assert.NotNull(p.GetComponent<TimedModifySpeed>()));
            // Pushed points carry TimedModifySpeed, and their mean distance from sphere 1 grows by
            // more than 1.
            Assert.True(spread() > before + 1);

            Engine.Run(0.5f);
            var ai = skills[2].Concat(skills[3]).Concat(skills[4]).Where(s => s is PushAntibodiesSkill && s.IsReady()).ToArray();
            Assert.NotEmpty(ai);
            // Waits for one AI push to stop being ready. No effect object exists at that moment,
            // and some exist 3.1 s later.
            for (int i = 0; i < 1500 && ai.All(s => s.IsReady()); i++)
                Engine.Frame();
            Assert.Equal(0, Count<PushAntibodiesSkillEffect>());
            Engine.Run(3.1f);
            Assert.True(Count<PushAntibodiesSkillEffect>() > 0);
        }
    }
}
