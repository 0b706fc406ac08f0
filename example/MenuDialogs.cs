// The prefabs the menu's jobs load or instantiate: the options, reset-progress, tutorial-browser and
// rate dialogs (by their GUIElements names), the passed spheres' tail, the music's time-boost effect
// and the splash manager that MainPanelView starts.
using System;
using System.Reflection;
using Sylania;
using Sylania.UI;
using UnityEngine;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// Built by RegisterMenuPrefabs. AudioPlayers hands _timeBoost to the MusicPlayer and
        /// BuildMenu hands _tail to the MenuManager, so registering must come first or they receive
        /// null.
        /// </summary>
        static GameObject _tail, _timeBoost;

        static partial void RegisterMenuPrefabs()
        {
            _tail = Kit.Go("Tail");
            Kit.Add<ParticleSystem>(_tail);
            _timeBoost = Kit.Go("TimeBoostEffect");
            Kit.Add<AudioSource>(_timeBoost);
            var splash = Kit.Go("SplashManager");
            var sample = Kit.Go("Splash");
            Kit.Add<ParticleSystem>(sample);
            // One particle object serves as both the splash Sample and the ClickEffect.
            Kit.Set(Kit.Add<SplashManager>(splash), "Sample", sample, "ClickEffect", sample);
            // The splash manager is registered as a resource named SplashManager rather than kept
            // in a scene.
            Engine.RegisterResource("SplashManager", splash);

            GameObject c;
            var options = MenuKit.Prefab<OptionsDialog>(GUIElements.OptionsPanel, out c);
            // The sliders and the key bindings widget go under Container; the last value passed is
            // a plain float for KeyBindingsLinesWithoutDlc.
            Kit.Set(options, "MusicSlider", Kit.Add<UISlider>(Kit.Go("Music", c)), "SoundSlider", Kit.Add<UISlider>(Kit.Go("Sound", c)),
                "KeyBindingsLines", Kit.Add<UIWidget>(Kit.Go("KeyBindings", c)), "KeyBindingsLinesWithoutDlc", 200f);
            foreach (var name in new[] { "MusicVolumeMinus", "MusicVolumePlus", "FXVolumeMinus", "FXVolumePlus" })
                MenuKit.Btn(c, name, options, "OnClickButton" + name);
            // These buttons get no click target here; each goes into the dialog's field of the
            // same name.
            foreach (var name in new[] { "CircleSelection", "RectSelection", "CircleCursor", "RectCursor", "DifficultyEasy", "DifficultySimple", "DifficultyNormal",
                "DifficultyHard", "ResolutionMinus", "ResolutionPlus", "FullScreenBtn", "LangMinus", "LangPlus", "QualityMinus", "QualityPlus", "ResetBtn" })
                Kit.Set(options, name, MenuKit.Btn(c, name));
            foreach (var name in new[] { "AllAntibodiesBtn", "AllSpheresBtn", "PlusSphereBtn", "TimeBoostBtn", "SkillHotkeyBtn" })
            {
                // Only the skill hotkey button sits one level deeper, under SkillRow; every key
                // button carries a Key label.
                var key = MenuKit.Btn(name == "SkillHotkeyBtn" ? Kit.Go("SkillRow", c) : c, name);
                Kit.Label(key.gameObject, "Key");
                Kit.Set(options, name, key);
            }
            foreach (var name in new[] { "ResolutionLabel", "LangLabel", "QualityLabel" })
                Kit.Set(options, name, Kit.Label(c, name));
            MenuKit.Btn(c, "Back", options, "Close");

            var reset = MenuKit.Prefab<ResetProgressDialog>(GUIElements.ResetDialogPanel, out c);
            Kit.Label(c, "Question", "ResetProgressQuestion");
            // The reset dialog receives its Yes and No buttons without click targets.
            Kit.Set(reset, "YesBtn", MenuKit.Btn(c, "Yes"), "NoBtn", MenuKit.Btn(c, "No"));

            var rate = MenuKit.Prefab<RateDialog>(GUIElements.RecommendPanel, out c);
            Kit.Label(c, "Question", "RateGameQuestion");
            // Rate and Later call the dialog's OnRateClick and OnExitClick.
            MenuKit.Btn(c, "Rate", rate, "OnRateClick");
            MenuKit.Btn(c, "Later", rate, "OnExitClick");

            TutorialPrefab();
        }

        /// <summary>The tutorial browser: a button per slide (textures named by their numbers), the frame and its texts.</summary>
        static void TutorialPrefab()
        {
            GameObject c;
            var tutorial = MenuKit.Prefab<FoldedTutorialDialog>(GUIElements.FoldedTutorialPanel, out c);
            var grid = Kit.Add<UIGrid>(Kit.Go("Slides", c));
            var sample = Kit.Label(grid.gameObject, "Sample").gameObject;
            Kit.Add<UILocalize>(sample);
            var btn = MenuKit.Btn(sample, "Btn");
            // The sample button passes itself as the argument to OnSectionClick; the inactive
            // sample is the template the dialog holds as BtnSample.
            Kit.OnClick(btn, tutorial, "OnSectionClick", btn);
            sample.SetActive(false);
            var frame = Kit.Add<UITexture>(Kit.Go("Frame", c));
            var fade = MenuKit.Fade(frame.gameObject, 0, 1, 0.3f);
            fade.enabled = false;
            // The frame's fade starts disabled and calls SwitchFrame when it finishes.
            fade.onFinished.Add(Kit.Call(tutorial, "SwitchFrame"));
            // SlideData is a non-public nested type, so it is found by reflection and the array
            // gets that exact element type to fit the Slides field; if the type is not found,
            // Array.CreateInstance throws.
            var slideType = typeof(FoldedTutorialDialog).GetNestedType("SlideData", BindingFlags.NonPublic);
            var slides = Array.CreateInstance(slideType, 13);
            for (int i = 0; i < slides.Length; i++)
                slides.SetValue(Kit.Set(Activator.CreateInstance(slideType), "Texture", MenuKit.Texture((i + 1).ToString())), i);
            Kit.Set(tutorial, "Slides", slides, "BtnSample", sample, "Grid", grid, "Frame", frame,
                "MajorLabel", Kit.Add<UILocalize>(Kit.Label(c, "Major").gameObject), "MinorLabel", Kit.Add<UILocalize>(Kit.Label(c, "Minor").gameObject));
            MenuKit.Btn(c, "Back", tutorial, "Close");
        }
    }
}
