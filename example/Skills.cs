// The skills: the SkillsController prefab's lists (the New Life skills won from the bosses, the
// Static campaign's organism and global skills) with the objects they spawn; in a level, the cursor
// the aimed skills set and, in a Static level (274 to 323), the HUD's organism and global skill
// buttons. SkillsReport logs each skill's state as it changes, which `show` prints.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Sylania;
using Sylania.UI;
using UnityEngine;
using UnityEngine.Events;
using Object = UnityEngine.Object;

namespace Example
{
    public static partial class Scenes
    {
        static partial void RegisterSkillPrefabs()
        {
            var c = SkillsControllerPrefab;
            c.Skills = new SkillBase[]
            {
                Skill<SlimeSkill>(PlayerSkill.Slime, 20, 6, "Density", 3f, "Cloud", SlimeCloudPrefab()),
                Skill<AntibodiesSkill>(PlayerSkill.Antibodies, 20, 2, "AmountOfBodies", 4, "PointPrefab", AntibodyPrefab()),
                Skill<FrozenSkill>(PlayerSkill.Frozen, 20, 0, "FieldPrefab", FrozenFieldPrefab(), "Size", 3f, "Icon", MenuKit.Texture("FrozenCursor")),
                Skill<BlobSkill>(PlayerSkill.Blob, 20, 0, "BlobPrefab", BlobPrefab(), "AmountOfPoints", 10),
                Skill<LightningSkill>(PlayerSkill.Lightning, 20, 0, "FieldPrefab", LightningFieldPrefab(), "Scale", 4f)
            };
            var connection = Skill<ConnectionSkill>(PlayerSkill.Connection, 30, 0, "_connectionPrefab", ConnectionPrefab(), "_radius", 12f,
                "_iconCan", MenuKit.Texture("ConnectionCursor"), "_iconNotCan", MenuKit.Texture("NoConnectionCursor"));
            Kit.Set(connection, "_areaGO", LevelKit.Renderer(connection.gameObject, "Area", 24f).gameObject);
            c.SkillsExtra = new SkillBase[]
            {
                connection, Construction<NipperSkill>(PlayerSkill.Nipper, "_nipperPrefab", NipperPrefab()),
                Construction<ShieldSkill>(PlayerSkill.Shield, "_shieldPrefab", ShieldPrefab())
            };
            var layers = ScriptableObject.CreateInstance<OwnerLayersData>();
            Kit.Set(layers, "_defaultMask", (LayerMask)(1 << 8), "_masks", Enumerable.Range(0, 11).Select(o => (LayerMask)(1 << (8 + o))).ToList());
            c.GlobalSkills = new SkillBase[]
            {
                ClickSkill<CaptureAntibodiesSkill>(PlayerSkill.CaptureAntibodies, 1, 3, "_ownerLayersData", layers),
                ClickSkill<GravitationSkill>(PlayerSkill.Gravitation, 3, 4, "_force", 2f),
                ClickSkill<PushAntibodiesSkill>(PlayerSkill.PushAntibodies, 2, 5, "_useMouse", false, "_skillEffectPrefab", PushWavePrefab())
            };
        }

        /// <summary>A skill prefab of the type with its cooldown and duration, then fields by name and value.</summary>
        static T Skill<T>(PlayerSkill type, float cooldown, float duration, params object[] fields) where T : SkillBase
        {
            var skill = Kit.Add<T>(Kit.Go(type + "Skill"));
            skill.Type = type;
            Kit.Set(skill, "CooldownDelay", cooldown, "Duration", duration);
            return Kit.Set(skill, fields);
        }

        /// <summary>An organism skill that builds for 5 s with a progress bar over its sphere.</summary>
        static T Construction<T>(PlayerSkill type, params object[] fields) where T : BaseConstructionSkill
        {
            var skill = Skill<T>(type, 30, 0, fields);
            var bar = Kit.Go("Bar", skill.gameObject, 0, 2);
            Kit.Set(skill, "_constructTime", 5f, "_barGO", bar, "_imageProgress", Kit.Add<UnityEngine.UI.Image>(bar));
            bar.SetActive(false);
            return skill;
        }

        /// <summary>A global skill aimed with an area of the radius (the player's) or put on an enemy point (the AI's).</summary>
        static T ClickSkill<T>(PlayerSkill type, float duration, float radius, params object[] fields) where T : BaseMouseClickSkill
        {
            var skill = Skill<T>(type, 30, duration, "_radius", radius, "_mouseIcon", MenuKit.Texture(type + "Cursor"),
                "_onClickEffectPrefab", LevelKit.Particle(type + "Effect", 1f), "_pauseCaptureAI", 3f);
            Kit.Set(skill, "_areaGO", LevelKit.Renderer(skill.gameObject, "Area", 2 * radius).gameObject);
            return Kit.Set(skill, fields);
        }

