// The prefabs a level uses: the point, the skills controller, the sprites and splash managers, the
// time-boost sound, the pause dialog and the end-level and campaign-complete dialogs.
using System;
using System.Collections.Generic;
using Sylania;
using Sylania.UI;
using UnityEngine;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>The point every sphere's spawner instantiates.</summary>
        public static Point PointPrefab;

        /// <summary>Instantiated by the GameMaster; its Skills, SkillsExtra and GlobalSkills stay empty here.</summary>
        public static SkillsController SkillsControllerPrefab;

        /// <summary>
        /// Builds the level's shared prefabs once. The point and skills controller are kept in
        /// static fields, along with a short-lived background element and the pause dialog. The
        /// sprites manager, splash manager and end-of-level and end-of-game dialogs are registered
        /// as resources by name. Dialog buttons are wired by method name through LevelKit.Buttons,
        /// and the fields they need are filled by name with Kit.Set. LevelKit holds the helpers
        /// shared across these builders for particles, button columns, placeholder sprites and
        /// child renderers.
        /// </summary>
        public static PauseDialog PauseDialogPrefab;
        public static GameObject BackgroundElementPrefab;

        static partial void RegisterLevelPrefabs()
        {
            PointPrefab = BuildPointPrefab();
            SkillsControllerPrefab = Kit.Add<SkillsController>(Kit.Go("SkillsController"));
            BackgroundElementPrefab = Kit.Go("BackgroundElement");
            Kit.Add<SpriteRenderer>(BackgroundElementPrefab);
            // Each background element removes itself after a delay of 12.
            Kit.Add<DestroyOnTime>(BackgroundElementPrefab).Delay = 12f;
            PauseDialogPrefab = BuildPauseDialog();
            Engine.RegisterResource("SpritesManager", BuildSpritesManager());
            Engine.RegisterResource("SplashManager", BuildSplashManager());
            Engine.RegisterResource("Prefabs/UI/" + GUIElements.LevelEndPanel, BuildLevelEndPanel());
            Engine.RegisterResource("Prefabs/UI/" + GUIElements.GameEndPanel, BuildGameEndPanel());
        }

        static Point BuildPointPrefab()
        {
            var go = Kit.Go("Point");
            // The Point tag is the one the thorn and explosions list for DestroyOnContact.
            go.tag = "Point";
            // Scaled to 0.4, so the trigger radius of 1 below covers 0.4 world units and the
            // renderer's 2.5 scale brings it back to 1.
            go.transform.localScale = Vector3.one * 0.4f;
            Kit.Add<Rigidbody2D>(go).bodyType = RigidbodyType2D.Kinematic;
            var hit = Kit.Add<CircleCollider2D>(go);
            hit.isTrigger = true;
            hit.radius = 1f;
            var point = Kit.Add<Point>(go);
            point.Speed = 150f;
            point.MoveOrbitDistance = 1f;
            point.PointRenderer = LevelKit.Renderer(go, "Renderer", 2.5f);
            point.RotationScript = Kit.Add<RotableObject>(go);
            point.RotationScript.Speed = 30f;
            point.DeathParticle = LevelKit.Particle("DeathParticle", 0.5f);
            // A tiny trigger at the point's centre, tagged PointCenter, whose CenterScript links
            // back to the point.
            var center = Kit.Go("PointCenter", go);
            center.tag = "PointCenter";
            var centerCollider = Kit.Add<CircleCollider2D>(center);
            centerCollider.isTrigger = true;
            centerCollider.radius = 0.1f;
            Kit.Add<CenterScript>(center).point = point;
            return point;
        }

        /// <summary>Blank placeholder sprites under every name spheres, points, glows and upgrade fills ask for.</summary>
        static GameObject BuildSpritesManager()
        {
            var names = new List<string> { "0 1", "0 2" };
            // For each of four levels, names are added for a level glow, then, for owners 0 to 10
            // except the player, a shell and a glow, plus a body for owners above 1 only. Owner 3
            // at level 2, for example, gives "3 2 Shell", "3 2 glow" and "3 2".
            for (int level = 0; level < 4; level++)
            {
                names.Add(level + "_glow");
                for (int owner = 0; owner <= 10; owner++)
                {
                    if (owner == Sphere.PlayerIdx)
                        continue;
                    names.Add(owner + " " + level + " Shell");
                    names.Add(owner + " " + level + " glow");
                    if (owner > 1)
                        names.Add(owner + " " + level);
                }
                // Player spheres are named per glow color rather than per owner.
                for (int color = 0; color < GameSettings.PlayerGlowColors.Count; color++)
                {
                    names.Add(GameSettings.GetPlayerSphereTextureName(color, level));
                    names.Add(GameSettings.GetPlayerSphereTextureName(color, level) + " Shell");
                    names.Add("player_" + color + " " + level + " glow");
                }
            }
            // Bare owner numbers "2" to "10" get sprites as well.
            for (int owner = 2; owner <= 10; owner++)
                names.Add(owner.ToString());
            for (int color = 0; color < GameSettings.PlayerGlowColors.Count; color++)
            {
                names.Add(color + " Antibody");
                names.Add("UpgradeFill_" + color);
            }
            var go = Kit.Go("SpritesManager");
            var sprites = new List<Sprite>();
            // Each name gets its own sprite, a 100 by 100 rect with a centred pivot.
            foreach (var name in names)
                sprites.Add(LevelKit.Sprite(name));
            Kit.Set(Kit.Add<SpritesManager>(go), "DebugList", sprites);
            return go;
        }

        static GameObject BuildSplashManager()
        {
            var go = Kit.Go("SplashManager");
            var manager = Kit.Add<SplashManager>(go);
            Kit.Set(manager, "Sample", LevelKit.Particle("Splash", 0));
            Kit.Set(manager, "ClickEffect", LevelKit.Particle("ClickEffect", 1f));
            return go;
        }

        static PauseDialog BuildPauseDialog()
        {
            var go = Kit.Go("PauseDialog");
            var dialog = MenuKit.Dialog<PauseDialog>(go, 0.25f);
            // Five name and method pairs, laid out 60 apart. Resume, at index 0, is stored in no
            // dialog field.
            var b = LevelKit.Buttons(Kit.Go("Buttons", go), dialog, "Resume", "Resume", "Restart", "Restart", "Options", "OnOptionsClick",
                "Tutorial", "OnTutorialRequested", "Exit", "OnExitClick");
            Kit.Set(dialog, "RestartBtn", b[1]);
            Kit.Set(dialog, "OptionsBtn", b[2]);
            Kit.Set(dialog, "TutorialBtn", b[3]);
            Kit.Set(dialog, "ExitBtn", b[4]);
            var mobile = Kit.Go("MobileMenu", go);
            // The mobile menu starts inactive and is handed to the dialog as MobileMenuBtnGO.
            mobile.SetActive(false);
            Kit.Set(dialog, "MobileMenuBtnGO", mobile);
            Kit.Label(go, "Title", "PauseLabel");
            // The whole dialog prefab starts inactive.
            go.SetActive(false);
            return dialog;
        }

        /// <summary>The rune frame template (inactive) and the grid the end dialogs fill with runes.</summary>
        static void BuildRuneReward(EndDialogBase dialog)
        {
            // The frame stays inactive as a template; the Runes grid is its sibling under the
            // dialog.
            var frame = Kit.Go("RuneFrame", dialog.gameObject);
            var view = Kit.Add<RuneFrameView>(frame);
            Kit.Set(view, "RuneSprite", Kit.Sprite(frame, "Rune"));
            Kit.Set(view, "RuneLabel", Kit.Label(frame, "Label"));
            frame.SetActive(false);
            Kit.Set(dialog, "RuneFrame", view);
            Kit.Set(dialog, "RuneGrid", Kit.Add<UIGrid>(Kit.Go("Runes", dialog.gameObject)));
        }

        static GameObject BuildLevelEndPanel()
        {
            var go = Kit.Go(GUIElements.LevelEndPanel.ToString());
            var dialog = MenuKit.Dialog<EndLevelDialog>(go, 0.25f);
            Kit.Set(dialog, "ResultTexture", Kit.Add<UITexture>(Kit.Go("Result", go)));
            Kit.Set(dialog, "DefeatSpriteColor", new Color(1f, 0.3f, 0.3f, 1f));
            BuildRuneReward(dialog);
            // The level-end dialog starts with its rune grid hidden, while the game-end dialog
            // leaves it shown.
            dialog.transform.Find("Runes").gameObject.SetActive(false);
            var skill = Kit.Go("Skill", go);
            var skillView = Kit.Add<SkillFrameView>(skill);
            Kit.Set(skillView, "SkillSprite", Kit.Sprite(skill, "Icon"));
            Kit.Set(skillView, "SkillLabel", Kit.Label(skill, "Label"));
            Kit.Set(dialog, "SkillFrame", skill);
            var buttons = Kit.Go("Buttons", go, 0, -200);
            Kit.Set(dialog, "ButtonsContainer", buttons);
            var b = LevelKit.Buttons(buttons, dialog, "Next", "OnConditionalClick", "Evolution", "OnEvolutionClick", "Exit", "OnExitClick");
            // The Next button's label gets a UILocalize and becomes the dialog's ConditionLabel.
            Kit.Set(dialog, "ConditionLabel", Kit.Add<UILocalize>(Kit.Label(b[0].gameObject, "Label").gameObject));
            // Only Exit, at index 2, is stored; Next and Evolution are wired by method name alone.
            Kit.Set(dialog, "ExitBtn", b[2]);
            return go;
        }

        static GameObject BuildGameEndPanel()
        {
            var go = Kit.Go(GUIElements.GameEndPanel.ToString());
            var dialog = MenuKit.Dialog<GameEndDialog>(go, 0.25f);
            Kit.Set(dialog, "Label", Kit.Label(go, "Label"));
            Kit.Set(dialog, "CapSprite", Kit.Add<UITexture>(Kit.Go("Cap", go)));
            BuildRuneReward(dialog);
            Kit.Set(dialog, "ExitBtn", LevelKit.Buttons(Kit.Go("Buttons", go, 0, -200), dialog, "Exit", "OnExitClick")[0]);
            return go;
        }
    }

    /// <summary>Building helpers of the level's scene and prefabs.</summary>
    public static class LevelKit
    {
        /// <summary>A particle effect that removes itself after the delay (none when 0).</summary>
        public static GameObject Particle(string name, float delay)
        {
            var go = Kit.Go(name);
            Kit.Add<ParticleSystem>(go);
            // A delay of 0 or less adds no timer, so the effect stays.
            if (delay > 0)
                Kit.Add<DestroyOnTime>(go).Delay = delay;
            return go;
        }

        /// <summary>Buttons under the parent, one under the other, given as pairs of name and the target's method.</summary>
        public static UIButton[] Buttons(GameObject parent, MonoBehaviour target, params string[] namesAndMethods)
        {
            // Arguments come in name and method pairs, and integer division drops an odd trailing
            // name. Button i sits 60 * i lower, so three pairs land at y 0, -60 and -120.
            var buttons = new UIButton[namesAndMethods.Length / 2];
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i] = Kit.Button(parent, namesAndMethods[2 * i], target, namesAndMethods[2 * i + 1]);
                buttons[i].transform.localPosition = new Vector3(0, -60 * i, 0);
            }
            return buttons;
        }

        public static Sprite Sprite(string name)
        {
            // No texture is passed; only the name tells these sprites apart.
            var sprite = UnityEngine.Sprite.Create(null, new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f));
            sprite.name = name;
            return sprite;
        }

        /// <summary>A child with a sprite renderer, scaled.</summary>
        public static SpriteRenderer Renderer(GameObject parent, string name, float scale = 1f)
        {
            var renderer = Kit.Add<SpriteRenderer>(Kit.Go(name, parent));
            // The scale is uniform on all three axes.
            renderer.transform.localScale = Vector3.one * scale;
            return renderer;
        }
    }
}
