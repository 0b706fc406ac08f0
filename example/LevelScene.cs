// A playable "levelN": the player's sphere, neutral spheres and the AI's spheres inside a wall, the
// GameMaster with its AIs, the camera and input objects, the sounds, the background and the HUD.
// The layout varies a little with N. Skills, hazards, bosses and mutations are added in their own
// files through the partial methods and static fields below.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Sylania;
using Sylania.UI;
using UnityEngine;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>The level being built and played: its root objects, for the parts added later.</summary>
        public static GameMaster LevelGameMaster;
        /// <summary>
        /// Set by BuildLevelWall on every build; these statics hold the latest level's objects for
        /// the partial methods that run after BuildLevel's own steps.
        /// </summary>
        public static Wall LevelWall;
        /// <summary>
        /// Set by BuildLevelCamera; BuildPlayground reads its TouchInterface for the GameMaster, so
        /// the camera must exist before that step.
        /// </summary>
        public static GameObject LevelCamera;
        public static GameObject LevelUiRoot;
        /// <summary>
        /// The HUD object made by BuildLevelUi, which BuildLevel calls before BuildLevelSkills.
        /// </summary>
        public static GameObject LevelHud;
        /// <summary>
        /// Every sphere AddLevelSphere made since the last BuildPlayground, in creation order; its
        /// count also numbers the default sphere names.
        /// </summary>
        public static readonly List<Sphere> LevelSpheres = new List<Sphere>();

        /// <summary>Skill buttons and views (the HUD is LevelHud).</summary>
        static partial void BuildLevelSkills(int number);

        /// <summary>The campaign's hazards: grass, plants, aliens, fields, traps.</summary>
        static partial void BuildLevelHazards(int number);

        /// <summary>The boss sphere of levels 82, 92, 102, 112 and 122 (AddLevelSphere, AddLevelAI).</summary>
        static partial void BuildLevelBoss(int number);

        /// <summary>Mutations of the spheres built (LevelSpheres).</summary>
        static partial void BuildLevelMutations(int number);

        /// <summary>What `show` prints of the parts added later.</summary>
        static partial void DescribeLevelMore(StringBuilder sb);

        /// <summary>
        /// Builds level number in a fixed order: playground, player, AIs with their spheres,
        /// neutrals, UI, then the added parts. The layout comes only from the number, so the same
        /// level always gets the same layout.
        /// </summary>
        static partial void BuildLevel(int number)
        {
            // One AI up to level 24, two for 25 to 48, three from 49 on; for level 30, 1 + 29 / 24
            // = 2.
            int ais = Math.Min(1 + (number - 1) / 24, 3);
            // Two to four neutrals, by number modulo 3; level 30 gives 2 + 0 = 2.
            int neutrals = 2 + number % 3;
            // The field widens by 2 per AI and grows in height by the integer neutrals / 2: level
            // 30 gives w = 16 and h = 7 + 1 = 8.
            float w = 12 + 2 * ais, h = 7 + neutrals / 2;
            // Must come first: it clears LevelSpheres and creates LevelGameMaster, which
            // AddLevelAI parents each AI under.
            BuildPlayground(w, h);
            // The player starts 3 units inside the left side, at (-13, 0) when w = 16.
            AddLevelSphere(Sphere.PlayerIdx, 1, 3 - w, 0);
            for (int i = 0; i < ais; i++)
            {
                // AIs fan out 50 degrees apart around the horizontal axis: two AIs sit at -25 and
                // +25 degrees, three at -50, 0 and 50.
                float angle = (i - (ais - 1) / 2f) * 50f * Mathf.Deg2Rad;
                // Owners are numbered from 2 upward, and the strategy cycles through enum values 0
                // to 2; level 30 gives 1 for owner 2 and 2 for owner 3.
                AddLevelAI(2 + i, (AIStrategy)((number + i + 1) % 3));
                // The ellipse with half-axes w - 3 and h - 2 keeps AIs inside the wall: at 25
                // degrees with w = 16 and h = 8 that is about (11.8, 2.5).
                AddLevelSphere(2 + i, 1, (w - 3) * Mathf.Cos(angle), (h - 2) * Mathf.Sin(angle));
            }
            for (int i = 0; i < neutrals; i++)
            {
                // Neutrals are spread evenly on a circle that turns 37 degrees per level, so
                // layouts differ; level 30 starts at 1110 degrees, which is 30, and puts its
                // second neutral at 210.
                float angle = (360f * i / neutrals + 37f * number) * Mathf.Deg2Rad;
                // The circle's radius is 0.55 of the half-height, 4.4 for h = 8.
                float r = h * 0.55f;
                // Every third neutral counted by i + number is level 2: on level 30 the first
                // neutral is level 2 and the second is level 1.
                AddLevelSphere(Sphere.NeutralIdx, (i + number) % 3 == 0 ? 2 : 1, r * Mathf.Cos(angle), r * Mathf.Sin(angle));
            }
            // The UI comes before the skills because the skill parts go into LevelHud.
            BuildLevelUi();
            BuildLevelSkills(number);
            BuildLevelHazards(number);
            BuildLevelBoss(number);
            // Mutations run last, so LevelSpheres already holds every sphere added above,
            // including any the boss step adds through AddLevelSphere.
            BuildLevelMutations(number);
            StaticHint(number);
        }

        /// <summary>
        /// All of a level but its spheres and UI: the sound players, the wall around half-width w
        /// and half-height h, the background, the camera, the input objects and the GameMaster.
        /// </summary>
        public static void BuildPlayground(float w, float h)
        {
            // The list is static, so without this it would carry the previous level's spheres into
            // this one.
            LevelSpheres.Clear();
            AudioPlayers();
            Kit.Add<QualityController>(Kit.Go("Quality"));
            // The wall is built before the camera, whose size h + 1 matches Wall.CameraSize.
            BuildLevelWall(w, h);
            var background = LevelKit.Renderer(null, "Background");
            var manager = Kit.Add<BackgroundManager>(background.gameObject);
            // The large background gets SpawnTime 5. The small one gets SpawnTime 10 with
            // SpawnCount 4, and its XSize and YSize take the wall's half-width and half-height.
            manager.BackgroundElement = BackgroundElementPrefab;
            manager.SpawnTime = 5f;
            var small = Kit.Add<SmallBackgroundManager>(Kit.Go("Small", background.gameObject));
            small.BackgroundElement = BackgroundElementPrefab;
            small.SpawnTime = 10f;
            small.SpawnCount = 4;
            small.XSize = w;
            small.YSize = h;
            // The background's transform becomes the TouchInterface's StaticBackground.
            BuildLevelCamera(h + 1, background.transform);
            var input = Kit.Go("Input");
            Kit.Add<EasyTouch>(input);
            // The selector acts for the player's owner index.
            Kit.Add<Selector>(input).Player = Sphere.PlayerIdx;
            Kit.Add<TouchController>(input);
            Kit.Add<GlobalSkillsContainer>(Kit.Go("GlobalSkills"));

            // Created last: it takes LevelCamera's TouchInterface, which exists only once
            // BuildLevelCamera has run.
            LevelGameMaster = Kit.Add<GameMaster>(Kit.Go("GameMaster"));
            LevelGameMaster.WinTime = 2f;
            LevelGameMaster.SkillsControllerPrefab = SkillsControllerPrefab;
            LevelGameMaster.tInterface = LevelCamera.GetComponent<TouchInterface>();
        }

        /// <summary>The Wall with the camera's limits, and its four sides as Obstacle polygons.</summary>
        static void BuildLevelWall(float w, float h)
        {
            var go = Kit.Go("Wall");
            go.tag = "Obstacle";
            LevelWall = Kit.Add<Wall>(go);
            // The radius is the half-height and the camera size one more: 8 and 9 for h = 8.
            LevelWall.Radius = h;
            LevelWall.CameraSize = h + 1;
            // The camera may move to within 4 units of the sides horizontally and 2 vertically:
            // for w = 16 and h = 8, x runs from -12 to 12 and y from -6 to 6.
            LevelWall.CameraLimits = Rect.MinMaxRect(4 - w, 2 - h, w - 4, h - 2);
            for (int i = 0; i < 4; i++)
            {
                // Sides 0 and 1 are bottom and top at y = -(h + 0.5) and h + 0.5; sides 2 and 3
                // are left and right at x = -(w + 0.5) and w + 0.5.
                var side = Kit.Go("Side", go, i < 2 ? 0 : (i == 2 ? -1 : 1) * (w + 0.5f), i < 2 ? (i == 0 ? -1 : 1) * (h + 0.5f) : 0);
                side.tag = "Obstacle";
                // Each side is a strip one unit thick whose inner edge lies on the play area's
                // border. Top and bottom reach w + 1 each way, so they overlap the side strips at
                // the corners; for w = 16 and h = 8 the bottom spans x -17 to 17 and y -9 to -8.
                float x = i < 2 ? w + 1 : 0.5f, y = i < 2 ? 0.5f : h + 1;
                Kit.Add<PolygonCollider2D>(side).points = new[] { new Vector2(-x, -y), new Vector2(x, -y), new Vector2(x, y), new Vector2(-x, y) };
            }
        }

        static void BuildLevelCamera(float size, Transform background)
        {
            LevelCamera = Kit.Go("Main Camera");
            LevelCamera.tag = "MainCamera";
            // At z = -10 the camera sits in front of the sprites on the z = 0 plane.
            LevelCamera.transform.position = new Vector3(0, 0, -10);
            // The orthographic size is half the view height, one unit more than the wall's
            // half-height.
            Kit.Add<Camera>(LevelCamera).orthographicSize = size;
            var touch = Kit.Add<TouchInterface>(LevelCamera);
            touch.StaticBackground = background;
            touch.MinZoom = 4f;
            touch.MoveSpeed = 50f;
            // Resources.Load returns null when the asset is missing, and that null is what the
            // MouseController then receives.
            var data = Resources.Load<CameraControlsData>("Camera Controls Data/Camera Controls Data");
            // The field is set by its name through Kit.Set.
            Kit.Set(Kit.Add<MouseController>(LevelCamera), "_cameraControlsData", data);
            // The vignette effect is present but turned off.
            Kit.Add<UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration>(LevelCamera).enabled = false;
            Kit.Add<IngameCameraController>(LevelCamera);
            Kit.Add<CameraLimitator>(LevelCamera);
        }

        /// <summary>An AI under the GameMaster for the owner.</summary>
        public static AI AddLevelAI(int owner, AIStrategy strategy)
        {
            // LevelGameMaster must already be set by BuildPlayground, because the AI object is
            // parented under its GameObject.
            var ai = Kit.Add<AI>(Kit.Go("AI " + owner, LevelGameMaster.gameObject));
            ai.UserID = owner;
            ai.Strategy = strategy;
            return ai;
        }

        /// <summary>
        /// A sphere of the owner at the level with its spawner, physics, renderers, bars, breath,
        /// skills container, jelly sprite and per-level arrays.
        /// </summary>
        public static Sphere AddLevelSphere(int owner, int level, float x, float y, string name = null)
        {
            // Without a name, spheres are numbered from 1 in LevelSpheres order: a level's third
            // sphere is Sphere 3.
            var go = Kit.Go(name ?? "Sphere " + (LevelSpheres.Count + 1), (Transform)null, x, y);
            go.tag = "Sphere";
            Kit.Add<Rigidbody2D>(go);
            Kit.Add<CircleCollider2D>(go);
            var spawner = Kit.Add<ObjectSpawner>(go);
            spawner.Owner = owner;
            spawner.Obj = PointPrefab.gameObject;
            // The layer mask has only bit 8 + owner set: owner 2 gives bit 10, value 1024.
            spawner.Layer = 1 << (8 + owner);
            // Neutral spheres start with 0 prespawned points and all others with 10; the field
            // name is used as spelled on ObjectSpawner.
            Kit.Set(spawner, "PrespwanedAmount", owner == Sphere.NeutralIdx ? 0 : 10);
            Kit.Add<OrganismSkillsContainer>(go);
            var expander = Kit.Add<Expander>(go);
            expander.Speed = 1f;
            // This expander starts disabled, unlike the breath's own expander below.
            expander.enabled = false;

            var sphere = Kit.Add<Sphere>(go);
            sphere.spawner = spawner;
            sphere.Level = level;
            sphere.OrbitChange = 0.8f;
            sphere.Expander = expander;
            sphere.ChildMask = 1 << 20;
            sphere.SphereRenderer = LevelKit.Renderer(go, "Body", 2f);
            var breath = Kit.Add<BreathScript>(sphere.SphereRenderer.gameObject);
            // The breath gets its own expander on the Body object, at speed 0.1 against the
            // sphere's 1, and a size change of 0.05.
            breath.Expander = Kit.Add<Expander>(sphere.SphereRenderer.gameObject);
            breath.Expander.Speed = 0.1f;
            breath.SizeChange = 0.05f;
            sphere.BackRenderer = LevelKit.Renderer(go, "Back", 2f);
            sphere.GlowRenderer = LevelKit.Renderer(go, "Glow", 2.5f);
            sphere.HPBar = Kit.Add<HPBar>(Kit.Go("HPBar", go));
            sphere.HPBar.GetComponent<SpriteRenderer>().enabled = false;
            // Scale entries cover levels 0 to 3 and colours cover player indices 0 to 10, so
            // GameSettings.ActiveGlowColors needs at least 11 entries or this throws.
            Kit.Set(sphere.HPBar, "Scales", Enumerable.Range(0, 4).Select(l => new HPBar.LevelScale { Level = l }).ToArray());
            Kit.Set(sphere.HPBar, "Colors", Enumerable.Range(0, 11).Select(o => new HPBar.PlayerColor { PlayerIdx = o, Color = GameSettings.ActiveGlowColors[o] }).ToArray());
            sphere.Upgrader = Kit.Add<UpgradeVisualiser>(Kit.Go("Upgrader", go));
            sphere.Upgrader.GetComponent<SpriteRenderer>().enabled = false;
            // Upgrade scales exist for levels 1 and 2 only: 1.2 and 1.4 times the unit scale.
            Kit.Set(sphere.Upgrader, "Scales", new[] { 1, 2 }.Select(l => new UpgradeVisualiser.LevelScale { Level = l, Scale = Vector3.one * (1 + l * 0.2f) }).ToArray());
            sphere.JellySprite = Kit.Add<UnityJellySprite>(Kit.Go("Jelly", go));
            // A second circle collider on a child object is handed to the sphere as
            // ColliderForWalls, separate from the collider on the sphere itself.
            var walls = Kit.Add<CircleCollider2D>(Kit.Go("WallCollider", go));
            Kit.Set(sphere, "ColliderForWalls", walls);
            var selectors = new GameObject[4];
            for (int i = 0; i < 4; i++)
            {
                // Four inactive selection rings sized 2.4, 2.8, 3.2 and 3.6 fill
                // _selectorsByLevel.
                selectors[i] = LevelKit.Renderer(go, "Selector" + i, 2.4f + 0.4f * i).gameObject;
                selectors[i].SetActive(false);
            }
            Kit.Set(sphere, "_selectorsByLevel", selectors);
            // Jelly mesh and rigidbody scales rise by 0.2 per index, from 1 to 1.6. Mass
            // multipliers are 1, 1, 1.5, 2 and collider multipliers 1, 1, 1.2, 1.4, four entries
            // each like the selectors.
            Kit.Set(sphere, "_jellyScales", Enumerable.Range(0, 4).Select(l => new Sphere.JellyScales { ScaleMesh = 1 + l * 0.2f, ScaleRigidbodies = 1 + l * 0.2f }).ToArray());
            Kit.Set(sphere, "_massMultipliers", new[] { 1f, 1f, 1.5f, 2f });
            Kit.Set(sphere, "_colliderMultipliers", new[] { 1f, 1f, 1.2f, 1.4f });
            // Added last, so the list holds only fully built spheres.
            LevelSpheres.Add(sphere);
            return sphere;
        }

        /// <summary>The UI root with the drag listener and its screen edges, the HUD and the dialogs.</summary>
        public static void BuildLevelUi()
        {
            LevelUiRoot = Kit.UiRoot();
            // The UI root sits 100 units above the origin, away from the play area.
            LevelUiRoot.transform.position = new Vector3(0, 100, 0);
            // Scaling by 2 / Screen.height makes the screen's height in pixels span 2 units, which
            // the UI camera's orthographic size 1 shows exactly: at 1080 pixels, a widget 540
            // pixels high fills half the screen.
            LevelUiRoot.transform.localScale = Vector3.one * 2f / Screen.height;
            var uiCamera = LevelUiRoot.transform.Find("Camera").gameObject;
            uiCamera.GetComponent<Camera>().orthographicSize = 1f;
            Kit.Add<UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration>(uiCamera).enabled = false;
            var dialogs = LevelUiRoot.transform.Find("UIDialogs").gameObject;

            var dragListener = Kit.Go("MouseDragListener", LevelUiRoot);
            Kit.Add<UIWidget>(dragListener);
            // The selection rectangle stays hidden until the drag listener, which holds it as
            // RectSelection, shows it.
            var selection = Kit.Sprite(dragListener, "Selection", "SelectionRect");
            selection.gameObject.SetActive(false);
            Kit.Set(Kit.Add<CameraDragListener>(dragListener), "RectSelection", selection);
            // These are half the screen size in pixels, the UI root's units: 960 by 540 on a 1920
            // by 1080 screen.
            float sw = Screen.width / 2f, sh = Screen.height / 2f;
            for (int i = 0; i < 4; i++)
            {
                bool vertical = i < 2;
                // Edges 0 and 1 are the left and right borders, 2 and 3 the bottom and top. Each
                // is a 24 pixel thick collider along the whole side, so on 1920 by 1080 the left
                // edge sits at (-960, 0) and measures 24 by 1080.
                var edge = Kit.Go("Edge" + i, dragListener, vertical ? (i == 0 ? -sw : sw) : 0, vertical ? 0 : (i == 2 ? -sh : sh));
                Kit.Add<BoxCollider2D>(edge).size = vertical ? new Vector2(24, 2 * sh) : new Vector2(2 * sw, 24);
            }

            var pause = UnityEngine.Object.Instantiate(PauseDialogPrefab, dialogs.transform);
            // Instantiate adds a (Clone) suffix to the copy's name, so the name is set back.
            pause.gameObject.name = "PauseDialog";
            var settings = Kit.Go("SettingsDialog", dialogs);
            // The settings dialog starts inactive; the HUD holds it as its SettingsDialog.
            settings.SetActive(false);

            LevelHud = Kit.Go("HUD", LevelUiRoot);
            var hud = Kit.Add<MainPanelView>(LevelHud);
            // The HUD's fields are set by name, so each string must match a MainPanelView field.
            Kit.Set(hud, "PauseDialog", pause);
            Kit.Set(hud, "SettingsDialog", Kit.Add<SettingsDialog>(settings));
            Kit.Set(hud, "MouseDragListener", dragListener);
            Kit.Set(hud, "PauseBtn", Kit.Button(LevelHud, "Pause"));
            Kit.Set(hud, "EvolutionBtn", Kit.Button(LevelHud, "Evolution"));
            var pool = Kit.Go("Pool", LevelHud);
            Kit.Set(hud, "PoolBtn", Kit.Button(pool, "Button"));
            // The pool button exists, but its holder starts inactive.
            pool.SetActive(false);
            foreach (var name in new[] { "FPSCounter", "Title", "UIContainer", "MobileStoreBtnGO", "MobileMenuBtnGO" })
                Kit.Set(hud, name, Kit.Go(name, LevelHud));
            var tooltip = Kit.Go("Tooltip", LevelHud);
            // Kit.Set returns the tooltip component, which then becomes the HUD's Tooltip.
            Kit.Set(hud, "Tooltip", Kit.Set(Kit.Add<RuneTooltip>(tooltip), "Label", Kit.Label(tooltip, "Label")));
            tooltip.SetActive(false);

            var boost = Kit.Button(LevelHud, "TimeBoost");
            // The boost button shows TimeBoostActive on hover and TimeBoost when disabled.
            boost.hoverSprite = "TimeBoostActive";
            boost.disabledSprite = "TimeBoost";
            Kit.Add<TimeBoostView>(boost.gameObject);
            var skill = Kit.Add<SkillView>(Kit.Go("Skill", LevelHud));
            skill.Btn = Kit.Button(skill.gameObject, "Button");
            Kit.Add<UIEventTrigger>(skill.Btn.gameObject);
            skill.CooldownSprite = Kit.Sprite(skill.gameObject, "Cooldown");
            skill.BackgroundSprite = Kit.Sprite(skill.gameObject, "Background");
            var boss = Kit.Go("BossHpBar", LevelHud);
            Kit.Add<UI2DSprite>(boss);
            Kit.Add<BossHpBarView>(boss);
            MobilePause(dialogs);
        }

        /// <summary>
        /// Prints the running level: spheres, points by owner, the camera, the enabled HUD buttons
        /// and any end dialog, then the added parts. It prints nothing in the main menu or while no
        /// GameMaster exists.
        /// </summary>
        static partial void DescribeLevel(StringBuilder sb)
        {
            if (Utils.IsMainMenu() || GameMaster.Instance == null)
                return;
            var selector = Selector.Instance;
            foreach (var sphere in UnityEngine.Object.FindObjectsOfType<Sphere>())
            {
                var p = sphere.transform.position;
                // Invariant culture keeps a dot as the decimal point. Hp prints without decimals
                // and the position with one, e.g. sphere Sphere 2: owner 2, level 1, hp 40/50, at
                // (11.8, 2.5), selected. The conquered part appears only for a neutral sphere
                // whose conqueror has points on it.
                sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "sphere {0}: owner {1}, level {2}, hp {3:0}/{4:0}{5}, at ({6:0.0}, {7:0.0}){8}",
                    sphere.name, sphere.Owner, sphere.Level, sphere.Hp, sphere.MaxHP,
                    sphere.IsNetrualSphere() && sphere.Conqueror.PointsAmount > 0 ? ", conquered " + sphere.Conqueror.PointsAmount + " by " + sphere.Conqueror.Idx : "",
                    p.x, p.y, selector != null && selector.selectedSpheres.Contains(sphere) ? ", selected" : ""));
            }
            var points = GameMaster.Instance.Points;
            if (points != null)
            {
                // Only the first size slots of the buffer count, and null slots are skipped; a
                // missing buffer gives no points.
                var live = points.buffer == null ? new Point[0] : points.buffer.Take(points.size).Where(pt => pt != null).ToArray();
                var selected = selector == null || selector.selectedPoints == null ? 0 : selector.selectedPoints.Count(pt => pt != null);
                // Counts print per owner in ascending owner order, e.g. points: owner 1 10, owner
                // 2 8; selected 3.
                sb.AppendLine("points: " + string.Join(", ", live.GroupBy(pt => pt.Owner).OrderBy(g => g.Key).Select(g => "owner " + g.Key + " " + g.Count())) +
                    (selected > 0 ? "; selected " + selected : ""));
            }
            var cam = Camera.main;
            if (cam != null)
                sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "camera at ({0:0.0}, {1:0.0}), size {2:0.0}",
                    cam.transform.position.x, cam.transform.position.y, cam.orthographicSize));
            // Only enabled buttons of an active HUD are listed.
            if (MainPanelView.Instance != null && MainPanelView.Instance.gameObject.activeInHierarchy)
                foreach (var button in MainPanelView.Instance.GetComponentsInChildren<UIButton>().Where(b => b.isEnabled))
                    sb.AppendLine("hud button " + Path(button.transform));
            foreach (var end in UnityEngine.Object.FindObjectsOfType<EndDialogBase>())
            {
                var result = end.transform.Find("Result");
                // The end dialog's Result texture name, when there is one, comes before the sprite
                // name of each rune frame.
                var texture = result == null ? null : result.GetComponent<UITexture>().mainTexture;
                var runes = end.GetComponentsInChildren<RuneFrameView>().Select(r => r.GetComponentInChildren<UISprite>().spriteName);
                sb.AppendLine((texture == null ? "" : "result: " + texture.name + ", ") + "runes: " + string.Join(", ", runes));
            }
            // Runs last, so the added parts print after the level's own lines.
            DescribeLevelMore(sb);
        }
    }
}