        static GameObject Trigger(string name, float radius, string tag = "Untagged")
        {
            var go = Trigger(Kit.Go(name), radius).gameObject;
            go.tag = tag;
            return go;
        }

        static SlimeCloud SlimeCloudPrefab()
        {
            var go = Trigger("SlimeCloud", 4f, "SlimeCloud");
            var particles = Kit.Add<ParticleSystem>(go);
            particles.loop = false;
            particles.duration = 3f;
            particles.startLifetime = 1f;
            return Kit.Set(Kit.Add<SlimeCloud>(go), "PointDestructionDelay", new Vector2(0.2f, 1f), "SphereDamage", 1);
        }

        /// <summary>The layer of the player's antibodies, which the player's points (layer 8 + owner) do not meet.</summary>
        const int AntibodyLayer = 19;

        /// <summary>The point prefab with an InfidelPoint and a RandomMover, on its own layer (it starts on the player's).</summary>
        static InfidelPoint AntibodyPrefab()
        {
            var antibody = InfidelFromPoint("Antibody");
            var go = antibody.gameObject;
            go.layer = AntibodyLayer;
            Physics2D.IgnoreLayerCollision(8 + Sphere.PlayerIdx, AntibodyLayer);
            Kit.Add<RandomMover>(go).DelayBetweenMoves = new Vector2(0.5f, 2f);
            return antibody;
        }

        /// <summary>
        /// The point prefab with an InfidelPoint in place of its Point (the point's fields copied),
        /// without the centre that kills a point on touching another side's sphere.
        /// </summary>
        static InfidelPoint InfidelFromPoint(string name)
        {
            var go = Object.Instantiate(PointPrefab.gameObject);
            go.name = name;
            var point = go.GetComponent<Point>();
            var infidel = go.AddComponent<InfidelPoint>();
            for (var t = typeof(Point); t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    field.SetValue(infidel, field.GetValue(point));
            Object.DestroyImmediate(point, true);
            Object.DestroyImmediate(go.GetComponentInChildren<CenterScript>().gameObject, true);
            return infidel;
        }

        static FrozenField FrozenFieldPrefab()
        {
            var go = Trigger("FrozenField", 1f);
            Kit.Add<DestroyOnTime>(go).Delay = 10f;
            return Kit.Add<FrozenField>(go);
        }

        /// <summary>The blob: its held points wait in an inactive container until it releases them.</summary>
        static PointsIncubator BlobPrefab()
        {
            var go = Kit.Go("Blob");
            Kit.Add<Rigidbody2D>(go);
            Kit.Add<CircleCollider2D>(go).radius = 0.8f;
            var shrink = Kit.Add<TweenScale>(go);
            shrink.to = Vector3.one * 0.1f;
            shrink.duration = 0.5f;
            shrink.enabled = false;
            var explosion = LevelKit.Particle("Explosion", 1f);
            explosion.transform.SetParent(go.transform, false);
            explosion.SetActive(false);
            var container = Kit.Go("Points", go);
            container.SetActive(false);
            return Kit.Set(Kit.Add<PointsIncubator>(go), "PointPrefab", PointPrefab, "PointsMoveDuration", new Vector2(1f, 2f),
                "Explosion", explosion.transform, "PointsContainer", container.transform, "PointsSpread", 3f);
        }

        static LightningField LightningFieldPrefab()
        {
            var go = Trigger("LightningField", 1f);
            Kit.Add<DestroyOnTime>(go).Delay = 1.5f;
            return Kit.Add<LightningField>(go);
        }

        static PushAntibodiesSkillEffect PushWavePrefab()
        {
            var go = Trigger("PushWave", 1f);
            var grow = Kit.Add<TweenScale>(go);
            grow.from = Vector3.one;
            grow.to = Vector3.one * 6f;
            grow.duration = 1f;
            Kit.Add<DestroyOnTime>(go).Delay = 1.2f;
            return Kit.Set(Kit.Add<PushAntibodiesSkillEffect>(go), "_force", 2f);
        }

        static Connection ConnectionPrefab()
        {
            var go = Kit.Go("Connection");
            Kit.Add<LineRenderer>(go);
            var connection = Kit.Add<Connection>(go);
            var end = new UnityEvent();
            end.AddListener(connection.DestroyObject);
            return Kit.Set(connection, "_duration", 20f, "_startEvent", new UnityEvent(), "_endLiveEvent", end);
        }

        /// <summary>The nipper with its glow, a sprite per owner and an HP bar; the AI's roam.</summary>
        static Nipper NipperPrefab()
        {
            var go = Kit.Go("Nipper");
            go.tag = "Nipper";
            Kit.Add<SpriteRenderer>(go);
            Kit.Add<Rigidbody2D>(go);
            Kit.Add<CircleCollider2D>(go).radius = 0.6f;
            Kit.Add<RandomMover>(go).DelayBetweenMoves = new Vector2(1f, 3f);
            var bar = Kit.Add<HPBar>(Kit.Go("HPBar", go));
            Kit.Set(bar, "Scales", new[] { new HPBar.LevelScale { Level = 1 } },
                "Colors", Enumerable.Range(0, 11).Select(o => new HPBar.PlayerColor { PlayerIdx = o, Color = GameSettings.ActiveGlowColors[o] }).ToArray());
            var nipper = Kit.Add<Nipper>(go);
            nipper.Speed = 4f;
            nipper.Health = 10;
            nipper.HealthIndicator = bar;
            nipper.GlowSprite = LevelKit.Renderer(go, "Glow", 1.5f);
            nipper.GlowSprite.enabled = false;
            nipper.Sprites = Enumerable.Range(0, 11).Select(o => LevelKit.Sprite("Nipper " + o)).ToArray();
            return Kit.Set(nipper, "SearchRadius", 8f, "DamageToSpheres", 4);
        }

        /// <summary>The shield: a ring around its sphere (it joins the sphere's body) that enemy points die on.</summary>
        static Shield ShieldPrefab()
        {
            var go = Kit.Go("Shield");
            Kit.Add<SpriteRenderer>(go);
            Kit.Add<CircleCollider2D>(go).radius = 2.5f;
            var shield = Kit.Add<Shield>(go);
            shield.Health = 15;
            return shield;
        }

        static partial void BuildLevelSkills(int number)
        {
            var cursor = Kit.Go("Cursor");
            Kit.Add<CircleCollider2D>(cursor).enabled = false;
            Kit.Set(Kit.Add<CursorController>(cursor), "Cursors", new[] { new CursorController.CursorData { NormalCursor = MenuKit.Texture("Cursor") } });
            Kit.Add<SkillsReport>(LevelHud);
            if (number < GameSettings.StaticFirstLevel)
                return;
            var bar = Kit.Go("Skills", LevelHud, 0, -Screen.height / 2f + 60);
            foreach (var type in new[] { PlayerSkill.Connection, PlayerSkill.Nipper, PlayerSkill.Shield })
                SkillButton<SkillView>(bar, type);
            foreach (var type in new[] { PlayerSkill.CaptureAntibodies, PlayerSkill.Gravitation, PlayerSkill.PushAntibodies })
                SkillButton<GlobalSkillView>(bar, type);
        }

        /// <summary>A HUD skill view of the type named after it, with its button, cooldown and background sprites.</summary>
        static void SkillButton<T>(GameObject bar, PlayerSkill type) where T : MonoBehaviour
        {
            var go = Kit.Go(type.ToString(), bar, (bar.transform.childCount - 3) * 80f);
            var button = Kit.Button(go, "Button");
            Kit.Add<UIEventTrigger>(button.gameObject);
            Kit.Set(Kit.Add<T>(go), "SkillType", type, "Btn", button, "CooldownSprite", Kit.Sprite(go, "Cooldown"), "BackgroundSprite", Kit.Sprite(go, "Background"));
        }
    }

