/*
 * Walks the tutorial from the main menu: opening the prompt hides the main panel, declining
 * restores it after a frame, and accepting loads the tutorial level. Each click on the slide root
 * then advances the minor caption, and the click after the last slide returns to the menu. Ui
 * asserts that every click reports "clicked", and Text reads a label under the slide root.
 */
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class TutorialSceneTests
    {
        const string Slide = "UI Root/UIDialogs/Tutorial";

        static void Ui(string path)
        {
            Assert.EndsWith("clicked", GameStart.Ui(path));
        }

        static string Text(string label)
        {
            return GameStart.Find(Slide + "/" + label).GetComponent<UILabel>().text;
        }

        [Fact]
        public void MenuPromptLeadsToTheSlidesWhichStepOnClicksBackToTheMenu()
        {
            TestWorld.Begin();
            Engine.Run(4);
            Ui("UI Root/MainPanel/Tutorial");
            Assert.False(GameStart.Find("UI Root/MainPanel").activeSelf);
            Ui("UI Root/UIDialogs/TutorialDialog/No");
            Engine.Run(1);
            Assert.True(GameStart.Find("UI Root/MainPanel").activeSelf);
            Ui("UI Root/MainPanel/Tutorial");
            Ui("UI Root/UIDialogs/TutorialDialog/Yes");
            // One frame lets the level change take effect before its name is checked.
            Engine.Frame();
            Assert.Equal("tutorial", Application.loadedLevelName);
            Assert.Equal("TutorialMajor0_PC", Text("Major"));
            for (int i = 1; i < Scenes.TutorialSlides; i++)
            {
                // Checked before each click, so Evolution must stay hidden on the first eleven
                // slides and show from then on.
                Assert.Equal(i > 11, GameStart.Find(Slide + "/Evolution").activeSelf);
                Ui(Slide);
                Assert.Equal("TutorialMinor" + i + "_PC", Text("Minor"));
            }
            Assert.Equal("SeverRune", Text("Evolution"));
            // The click past the last slide leaves the tutorial for the menu.
            Ui(Slide);
            Assert.Equal("menu", Application.loadedLevelName);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
