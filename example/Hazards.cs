// The campaigns' hazards in a level: grass, a plant and a thorn (73-123), a nest spawning aliens, a
// reaper and a stalker (174-223), frozen fields, their spawner and a frozen grass (224-273), static
// traps and a bomb (274-323); the prefabs they instantiate, the explosions, the mutation visuals,
// and what `show` prints of hazards, bosses and mutations.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Sylania;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// Builds the hazard prefabs once into these static fields. For each level, it instantiates
        /// the hazards of the campaign whose range contains the level number, placed relative to
        /// the first sphere and the wall radius. RegisterHazardPrefabs ends by building the boss
        /// prefabs, and registers the mutation visuals as resources instead of keeping them in
        /// fields. BuildLevelMutations gives every sphere after the first a mutation type derived
        /// from the level number. DescribeLevelMore prints each hazard object once with a short
        /// per-kind state, followed by the boss HP bar's value.
        /// </summary>
        public static GameObject HazardGrass, HazardPlant, HazardThorn, HazardFrozenGrass, HazardTrap;
        public static Alien HazardAlien, HazardReaper, HazardStalker;
        public static Nest HazardNest;
        public static Bomb HazardBomb;
        public static FrozenField HazardFrozenField;

        static partial void RegisterHazardPrefabs()
        {
            HazardGrass = Kit.Go("Grass");
            var blade = Kit.Go("Blade", HazardGrass);
            // The blade's solid 1 by 3 collider becomes GrassTrigger's TargetCollider, and State
            // reports the grass open while this collider is a trigger.
            var wall = Kit.Add<BoxCollider2D>(blade);
            wall.size = new Vector2(1, 3);
            // A larger 2 by 4 trigger surrounds the blade; the mask of -1 lets every layer count
            // as touching.
            var detector = Kit.Add<BoxCollider2D>(Kit.Go("Detector", HazardGrass));
            detector.size = new Vector2(2, 4);
            detector.isTrigger = true;
            Kit.Set(Kit.Add<GrassTrigger>(HazardGrass), "Detector", detector, "TouchingMask", (LayerMask)(-1), "TargetCollider", wall,
                "Trigger", Kit.Add<Sylania.EventTrigger>(blade));

            HazardPlant = Trigger(Kit.Go("Plant"), 1.5f).gameObject;
            Kit.Set(Kit.Add<Plant>(HazardPlant), "PointGrabber", Kit.Go("Grabber", HazardPlant).transform);
            HazardThorn = Trigger(Kit.Go("Thorn"), 0.8f).gameObject;
            // DestroyOnContact lists only the Point tag, which the point prefab carries.
            Kit.Set(Kit.Add<DestroyOnContact>(HazardThorn), "Tags", new[] { "Point" });

            // Speed 2, health 6 and roaming; the trailing pairs go straight to Kit.Set.
            HazardAlien = Alien<Alien>("Alien", 2, 6, true, "DamageBeforeEscape", 2f, "EscapeSpeedBonus", 3f);
            HazardReaper = Alien<AlienReaper>("Reaper", 4, 8, true);
            var paws = new ReaperPaw[2];
            for (int i = 0; i < 2; i++)
            {
                // With i = 0 and 1, the paws sit at x -0.6 and 0.6, 0.6 up. Their disabled tweens
                // turn them to 40 and -40 degrees.
                var paw = Kit.Go("Paw", HazardReaper.gameObject, i * 1.2f - 0.6f, 0.6f);
                Trigger(paw, 0.4f);
                Kit.Add<TweenRotation>(paw).to = new Vector3(0, 0, 40 - 80 * i);
                paw.GetComponent<TweenRotation>().enabled = false;
                paws[i] = Kit.Add<ReaperPaw>(paw);
            }
            Kit.Set(HazardReaper, "Paws", paws);
            HazardStalker = Alien<AlienStalker>("Stalker", 3, 12, false, "StalkUpdateTime", 2f, "DamageBeforeEscape", 5f, "EscapeSpeedBonus", 3f, "DamageToSpheres", 5, "SearchRadius", 8f,
                "AttackEffect", LevelKit.Particle("Bite", 0.5f));
            // The nest is tagged Alien like the aliens it spawns, with radius 1 and speed 0; its
            // mass of 50 goes on the body that Element added.
            HazardNest = Element<Nest>("Nest", "Alien", 1, 0);
            HazardNest.Health = 12;
            HazardNest.GetComponent<Rigidbody2D>().mass = 50;
            Kit.Set(HazardNest, "BackSprite", LevelKit.Renderer(HazardNest.gameObject, "Back"), "RaceSprites",
                new[] { new Nest.SpriteData { Body = LevelKit.Sprite("Nest"), Back = LevelKit.Sprite("NestBack") } });
            // The spawner clones HazardAlien with SpawnDelay 4 and MaxSpawnedOnScreen 3, so the
            // alien prefab must be built before this line.
            Kit.Set(Kit.Add<AlienSpawner>(HazardNest.gameObject), "TargetPrefab", HazardAlien, "SpawnDelay", 4f, "MaxSpawnedOnScreen", 3);

            HazardFrozenField = FrozenFieldPrefab();
            HazardFrozenGrass = Trigger(Kit.Go("FrozenGrass"), 0.7f).gameObject;
            // The frozen grass spawns the field prefab built just above with FieldSize 3, so
            // HazardFrozenField must be set first.
            Kit.Set(Kit.Add<TriggerSpawner>(HazardFrozenGrass), "ObjectToSpawn", HazardFrozenField, "FieldSize", 3f);

            HazardTrap = Trigger(Kit.Go("Trap"), 1.5f).gameObject;
            // A second trigger ring of the same radius is added, disabled at start.
            Trigger(Kit.Go("Ring", HazardTrap), 1.5f).enabled = false;
            Kit.Set(Kit.Add<StaticTrap>(HazardTrap), "ScaleOffset", 0.1f);
            HazardBomb = Element<Bomb>("Bomb", "Bomb", 0.6f, 1);
            HazardBomb.Health = 3;
            // The bomb's own explosion is a child dealing 10 damage; the mutation explosion below
            // has no parent and deals 8.
            HazardBomb.Explosion = Blast(HazardBomb.gameObject, 10);

            Engine.RegisterResource("Prefabs/Mutations/Explosion", Blast(null, 8).gameObject);
            // Each mutation visual is a parentless renderer registered under
            // Prefabs/Mutations/Mutation plus its name, such as Prefabs/Mutations/MutationArmor.
            foreach (var mutation in new[] { "Armor", "Bomb", "OrganismSpeed", "AntibodiesSpeed" })
                Engine.RegisterResource("Prefabs/Mutations/Mutation" + mutation, LevelKit.Renderer(null, "Mutation" + mutation).gameObject);
            // RegisterBossPrefabs clones PointPrefab, so that field must already be set when this
            // runs.
            RegisterBossPrefabs();
        }

        static CircleCollider2D Trigger(GameObject go, float radius)
        {
            var collider = Kit.Add<CircleCollider2D>(go);
            collider.isTrigger = true;
            collider.radius = radius;
            return collider;
        }

        /// <summary>A moving element with its body, round collider and renderer.</summary>
        static T Element<T>(string name, string tag, float radius, float speed) where T : SceneElementBase
        {
            var go = Kit.Go(name);
            go.tag = tag;
            Kit.Add<Rigidbody2D>(go);
            Kit.Add<CircleCollider2D>(go).radius = radius;
            Kit.Add<SpriteRenderer>(go);
            var element = Kit.Add<T>(go);
            element.Speed = speed;
            return element;
        }

        /// <summary>An alien, wandering over the middle of any level when it roams.</summary>
        static T Alien<T>(string name, float speed, int health, bool roams, params object[] fields) where T : Alien
        {
            // Every alien gets radius 0.6; the extra field pairs are applied before health and
            // mover.
            var alien = Kit.Set(Element<T>(name, "Alien", 0.6f, speed), fields);
            alien.Health = health;
            if (roams)
            {
                var mover = Kit.Add<RandomMover>(alien.gameObject);
                // The rect spans x -8 to 8 and y -4 to 4, with 1 to 3 seconds between moves.
                mover.SetBounds(new Rect(-8, -4, 16, 8));
                mover.DelayBetweenMoves = new Vector2(1, 3);
            }
            return alien;
        }

        /// <summary>An explosion (inactive until activated) that hurts spheres and kills the points it meets.</summary>
        static Explosion Blast(GameObject parent, int damage)
        {
            var go = Kit.Go("Explosion", parent);
            Kit.Add<SpriteRenderer>(go);
            Kit.Add<CircleCollider2D>(go).radius = 1;
            Kit.Set(Kit.Add<DestroyOnContact>(go), "Tags", new[] { "Point" });
            var blast = Kit.Add<Explosion>(go);
            blast.ExplosionScale = 4;
            blast.ExplosionGrowDuration = 0.5f;
            blast.Lifetime = 1;
            blast.Damage = damage;
            // Opacity goes from 1 at the start of the curve to 0 at its end.
            blast.FadeCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0));
            // The explosion is left inactive, so it does nothing until its owner activates it.
            go.SetActive(false);
            return blast;
        }

        static bool InCampaign(int n, int first, int last)
        {
            // Both ends are inclusive.
            return n >= first && n <= last;
        }

        static GameObject Place(Component prefab, float x, float y)
        {
            return Place(prefab.gameObject, x, y);
        }

        static GameObject Place(GameObject prefab, float x, float y)
        {
            var go = Object.Instantiate(prefab, new Vector3(x, y, 0), Quaternion.identity);
            // Instantiate adds a (Clone) suffix to copies; restoring the prefab's name keeps the
            // names `show` prints the same as the prefab's.
            go.name = prefab.name;
            return go;
        }

        static partial void BuildLevelHazards(int number)
        {
            // x is the first sphere's horizontal position and h the wall radius. Hazards sit a few
            // units from that sphere and inside the wall; with h = 8, for example, the plant is at
            // y 4.5 and the thorn at -4.5.
            float x = LevelSpheres[0].transform.position.x, h = LevelWall.Radius;
            // Only the first campaign whose range holds the number gets hazards; a number in none
            // of the ranges gets none.
            if (InCampaign(number, GameSettings.BiowallsFirstLevel, GameSettings.BiowallsLastLevel))
            {
                Place(HazardGrass, x + 4, 0);
                Place(HazardPlant, x + 4, h - 3.5f);
                // The thorn appears only on biowall levels that unlock no skill.
                if (GameSettings.GetUnlockedSkill("level" + number) == PlayerSkill.Undefined)
                    Place(HazardThorn, x + 4, 3.5f - h);
            }
            else if (InCampaign(number, GameSettings.AliensFirstLevel, GameSettings.AliensLastLevel))
            {
                Place(HazardNest, x + 5, h - 3);
                Place(HazardReaper, x + 9, 0);
                Place(HazardStalker, x + 5, 3 - h);
            }
            else if (InCampaign(number, GameSettings.HotColdFirstLevel, GameSettings.HotColdLastLevel))
            {
                Place(HazardFrozenGrass, x + 5, 0);
                // This spawner is created directly in the level rather than instantiated, and
                // drives the shared field prefab.
                var spawner = Kit.Set(Kit.Add<FieldSpawner>(Kit.Go("FieldSpawner")), "Controller", HazardFrozenField, "SpawnDelay", 15f,
                    "Scale", new Vector2(2, 3));
                // MaxX mirrors the first sphere, two units short: x = -7 gives MaxX 5. Y stays two
                // units inside the wall: h = 6 gives -4 to 4.
                spawner.MaxX = -x - 2;
                spawner.MaxY = h - 2;
                spawner.MinY = 2 - h;
            }
            else if (InCampaign(number, GameSettings.StaticFirstLevel, GameSettings.StaticLastLevel))
            {
                Place(HazardTrap, x + 1, h - 2);
                Place(HazardTrap, x + 4, h - 2.5f);
                Place(HazardBomb, x + 4.5f, h - 2.5f);
            }
        }

        static partial void BuildLevelMutations(int number)
        {
            // Sphere 0 is skipped; the others get 1 + (k + number) % 4, always 1 to 4. For
            // example, level 150 gives k = 1 → 4 and k = 2 → 1.
            if (InCampaign(number, GameSettings.MutationsFirstLevel, GameSettings.MutationsLastLevel))
                for (int k = 1; k < LevelSpheres.Count; k++)
                    LevelSpheres[k].MutationType = (Mutation)(1 + (k + number) % 4);
        }

        /// <summary>
        /// Order matters: an object carrying several of these components is printed only under the
        /// first listed type it has.
        /// </summary>
        static readonly Type[] Hazards = { typeof(OneTrickElement), typeof(AlienSpawner), typeof(GrassTrigger), typeof(Plant), typeof(Explosion), typeof(DestroyOnContact),
            typeof(TriggerSpawner), typeof(FieldSpawner), typeof(FieldBase), typeof(StaticTrap), typeof(SlimeCloud), typeof(PointsIncubator),
            typeof(InfidelMaster), typeof(BossSpawnerBase), typeof(MutationBase) };

        static partial void DescribeLevelMore(StringBuilder sb)
        {
            // HashSet.Add returns false for a GameObject already seen, so the filter skips it.
            var seen = new HashSet<GameObject>();
            foreach (var type in Hazards)
                foreach (MonoBehaviour h in Object.FindObjectsOfType(type).Where(o => seen.Add(((Component)o).gameObject)))
                    sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "{0} {1}: at ({2:0.0}, {3:0.0}){4}",
                        h.GetType().Name, h.name, h.transform.position.x, h.transform.position.y, State(h)));
            var bar = Object.FindObjectOfType<BossHpBarView>();
            // The line is printed only when a boss HP bar exists, with "hidden" added when
            // GameStart.Visible returns false.
            if (bar != null)
                sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "boss hp bar: {0:0.00}{1}", bar.Value,
                    GameStart.Visible(bar.transform) ? "" : ", hidden"));
        }

        static string State(MonoBehaviour h)
        {
            // The checks run in order and the first match decides; any other type prints no state.
            var element = h as OneTrickElement;
            if (element != null)
                return ", health " + element.Health + (h is AlienReaper ? ", paws " + Kit.Get(h, "State") : "");
            if (h is GrassTrigger)
                return h.transform.Find("Blade").GetComponent<Collider2D>().isTrigger ? ", open" : ", closed";
            if (h is FrozenFieldBase)
                return ", " + Kit.Get(h, "Mode");
            // Prints the trap's x scale to two decimals, then empty or holding from IsEmpty.
            if (h is StaticTrap)
                return ", scale " + h.transform.localScale.x.ToString("0.00", CultureInfo.InvariantCulture) + ((bool)Kit.Get(h, "IsEmpty") ? ", empty" : ", holding");
            if (h is BossSpawnerBase)
                return h.enabled ? ", active" : ", idle";
            return "";
        }
    }
}