    /// <summary>Logs the level's skills as their state changes: the player's active skill, organism skills by sphere, global skills by owner.</summary>
    public class SkillsReport : MonoBehaviour
    {
        readonly Dictionary<SkillBase, string> _states = new Dictionary<SkillBase, string>();
        bool _toldLocked;
        float _next = 0.1f;

        void Update()
        {
            if ((_next -= Time.unscaledDeltaTime) > 0)
                return;
            _next = 0.25f;
            if (!_toldLocked && SkillsController.Instance != null && !SkillsController.Instance.enabled)
                Debug.Log("skill: locked, " + (SteamWrapper.IsNewLifeDlcPurchased() ? "none won from a boss yet" : "New Life DLC unpaid"));
            _toldLocked = true;
            foreach (var skill in FindObjectsOfType<SkillBase>())
            {
                var parent = skill.transform.parent;
                var sphere = parent.GetComponent<Sphere>();
                if (sphere != null && !sphere.IsPlayerSphere())
                    continue;
                var state = Kit.Get(skill, "_isActive") is true ? (skill is BaseConstructionSkill ? "building" : skill.IsReady() ? "aiming (click, Escape cancels)" : "at work")
                    : skill.IsReady() ? "ready" : "cooling down";
                string old;
                if (_states.TryGetValue(skill, out old) && old == state)
                    continue;
                _states[skill] = state;
                Debug.Log((sphere != null ? sphere.name : parent.GetComponent<SkillsController>() != null ? "skill" : "owner " + skill.OwnerID) + " " + skill.Type + ": " + state);
            }
        }
    }
}
