// The prefabs a level uses: the point, the skills controller, the sprites and splash managers, the
// time-boost sound, the pause dialog and the end-level and campaign-complete dialogs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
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

        public static PauseDialog PauseDialogPrefab;
        public static GameObject TimeBoostEffectPrefab;
        public static GameObject BackgroundElementPrefab;

        static partial void RegisterLevelPrefabs()
        {
            PointPrefab = BuildPointPrefab();
            SkillsControllerPrefab = LevelKit.Add<SkillsController>(Kit.Go("SkillsController"));
            TimeBoostEffectPrefab = Kit.Go("TimeBoostEffect");
            LevelKit.Add<AudioSource>(TimeBoostEffectPrefab);
            BackgroundElementPrefab = Kit.Go("BackgroundElement");
            LevelKit.Add<SpriteRenderer>(BackgroundElementPrefab);
            LevelKit.Add<DestroyOnTime>(BackgroundElementPrefab).Delay = 12f;
            PauseDialogPrefab = BuildPauseDialog();
            Engine.RegisterResource("SpritesManager", BuildSpritesManager());
            Engine.RegisterResource("SplashManager", BuildSplashManager());
            Engine.RegisterResource("Prefabs/UI/" + GUIElements.LevelEndPanel, BuildLevelEndPanel());
            Engine.RegisterResource("Prefabs/UI/" + GUIElements.GameEndPanel, BuildGameEndPanel());
        }

        static Point BuildPointPrefab()
        {
            var go = Kit.Go("Point");
            go.tag = "Point";
            go.transform.localScale = Vector3.one * 0.4f;
            LevelKit.Add<Rigidbody2D>(go).bodyType = RigidbodyType2D.Kinematic;
            var hit = LevelKit.Add<CircleCollider2D>(go);
            hit.isTrigger = true;
            hit.radius = 1f;
            var point = LevelKit.Add<Point>(go);
            point.Speed = 150f;
            point.MoveOrbitDistance = 1f;
            point.PointRenderer = LevelKit.Renderer(go, "Renderer", 2.5f);
            point.RotationScript = LevelKit.Add<RotableObject>(go);
            point.RotationScript.Speed = 30f;
            point.DeathParticle = LevelKit.Particle("DeathParticle", 0.5f);
            var center = Kit.Go("PointCenter", go);
            center.tag = "PointCenter";
            var centerCollider = LevelKit.Add<CircleCollider2D>(center);
            centerCollider.isTrigger = true;
            centerCollider.radius = 0.1f;
            LevelKit.Add<CenterScript>(center).point = point;
            return point;
        }

        /// <summary>Blank placeholder sprites under every name spheres, points, glows and upgrade fills ask for.</summary>
        static GameObject BuildSpritesManager()
        {
            var names = new List<string> { "0 1", "0 2" };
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
                for (int color = 0; color < GameSettings.PlayerGlowColors.Count; color++)
                {
                    names.Add(GameSettings.GetPlayerSphereTextureName(color, level));
                    names.Add(GameSettings.GetPlayerSphereTextureName(color, level) + " Shell");
                    names.Add("player_" + color + " " + level + " glow");
                }
            }
            for (int owner = 2; owner <= 10; owner++)
                names.Add(owner.ToString());
            for (int color = 0; color < GameSettings.PlayerGlowColors.Count; color++)
            {
                names.Add(color + " Antibody");
                names.Add("UpgradeFill_" + color);
            }
            var go = Kit.Go("SpritesManager");
            var sprites = new List<Sprite>();
            foreach (var name in names)
                sprites.Add(LevelKit.Sprite(name));
            LevelKit.Set(LevelKit.Add<SpritesManager>(go), "DebugList", sprites);
            return go;
        }

        static GameObject BuildSplashManager()
        {
            var go = Kit.Go("SplashManager");
            var manager = LevelKit.Add<SplashManager>(go);
            LevelKit.Set(manager, "Sample", LevelKit.Particle("Splash", 0));
            LevelKit.Set(manager, "ClickEffect", LevelKit.Particle("ClickEffect", 1f));
            return go;
        }

        static PauseDialog BuildPauseDialog()
        {
            var go = LevelKit.Dialog("PauseDialog");
            var dialog = LevelKit.Add<PauseDialog>(go);
            var b = LevelKit.Buttons(Kit.Go("Buttons", go), dialog, "Resume", "Resume", "Restart", "Restart", "Options", "OnOptionsClick",
                "Tutorial", "OnTutorialRequested", "Exit", "OnExitClick");
            LevelKit.Set(dialog, "RestartBtn", b[1]);
            LevelKit.Set(dialog, "OptionsBtn", b[2]);
            LevelKit.Set(dialog, "TutorialBtn", b[3]);
            LevelKit.Set(dialog, "ExitBtn", b[4]);
            var mobile = Kit.Go("MobileMenu", go);
            mobile.SetActive(false);
            LevelKit.Set(dialog, "MobileMenuBtnGO", mobile);
            Kit.Label(go, "Title", "PauseLabel");
            go.SetActive(false);
            return dialog;
        }

        /// <summary>The rune frame template (inactive) and the grid the end dialogs fill with runes.</summary>
        static void BuildRuneReward(EndDialogBase dialog)
        {
            var frame = Kit.Go("RuneFrame", dialog.gameObject);
            var view = LevelKit.Add<RuneFrameView>(frame);
            LevelKit.Set(view, "RuneSprite", Kit.Sprite(frame, "Rune"));
            LevelKit.Set(view, "RuneLabel", Kit.Label(frame, "Label"));
            frame.SetActive(false);
            LevelKit.Set(dialog, "RuneFrame", view);
            LevelKit.Set(dialog, "RuneGrid", LevelKit.Add<UIGrid>(Kit.Go("Runes", dialog.gameObject)));
        }

        static GameObject BuildLevelEndPanel()
        {
            var go = LevelKit.Dialog(GUIElements.LevelEndPanel.ToString());
            var dialog = LevelKit.Add<EndLevelDialog>(go);
            LevelKit.Set(dialog, "ResultTexture", LevelKit.Add<UITexture>(Kit.Go("Result", go)));
            LevelKit.Set(dialog, "DefeatSpriteColor", new Color(1f, 0.3f, 0.3f, 1f));
            BuildRuneReward(dialog);
            dialog.transform.Find("Runes").gameObject.SetActive(false);
            var skill = Kit.Go("Skill", go);
            var skillView = LevelKit.Add<SkillFrameView>(skill);
            LevelKit.Set(skillView, "SkillSprite", Kit.Sprite(skill, "Icon"));
            LevelKit.Set(skillView, "SkillLabel", Kit.Label(skill, "Label"));
            LevelKit.Set(dialog, "SkillFrame", skill);
            var buttons = Kit.Go("Buttons", go, 0, -200);
            LevelKit.Set(dialog, "ButtonsContainer", buttons);
            var b = LevelKit.Buttons(buttons, dialog, "Next", "OnConditionalClick", "Evolution", "OnEvolutionClick", "Exit", "OnExitClick");
            LevelKit.Set(dialog, "ConditionLabel", LevelKit.Add<UILocalize>(Kit.Label(b[0].gameObject, "Label").gameObject));
            LevelKit.Set(dialog, "ExitBtn", b[2]);
            return go;
        }

        static GameObject BuildGameEndPanel()
        {
            var go = LevelKit.Dialog(GUIElements.GameEndPanel.ToString());
            var dialog = LevelKit.Add<GameEndDialog>(go);
            LevelKit.Set(dialog, "Label", Kit.Label(go, "Label"));
            LevelKit.Set(dialog, "CapSprite", LevelKit.Add<UITexture>(Kit.Go("Cap", go)));
            BuildRuneReward(dialog);
            LevelKit.Set(dialog, "ExitBtn", LevelKit.Buttons(Kit.Go("Buttons", go, 0, -200), dialog, "Exit", "OnExitClick")[0]);
            return go;
        }
    }

    /// <summary>Building helpers of the level's scene and prefabs.</summary>
    public static class LevelKit
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>
        /// The component on the object (added when missing), its null serialized arrays and lists
        /// made empty, as Unity's serializer leaves them.
        /// </summary>
        public static T Add<T>(GameObject go) where T : Component
        {
            var component = Kit.Add<T>(go);
            for (var t = component.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (var field in t.GetFields(Fields))
                {
                    var type = field.FieldType;
                    bool serialized = field.IsPublic || field.IsDefined(typeof(SerializeField), true);
                    if (serialized && !field.IsInitOnly && field.GetValue(component) == null && (type.IsArray || typeof(IList).IsAssignableFrom(type) && !type.IsAbstract))
                        field.SetValue(component, type.IsArray ? Array.CreateInstance(type.GetElementType(), 0) : Activator.CreateInstance(type));
                }
            }
            return component;
        }

        /// <summary>Sets a field by name (serialized fields are often protected), as the inspector does.</summary>
        public static T Set<T>(T target, string name, object value)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var field = t.GetField(name, Fields);
                if (field != null)
                {
                    field.SetValue(target, value);
                    return target;
                }
            }
            throw new ArgumentException(target.GetType().Name + " has no field " + name);
        }

        /// <summary>A particle effect that removes itself after the delay (none when 0).</summary>
        public static GameObject Particle(string name, float delay)
        {
            var go = Kit.Go(name);
            Add<ParticleSystem>(go);
            if (delay > 0)
                Add<DestroyOnTime>(go).Delay = delay;
            return go;
        }

        /// <summary>A dialog root with the position and alpha tweens BaseAnimatedDialog plays.</summary>
        public static GameObject Dialog(string name)
        {
            var go = Kit.Go(name);
            Add<UIPanel>(go);
            Add<TweenPosition>(go).duration = 0.25f;
            Add<TweenAlpha>(go).duration = 0.25f;
            return go;
        }

        /// <summary>Buttons under the parent, one under the other, given as pairs of name and the target's method.</summary>
        public static UIButton[] Buttons(GameObject parent, MonoBehaviour target, params string[] namesAndMethods)
        {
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
            var sprite = UnityEngine.Sprite.Create(null, new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f));
            sprite.name = name;
            return sprite;
        }

        /// <summary>A child with a sprite renderer, scaled.</summary>
        public static SpriteRenderer Renderer(GameObject parent, string name, float scale = 1f)
        {
            var renderer = Add<SpriteRenderer>(Kit.Go(name, parent));
            renderer.transform.localScale = Vector3.one * scale;
            return renderer;
        }
    }
}
