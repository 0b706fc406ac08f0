// The menu: the level map (a MenuSphere for each level of the build list, on its campaign's page,
// under the MenuManager), MainPanelView in menu mode with its page buttons, tooltip, colour and
// skill selectors, the settings dialog, the music and sound players, and what `show` prints of it.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Sylania;
using Sylania.UI;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>The campaign pages in MainPanelView's order (CheckDlc hides them by index).</summary>
        static readonly string[] Campaigns = { "Original", "NewLife", "Mutations", "Aliens", "HotCold", "Pool", "Static" };

        /// <summary>
        /// The MenuManager needs _tail from RegisterMenuPrefabs, and PoolBtn is found by the path
        /// Pool/Btn, which exists only after the page loop.
        /// </summary>
        static partial void BuildMenu()
        {
            var cam = Kit.Go("Main Camera");
            cam.transform.position = new Vector3(0, 0, -10);
            cam.tag = "MainCamera";
            var camera = Kit.Add<Camera>(cam);
            camera.orthographicSize = 40;
            Kit.Add<UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration>(cam).enabled = false;
            Kit.Add<IngameCameraController>(cam);
            AudioPlayers();
            // The settings button unselects through the Selector; the GameMaster disables itself in
            // the menu after setting the player's colour and normal time.
            Kit.Add<Selector>(Kit.Go("Selector"));
            Kit.Add<GameMaster>(Kit.Go("GameMaster"));
            var levels = Kit.Go("Levels");
            var explosion = Kit.Go("Explosion", levels);
            Kit.Add<ParticleSystem>(explosion);
            explosion.SetActive(false);
            // Kit.Set returns the MenuManager, kept for MainPanelView's MenuManager field.
            var manager = Kit.Set(Kit.Add<MenuManager>(levels), "GameCamera", camera, "Explosion", explosion, "Tail", _tail);

            var root = Kit.UiRoot();
            // The UI camera draws only layer 5, Unity's built-in UI layer.
            root.transform.Find("Camera").GetComponent<Camera>().cullingMask = 1 << 5;
            var panel = Kit.Go("MainPanel", root);
            var view = Kit.Add<MainPanelView>(panel);
            var grid = Kit.Add<UIGrid>(Kit.Go("Pages", panel));
            // PageData is non-public, so the page array is made by reflection with its exact
            // element type, one entry per campaign.
            var pageType = typeof(MainPanelView).GetNestedType("PageData", BindingFlags.NonPublic);
            var pages = Array.CreateInstance(pageType, Campaigns.Length);
            // firsts and lasts run parallel to Campaigns and need its length of 7; the pool's
            // entry, first 1 and last 0, makes its level loop run no times.
            int[] firsts = { 1, GameSettings.BiowallsFirstLevel, GameSettings.MutationsFirstLevel, GameSettings.AliensFirstLevel,
                GameSettings.HotColdFirstLevel, 1, GameSettings.StaticFirstLevel };
            int[] lasts = { GameSettings.OriginalLastLevel, GameSettings.BiowallsLastLevel, GameSettings.MutationsLastLevel,
                GameSettings.AliensLastLevel, GameSettings.HotColdLastLevel, 0, GameStart.LastLevel };
            for (int p = 0; p < Campaigns.Length; p++)
            {
                var page = Kit.Go(Campaigns[p], levels);
                // A level's index within its page sets its grid place, so each page's first level
                // gets index 0.
                for (int level = firsts[p]; level <= lasts[p]; level++)
                    LevelSphere(page, level, level - firsts[p]);
                var holder = Kit.Go(Campaigns[p], grid.gameObject);
                // The pool has no levels: its button opens the pool dialog instead of a page.
                var btn = p == 5 ? MenuKit.Btn(holder, "Btn", view, "ShowPool") : MenuKit.Btn(holder, "Btn");
                // The pool's page keeps a null Btn; every page gets Offset 20 and scroll bounds
                // from -20 to 0.
                pages.SetValue(Kit.Set(Activator.CreateInstance(pageType), "Page", page, "Btn", p == 5 ? null : btn,
                    "NotBuy", Kit.Label(holder, "NotBuy", "Buy").gameObject, "Offset", 20f, "ScrollMinY", -20f, "ScrollMaxY", 0f), p);
            }
            var tooltip = Kit.Go("Tooltip", panel);
            // Kit.Set returns the RuneTooltip, passed below as Tooltip.
            var tip = Kit.Set(Kit.Add<RuneTooltip>(tooltip), "Label", Kit.Label(tooltip, "Level"));
            tooltip.SetActive(false);
            var title = Kit.Label(panel, "Title", "Sylania").gameObject;
            // The title fades in over one second.
            MenuKit.Fade(title, 0, 1, 1);
            var container = Kit.Go("Container", panel);
            foreach (var site in new[] { "Site", "Fb", "Twitter" })
                MenuKit.Btn(container, site, view, "On" + site + "Click");
            var pause = Kit.Add<PauseDialog>(Kit.Go("PauseDialog", root));
            pause.gameObject.SetActive(false);
            // The Pool/Btn lookup depends on the pool holder being named Pool and its button Btn;
            // otherwise Transform.Find returns null and GetComponent on it throws.
            Kit.Set(view, "MenuManager", manager, "FPSCounter", Kit.Go("FPS", panel), "MouseDragListener", Kit.Go("MouseDragListener", panel),
                "PauseDialog", pause, "PauseBtn", MenuKit.Btn(panel, "Settings"), "EvolutionBtn", MenuKit.Btn(panel, "Evolution"),
                "PoolBtn", grid.transform.Find("Pool/Btn").GetComponent<UIButton>(), "SettingsDialog", SettingsDialog(root),
                "ScrollTrigger", Kit.Add<UIEventListener>(Kit.Go("ScrollArea", panel)), "Title", title, "ButtonsGrid", grid,
                "LevelPages", pages, "UIContainer", container, "Tooltip", tip, "ScrollCurve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)),
                "ScrollUpBtn", MenuKit.Btn(panel, "ScrollUp"), "ScrollDownBtn", MenuKit.Btn(panel, "ScrollDown"),
                "MobileStoreBtnGO", Kit.Go("MobileStore", panel), "MobileMenuBtnGO", Kit.Go("MobileMenu", panel));
            ColorSelector(panel);
            SkillsSelector(panel);
            TutorialPrompt(root, view);
            MobileMenuViews(root, view);
            var dlc = Kit.Go("Dlc", panel);
            MenuKit.Btn(dlc, "Btn");
            Kit.Add<DlcBtnView>(dlc);

            var fader = Kit.Go("Fader", root);
            Kit.Add<UIWidget>(fader).enabled = false;
            var starter = Kit.Add<MainMenuStarter>(fader);
            // The fader fades from 1 to 0 over one second, then calls the starter's OnFinish.
            MenuKit.Fade(fader, 1, 0, 1).onFinished.Add(Kit.Call(starter, "OnFinish"));
            var cursor = Kit.Go("Cursor");
            // Layer 2 is Unity's built-in Ignore Raycast layer.
            cursor.layer = 2;
            Kit.Add<CircleCollider2D>(cursor);
            // Each CursorShape value gets one entry, with textures named from the shape: a shape S
            // gives SCursor and SCursorPressed.
            Kit.Set(Kit.Add<CursorController>(cursor), "Cursors", Enum.GetValues(typeof(CursorShape)).Cast<CursorShape>()
                .Select(s => new CursorController.CursorData
                {
                    Shape = s, NormalCursor = MenuKit.Texture(s + "Cursor"), PressedCursor = MenuKit.Texture(s + "CursorPressed")
                })
                .ToArray());
        }

        /// <summary>The music player (kept across scenes) and the scene's sound player with its extra channels.</summary>
        public static void AudioPlayers()
        {
            var music = Kit.Go("MusicPlayer");
            Kit.Add<AudioSource>(music);
            // TimeBoostEffectPrefab receives _timeBoost, which stays null unless
            // RegisterMenuPrefabs ran first.
            Kit.Set(Kit.Add<MusicPlayer>(music), "TimeBoostEffectPrefab", _timeBoost);
            var sound = Kit.Go("SoundPlayer");
            Kit.Add<AudioSource>(sound);
            // Three child Channel sources join the player's own source, four in all.
            for (int i = 0; i < 3; i++)
                Kit.Add<AudioSource>(Kit.Go("Channel", sound));
            Kit.Add<SoundPlayer>(sound);
        }

        /// <summary>A level's sphere on a grid of 12 a row, 10 units apart; its Sphere only holds the renderers the menu shows.</summary>
        static void LevelSphere(GameObject page, int level, int i)
        {
            // Twelve to a row, 10 units apart from x = -55 to 55, with rows stepping down from y =
            // 25: index 13 lands at (-45, 15).
            var go = Kit.Go("level" + level, page, -55 + i % 12 * 10, 25 - i / 12 * 10);
            Kit.Add<CircleCollider2D>(go).radius = 3;
            Kit.Add<RotableObject>(go);
            var sphere = Kit.Add<Sphere>(go);
            // The Sphere is disabled, so Unity calls none of its per-frame methods; it only holds
            // the renderers.
            sphere.enabled = false;
            sphere.BackRenderer = Kit.Add<SpriteRenderer>(Kit.Go("Back", go));
            sphere.SphereRenderer = Kit.Add<SpriteRenderer>(Kit.Go("Sphere", go));
            // The sphere sprite is scaled by 3 in x and y.
            sphere.SphereRenderer.transform.localScale = new Vector3(3, 3, 1);
            var menuSphere = Kit.Add<MenuSphere>(go);
            menuSphere.sphere = sphere;
            menuSphere.LevelIndex = level;
        }

        static SettingsDialog SettingsDialog(GameObject root)
        {
            var go = Kit.Go("SettingsDialog", root);
            var dialog = MenuKit.Dialog<SettingsDialog>(go);
            // Button fields are set by name, including TutroialBtn as spelled on the dialog.
            Kit.Set(dialog, "OptionsBtn", MenuKit.Btn(go, "Options", dialog, "OnOptionsClick"),
                "TutroialBtn", MenuKit.Btn(go, "Tutorial", dialog, "OnTutorialClick"), "ExitBtn", MenuKit.Btn(go, "Exit", dialog, "OnExitClick"));
            MenuKit.Btn(go, "Back", dialog, "Close");
            // The dialog starts inactive until it is opened.
            go.SetActive(false);
            return dialog;
        }

        static void ColorSelector(GameObject panel)
        {
            var go = Kit.Go("ColorSelector", panel);
            var zoom = Kit.Go("Zoom", go);
            Kit.Add<TweenScale>(zoom).enabled = false;
            var colours = Kit.Go("Colours", go);
            // The colours container starts at zero scale, so its buttons stay hidden and Buttons
            // skips them until the scale tween opens it from zero.
            colours.transform.localScale = Vector3.zero;
            var open = Kit.Add<TweenScale>(colours);
            open.from = Vector3.zero;
            open.enabled = false;
            var sample = Kit.Go("Sample", colours);
            Kit.Add<TweenRotation>(sample).enabled = false;
            var btn = MenuKit.Btn(sample, "Btn");
            var sphereBtn = Kit.Set(Kit.Add<SphereBtn>(btn.gameObject), "Btn", btn, "SphereSprite", Kit.Sprite(btn.gameObject, "Sphere"),
                "GlowSprite", Kit.Sprite(btn.gameObject, "Glow"));
            Kit.OnClick(btn, sphereBtn, "OnBtnClick");
            // The sample is an inactive template for the coloured sphere buttons.
            sample.SetActive(false);
            Kit.Set(Kit.Add<ColorSelectorView>(go), "SphereBtn", MenuKit.Btn(go, "Sphere"), "ZoomTweenContainer", zoom, "ColorerdSphereSample", sample,
                "ColorerdSphereContainer", colours.transform, "SphereSprite", Kit.Sprite(go, "Colour"), "GlowSprite", Kit.Sprite(go, "Glow"));
        }

        static void SkillsSelector(GameObject panel)
        {
            var go = Kit.Go("Skills", panel);
            var icon = Kit.Go("Selected", go);
            Kit.Add<UIWidget>(icon);
            Kit.Add<TweenPosition>(icon).enabled = false;
            MenuKit.Fade(icon, 0, 1, 0.3f).enabled = false;
            // The skill button sample sits under a UITable and gets no click target here.
            var sample = Kit.Go("Sample", Kit.Add<UITable>(Kit.Go("Table", go)).gameObject);
            Kit.Add<CircleCollider2D>(sample);
            Kit.Add<UISprite>(sample);
            Kit.Add<UIButton>(sample);
            Kit.Add<SkillBtn>(sample);
            Kit.Set(Kit.Add<SkillsSelector>(go), "SelectIcon", icon, "BtnSample", sample, "SkillNameLabel", Kit.Label(go, "Name"),
                "SkillDefinitionLabel", Kit.Label(go, "Definition"));
        }

        static partial void DescribeMenu(StringBuilder sb)
        {
            var music = MusicPlayer.Instance == null ? null : MusicPlayer.Instance.GetComponent<AudioSource>();
            // The music line appears only when the player has a clip.
            if (music != null && music.clip != null)
                sb.AppendLine("music " + music.clip.name + (music.isPlaying ? " playing" : " stopped") + ", volume " + F(music.volume));
            if (Application.loadedLevelName == Intro)
                sb.AppendLine("intro screen: the menu opens by itself");
            var manager = Object.FindObjectOfType<MenuManager>();
            // Everything below needs the main menu and its MenuManager.
            if (!Utils.IsMainMenu() || manager == null)
                return;
            foreach (var name in Campaigns)
            {
                var page = manager.transform.Find(name).gameObject;
                var holder = GameStart.Find("UI Root/MainPanel/Pages/" + name);
                // A page reads shown when its level objects are active, otherwise gives its
                // button's path when that holder is active, otherwise reads hidden (DLC unpaid).
                sb.AppendLine("page " + name + ": " + (page.activeInHierarchy ? "shown"
                    : holder != null && holder.activeInHierarchy ? "ui UI Root/MainPanel/Pages/" + name + "/Btn" : "hidden (DLC unpaid)"));
                // Spheres are grouped into rows by their formatted y, e.g. y 25: level1 x -55
                // passed, level2 x -45 open.
                foreach (var row in page.GetComponentsInChildren<MenuSphere>().GroupBy(m => F(m.transform.position.y)))
                    sb.AppendLine("  y " + row.Key + ": " + string.Join(", ", row.Select(m =>
                        "level" + m.LevelIndex + " x " + F(m.transform.position.x) + (m.Passed ? " passed" : m.Active ? " open" : " locked"))));
            }
            var tip = GameStart.Find("UI Root/MainPanel/Tooltip");
            if (tip != null && tip.activeInHierarchy)
                sb.AppendLine("tooltip: level " + tip.GetComponentInChildren<UILabel>().text);
            var s = UserSettings.Instance;
            // Only the volumes go through F; every other value prints with its own ToString.
            sb.AppendLine(string.Format("settings: music {0}, sound {1}, selection {2}, cursor {3}, difficulty {4}, screen {5}x{6} full screen {7}, " +
                "language {8}, quality {9}; keys: all antibodies {10}, all spheres {11}, plus sphere {12}, skill {13}, time boost {14}; colour {15}, skill {16}",
                F(s.MusicVolume), F(s.SoundVolume), s.SelectionMode, s.Cursor, s.Difficulty, Screen.width, Screen.height, s.FullscreenMode, s.Language,
                s.QualityLevel, s.AllAntibodiesKey, s.AllSpheresKey, s.PlusSphereKey, s.SkillHotKey, s.TimeBoostKey, s.PlayerColorIdx, s.ActiveSkill));
            Buttons(sb, "UI Root/MainPanel");
            Buttons(sb, "UI Root/SettingsDialog");
        }

        /// <summary>
        /// Lists the enabled buttons under an active object, skipping any whose x scale is zero or
        /// less, such as those in the closed colour selector. It cuts path.Length + 1 leading
        /// characters from each name Path returns.
        /// </summary>
        static void Buttons(StringBuilder sb, string path)
        {
            var go = GameStart.Find(path);
            if (go != null && go.activeInHierarchy)
                sb.AppendLine("buttons (ui " + path + "/...): " + string.Join(", ", go.GetComponentsInChildren<UIButton>()
                    .Where(b => b.isEnabled && b.transform.lossyScale.x > 0).Select(b => Path(b.transform).Substring(path.Length + 1))));
        }

        /// <summary>
        /// Up to two decimals, no trailing zeros and a dot as separator: 0.5 prints 0.5, 1 prints
        /// 1, 0.333 prints 0.33.
        /// </summary>
        static string F(float value)
        {
            return value.ToString("0.##", CultureInfo.InvariantCulture);
        }
    }

    /// <summary>Building helpers of the intro and menu scenes and the menu's prefabs.</summary>
    static class MenuKit
    {
        public static AudioClip Clip(string name)
        {
            // Loads from a Sounds folder in Resources; Resources.Load gives null for a missing
            // clip.
            return Resources.Load<AudioClip>("Sounds/" + name);
        }

        public static Texture2D Texture(string name)
        {
            // Creates a new 1x1 texture that carries only the given name; nothing is loaded.
            return new Texture2D(1, 1) { name = name };
        }

        /// <summary>A button that also plays the click sound (BtnSound), as the menu's buttons do.</summary>
        public static UIButton Btn(GameObject parent, string name, MonoBehaviour target = null, string method = null, params Object[] args)
        {
            var button = Kit.Button(parent, name, target, method, args);
            // Every menu button gets the click clip.
            Kit.Add<BtnSound>(button.gameObject).Clip = Clip("click");
            return button;
        }

        public static TweenAlpha Fade(GameObject go, float from, float to, float duration)
        {
            var fade = Kit.Add<TweenAlpha>(go);
            fade.from = from;
            fade.to = to;
            fade.duration = duration;
            return fade;
        }

        /// <summary>The dialog script on its object with the position and alpha tweens BaseAnimatedDialog plays.</summary>
        public static T Dialog<T>(GameObject go, float duration = 0.3f) where T : BaseAnimatedDialog
        {
            // Both tweens start disabled and are added before the dialog script, so they are
            // already on the object when its Awake runs.
            Kit.Add<UIWidget>(go);
            var move = Kit.Add<TweenPosition>(go);
            move.duration = duration;
            move.enabled = false;
            Fade(go, 0, 1, duration).enabled = false;
            return Kit.Add<T>(go);
        }

        /// <summary>A dialog prefab that DialogsManager instantiates by its GUIElements name; its content goes in "Container".</summary>
        public static T Prefab<T>(GUIElements name, out GameObject container) where T : BaseAnimatedDialog
        {
            var go = Kit.Go(name.ToString());
            container = Kit.Go("Container", go);
            var dialog = Dialog<T>(go);
            // Only folded dialogs get the Container field set.
            if (dialog is FoldedDialog)
                Kit.Set(dialog, "Container", container.transform);
            // Registered under Prefabs/UI plus the enum name, e.g. Prefabs/UI/OptionsPanel for
            // GUIElements.OptionsPanel.
            Engine.RegisterResource("Prefabs/UI/" + name, go);
            return dialog;
        }
    }
}
