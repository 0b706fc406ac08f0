// The in-game tutorial: the IngameTutorialPanel prefab that MainPanelView opens five seconds into a
// level (the general slides until they are seen once, then a single hint on its listed levels),
// stepped by its Next button; and the Static campaign's hint, which fades in once per level.
using Sylania;
using Sylania.UI;
using UnityEngine;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>The general slides are named 1 to 5, the single hints 6 to 14: each name picks its texts.</summary>
        public const int IngameSlides = 5, SingleHints = 9;

        static void IngameTutorialPrefab()
        {
            GameObject c;
            var dialog = MenuKit.Prefab<IngameTutorialDialog>(GUIElements.IngameTutorialPanel, out c);
            var tutorial = Kit.Add<IngameTutorialController>(dialog.gameObject);
            var slide = Kit.Add<UITexture>(Kit.Go("Slide", c));
            MenuKit.Fade(slide.gameObject, 0, 1, tutorial.SwitchDuration).enabled = false;
            Kit.Set(tutorial, "Slides", Textures(1, IngameSlides), "SingleSlides", Textures(IngameSlides + 1, SingleHints), "MainTexture", slide,
                "MajorLabel", TutorialText(c, "Major"), "MinorLabel", TutorialText(c, "Minor"), "FramesCounterLabel", Kit.Label(c, "Counter"));
            // StartTransition fades the slide in again (or, past the last slide, finishes); OnClick then shows the next one.
            var next = MenuKit.Btn(c, "Next", tutorial, "StartTransition");
            Kit.OnClick(next, tutorial, "OnClick");
        }

        static Texture2D[] Textures(int first, int count)
        {
            var textures = new Texture2D[count];
            for (int i = 0; i < count; i++)
                textures[i] = MenuKit.Texture((first + i).ToString());
            return textures;
        }

        /// <summary>The Static campaign's hint among the level's dialogs, shown by its own controller.</summary>
        public static void StaticHint(int number)
        {
            if (number < GameSettings.StaticFirstLevel)
                return;
            var go = Kit.Go("StaticHint", LevelUiRoot.transform.Find("UIDialogs"));
            Kit.Add<UIWidget>(go);
            MenuKit.Fade(go, 0, 1, 0.5f).enabled = false;
            var move = Kit.Add<TweenPosition>(go);
            move.from = new Vector3(0, -100, 0);
            move.duration = 0.5f;
            move.enabled = false;
            Kit.Label(go, "Text", "StaticTutorial");
            MenuKit.Btn(go, "Close", Kit.Add<StaticDLCTutotialController>(go), "PlayBackward");
        }
    }
}
