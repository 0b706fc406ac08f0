// The tutorial: the menu's prompt (TutorialDialog, opened by the main panel's Tutorial button; Yes
// loads the scene, No shows the menu again) and the "tutorial" scene, where SceneTutorialController
// takes NGUI clicks on its full-screen collider (`ui UI Root/UIDialogs/Tutorial`), shows a slide and
// its texts per click, and one click after the last slide goes back to the menu.
using Sylania;
using Sylania.UI;
using UnityEngine;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>Slides 11 to 13 show the rune combining label, 14 the severing one, as the controller's defaults say.</summary>
        public const int TutorialSlides = 15;

        static partial void BuildTutorial()
        {
            var go = Kit.Go("Tutorial", Kit.UiRoot().transform.Find("UIDialogs"));
            Kit.Add<BoxCollider2D>(go).size = new Vector2(1920, 1080);
            var slides = new Texture2D[TutorialSlides];
            for (int i = 0; i < slides.Length; i++)
                slides[i] = MenuKit.Texture((i + 1).ToString());
            var evolution = TutorialText(go, "Evolution");
            Kit.Add<TweenAlpha>(evolution.gameObject).enabled = false;
            Kit.Set(Kit.Add<SceneTutorialController>(go), "Slides", slides, "MainTexture", Kit.Add<UITexture>(Kit.Go("Slide", go)),
                "MajorLabel", TutorialText(go, "Major"), "MinorLabel", TutorialText(go, "Minor"), "EvolutionLabel", evolution);
        }

        static UILocalize TutorialText(GameObject parent, string name)
        {
            return Kit.Add<UILocalize>(Kit.Label(parent, name).gameObject);
        }

        /// <summary>The prompt sits with the menu's dialogs; the main panel's Tutorial button opens it.</summary>
        static void TutorialPrompt(GameObject root, MainPanelView view)
        {
            var go = Kit.Go("TutorialDialog", root.transform.Find("UIDialogs"));
            var dialog = MenuKit.Dialog<TutorialDialog>(go);
            Kit.Label(go, "Question", "TutorialQuestion");
            MenuKit.Btn(go, "Yes", dialog, "OnAccept");
            Kit.OnClick(MenuKit.Btn(go, "No", dialog, "Close"), view, "Show");
            go.SetActive(false);
            MenuKit.Btn(view.gameObject, "Tutorial", dialog, "Show");
        }
    }
}
