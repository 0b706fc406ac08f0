/*
 * Checks the intro, the main menu's level map and its dialogs. Each test starts a test world, lets
 * time pass with Engine.Run, clicks UI paths through GameStart.Ui, and then reads the scene, the
 * music and the stored settings. ToMenu waits the 4 seconds the intro needs. A data path returned
 * by TestWorld.Begin can be passed back to start a second run over the same saved data. The class
 * has no Dispose check, so tests that care about engine exceptions assert Engine.Exceptions
 * themselves.
 */
using System.Linq;
using Example;
using Sylania;
using Sylania.UI;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MenuTests
    {
        /// <summary>
        /// Path prefix for the options dialog's controls; button names are appended to it.
        /// </summary>
        const string Options = "UI Root/UIDialogs/OptionsPanel(Clone)/Container/";

        static string ToMenu(string dataPath = null)
        {
            // An earlier run's data path makes the new run read what that run saved; with null a
            // fresh one is used, and the path in use is returned.
            dataPath = TestWorld.Begin(dataPath);
            // 4 seconds covers the intro, which opens the menu somewhere between 1.5 and 4
            // seconds.
            Engine.Run(4);
            Assert.Equal("menu", Application.loadedLevelName);
            return dataPath;
        }

        static void Ui(params string[] paths)
        {
            foreach (var path in paths)
                Assert.EndsWith("clicked", GameStart.Ui(path));
        }

        static MenuSphere Level(int n)
        {
            // Matches on LevelIndex; First throws if no sphere has that index.
            return Object.FindObjectOfType<MenuManager>().Spheres.First(s => s.LevelIndex == n);
        }

        static GameObject Dialog(string name)
        {
            return GameStart.Find("UI Root/UIDialogs/" + name + "(Clone)");
        }

        static UserSettings Saved()
        {
            // Returns the UserSettings.Instance obtained after ForgetSettings, which the tests
            // treat as the stored copy.
            TestWorld.ForgetSettings();
            return UserSettings.Instance;
        }

        [Fact]
        public void IntroPlaysItsSoundThenOpensTheMenuByItself()
        {
            TestWorld.Begin();
            // The intro scene comes first. It hides the cursor while it plays and opens the menu
            // without any input.
            Assert.Equal(Scenes.Intro, Application.loadedLevelName);
            Engine.Run(1.5f);
            Assert.False(Cursor.visible);
            Assert.True(GameStart.Find("UI Root/Startscreen").GetComponent<AudioSource>().isPlaying);
            Engine.Run(2.5f);
            Assert.Equal("menu", Application.loadedLevelName);
            Assert.True(Cursor.visible);
            Assert.NotNull(MainPanelView.Instance);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void LevelMapShowsTooltipIgnoresLockedAndZoomsIntoAnOpenLevel()
        {
            ToMenu();
            Assert.True(Level(1).Active);
            Assert.False(Level(2).Active);
            Assert.False(GameStart.Find("UI Root/MainPanel/Pages/NewLife").activeSelf);
            Assert.False(Level(73).gameObject.activeInHierarchy);
            // A click on the locked level 2 only shows its tooltip; the menu stays loaded.
            GameStart.Click(0, -45, 25);
            Engine.Run(1);
            Assert.Equal("2", GameStart.Find("UI Root/MainPanel/Tooltip/Level").GetComponent<UILabel>().text);
            Assert.Equal("menu", Application.loadedLevelName);
            var camera = Camera.main;
            // A click on the open level 1 zooms the camera in first; the level itself loads within
            // the next half second.
            GameStart.Click(0, -55, 25);
            Engine.Run(0.3f);
            Assert.True(camera.orthographicSize < 40);
            Engine.Run(0.5f);
            Assert.Equal("level1", Application.loadedLevelName);
        }

        [Fact]
        public void SavedProgressUnlocksTheNextLevelAndEachCampaignsFirst()
        {
            TestWorld.Begin();
            // Progress is saved before the menu is built, so the map reflects it.
            foreach (var n in new[] { 1, 2, 3, 5, 73 })
                UserSettings.Instance.MarkLevelPassed("level" + n);
            UserSettings.Instance.Save();
            Engine.Run(4);
            Assert.True(Level(3).Passed);
            // Level 4 opens after the passed 3, yet 6 stays closed though 5 is passed. 74 opens
            // after 73, and 124 and 274 are open with nothing before them passed.
            Assert.True(Level(4).Active && !Level(4).Passed);
            Assert.True(Level(5).Passed);
            Assert.False(Level(6).Active);
            Assert.True(Level(74).Active);
            Assert.False(Level(75).Active);
            Assert.True(Level(124).Active && Level(274).Active);
            Assert.False(Level(125).Active);
        }

        [Fact]
        public void OptionsChangeSaveAndApplyEverySetting()
        {
            ToMenu();
            Ui("UI Root/MainPanel/Settings", "UI Root/SettingsDialog/Options");
            Assert.False(GameStart.Find(Options + "SkillRow").activeSelf);
            // Two music steps and one effects step lead to the saved 0.8 and 0.9 checked below.
            Ui(Options + "MusicVolumeMinus", Options + "MusicVolumeMinus");
            foreach (var b in new[] { "FXVolumeMinus", "CircleSelection", "CircleCursor", "DifficultyHard",
                "ResolutionMinus", "FullScreenBtn", "LangMinus", "QualityMinus", "AllAntibodiesBtn" })
                Ui(Options + b);
            // The key pressed after clicking AllAntibodiesBtn becomes its binding (F). Escape
            // after clicking PlusSphereBtn keeps its LeftShift.
            GameStart.Execute("key F");
            Ui(Options + "PlusSphereBtn");
            GameStart.Execute("key Escape");
            Assert.Equal("LeftShift", GameStart.Find(Options + "PlusSphereBtn/Key").GetComponent<UILabel>().text);
            Ui(Options + "Back", "UI Root/SettingsDialog/Back");
            Engine.Run(1);
            var music = MusicPlayer.Instance.GetComponent<AudioSource>();
            // The music volume changes over time, so the highest value over 150 frames is checked
            // rather than a single reading.
            var loudest = Enumerable.Range(0, 150).Max(i => { Engine.Frame(); return music.volume; });
            Assert.InRange(loudest, 0.7f, 0.8f);
            Assert.Equal(1680, Screen.width);
            Assert.Equal("Russian", Localization.language);
            Assert.Equal("CircleCursor", Cursor.EngineTexture.name);
            var s = Saved();
            Assert.Equal(0.8f, s.MusicVolume, 3);
            Assert.Equal(0.9f, s.SoundVolume, 3);
            Assert.Equal(SelectionType.Circle, s.SelectionMode);
            Assert.Equal(CursorShape.Circle, s.Cursor);
            Assert.Equal(DifficultyLevel.Hard, s.Difficulty);
            Assert.False(s.FullscreenMode);
            Assert.Equal(Localizer.Lanuages.Russian, s.Language);
            Assert.Equal(Quality.Medium, s.QualityLevel);
            Assert.Equal(KeyCode.F, s.AllAntibodiesKey);
            Assert.Equal(KeyCode.LeftShift, s.PlusSphereKey);
            // The frame rate for the saved quality is checked only after the menu is reloaded.
            Application.LoadLevel("menu");
            Engine.Run(0.04f);
            Assert.Equal(30, Application.targetFrameRate);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void OptionsClosedWithNoLanguageChosenLeaveNguisLanguage()
        {
            ToMenu();
            // Back with no language picked leaves Localization.language at English.
            Ui("UI Root/MainPanel/Settings", "UI Root/SettingsDialog/Options", Options + "Back");
            Assert.Equal("English", Localization.language);
        }

        [Fact]
        public void ResetProgressAsksThenClearsPassedLevelsOnDisk()
        {
            TestWorld.Begin();
            UserSettings.Instance.MarkLevelPassed("level1");
            UserSettings.Instance.Save();
            Engine.Run(4);
            Ui("UI Root/MainPanel/Settings", "UI Root/SettingsDialog/Options", Options + "ResetBtn");
            Assert.NotNull(Dialog("ResetDialogPanel"));
            // Opening the reset dialog changes nothing stored. Only Yes clears level1, reloads the
            // menu and locks level 2 again.
            Assert.True(Saved().IsLevelPassed("level1"));
            Ui("UI Root/UIDialogs/ResetDialogPanel(Clone)/Container/Yes");
            Engine.Run(1);
            Assert.False(Saved().IsLevelPassed("level1"));
            Assert.Equal("menu", Application.loadedLevelName);
            Assert.False(Level(2).Active);
        }

        [Fact]
        public void SettingsDialogBrowsesTutorialsAndAsksBeforeExit()
        {
            ToMenu();
            Ui("UI Root/MainPanel/Settings", "UI Root/SettingsDialog/Tutorial");
            var tutorial = Dialog("FoldedTutorialPanel");
            // 13 slide buttons named Btn are expected.
            Assert.Equal(13, tutorial.GetComponentsInChildren<UIButton>().Count(b => b.name == "Btn"));
            Ui("UI Root/UIDialogs/FoldedTutorialPanel(Clone)/Container/Slides/Slide3/Btn");
            Engine.Run(0.5f);
            Assert.Equal("TutorialMajor3_PC", tutorial.transform.Find("Container/Major").GetComponent<UILabel>().text);
            Ui("UI Root/UIDialogs/FoldedTutorialPanel(Clone)/Container/Slides/Slide3/Btn");
            Assert.Equal(Color.white, tutorial.transform.Find("Container/Slides/Slide3/Btn").GetComponent<UIButton>().defaultColor);
            Ui("UI Root/SettingsDialog/Exit");
            // Exit asks first; a quit is requested only after Yes.
            Assert.False(Engine.QuitRequested);
            Ui("UI Root/UIDialogs/YesNoPanel(Clone)/Container/Yes");
            Assert.True(Engine.QuitRequested);
        }

        [Fact]
        public void RateDialogShowsOnceAfterLevel23()
        {
            TestWorld.Begin();
            UserSettings.Instance.MarkLevelPassed("level23");
            UserSettings.Instance.Save();
            Engine.Run(4);
            // Passing level23 opens the rate dialog, and the main panel stays hidden until the
            // dialog is answered.
            Assert.NotNull(Dialog("RecommendPanel"));
            Assert.False(GameStart.Find("UI Root/MainPanel").activeSelf);
            Ui("UI Root/UIDialogs/RecommendPanel(Clone)/Container/Later");
            Engine.Run(1);
            Assert.True(GameStart.Find("UI Root/MainPanel").activeSelf);
            Assert.True(Saved().RateDialogShown);
            // Later stores RateDialogShown, so a reloaded menu does not open the dialog again.
            Application.LoadLevel("menu");
            Engine.Run(1);
            Assert.Null(Dialog("RecommendPanel"));
        }

        [Fact]
        public void ColourAndSkillSelectorsStayLockedWhileUnpaid()
        {
            ToMenu();
            Ui("UI Root/MainPanel/ColorSelector/Sphere");
            Engine.Run(1);
            // The colour list stays at zero scale, and the skill row stays hidden.
            Assert.Equal(Vector3.zero, GameStart.Find("UI Root/MainPanel/ColorSelector/Colours").transform.localScale);
            Assert.False(GameStart.Find("UI Root/MainPanel/Skills").activeSelf);
        }

        [Fact]
        public void OwnedColoursAndNewLifePickAColourAndASkill()
        {
            TestWorld.Begin();
            Steamworks.SteamClientStandIn.SetDlcOwnedForTest(437660, true);
            Steamworks.SteamClientStandIn.SetDlcOwnedForTest(461200, true);
            // Owned before the game starts: Steam runs and delivers its install notices before the menu listens.
            Assert.True(SteamManager.Initialized);
            Engine.Frame();
            // Slime and Frozen are made available but Blob is not, so Blob's button stays
            // disabled.
            UserSettings.Instance.SetSkillAvailable(PlayerSkill.Slime);
            UserSettings.Instance.SetSkillAvailable(PlayerSkill.Frozen);
            // A saved choice of no skill: the marker shows once one is picked.
            UserSettings.Instance.ActiveSkill = PlayerSkill.Undefined;
            Engine.Run(4);
            Ui("UI Root/MainPanel/ColorSelector/Sphere");
            Engine.Run(1);
            // The SphereBtn children are in colour order: the fourth sets index 3 and the sprite
            // player_sphere_3_3.
            GameStart.Find("UI Root/MainPanel/ColorSelector/Colours").GetComponentsInChildren<SphereBtn>()[3].SendMessage("OnClick");
            Assert.Equal(3, UserSettings.Instance.PlayerColorIdx);
            Assert.Equal("player_sphere_3_3", GameStart.Find("UI Root/MainPanel/ColorSelector/Colour").GetComponent<UISprite>().spriteName);
            var skills = GameStart.Find("UI Root/MainPanel/Skills").GetComponentsInChildren<SkillBtn>();
            Assert.False(skills.First(b => b.Type == PlayerSkill.Blob).GetComponent<UIButton>().isEnabled);
            Assert.False(GameStart.Find("UI Root/MainPanel/Skills/Selected").activeSelf);
            // Picking Frozen stores it and shows the Selected marker that was hidden until now.
            skills.First(b => b.Type == PlayerSkill.Frozen).SendMessage("OnClick");
            Assert.Equal(PlayerSkill.Frozen, UserSettings.Instance.ActiveSkill);
            Assert.True(GameStart.Find("UI Root/MainPanel/Skills/Selected").activeSelf);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void SecondRunReadsBackWhatTheFirstSaved()
        {
            // The same data path is reused, so the second start reads the Easy difficulty saved on
            // Back.
            var dataPath = ToMenu();
            Ui("UI Root/MainPanel/Settings", "UI Root/SettingsDialog/Options", Options + "DifficultyEasy", Options + "Back");
            ToMenu(dataPath);
            Assert.Equal(DifficultyLevel.Easy, UserSettings.Instance.Difficulty);
        }

        [Fact]
        public void OldPlayerPrefsProgressMigratesOnce()
        {
            var dataPath = TestWorld.Begin();
            // Old progress and a preset are written to PlayerPrefs before the game first reads
            // them.
            PlayerPrefs.SetInt("level1", 1);
            // A build preset saved with its first slot empty.
            PlayerPrefs.SetString("Preset__Alpha3_1", "Armor_1");
            Engine.Run(4);
            Assert.True(Level(1).Passed && Level(2).Active);
            // The old key splits into preset name and slot: Preset__Alpha3 followed by _1 is slot
            // 1.
            Assert.Equal("Armor_1", UserSettings.Instance.GetBuildRune("Preset__Alpha3", 1));
            // Progress added to PlayerPrefs after the first migration is ignored on the next
            // start, so level 2 stays not passed.
            PlayerPrefs.SetInt("level2", 1);
            PlayerPrefs.Save();
            ToMenu(dataPath);
            Assert.False(Level(2).Passed);
        }

        [Fact]
        public void MenuAndGameMusicFadeInAndButtonsClick()
        {
            ToMenu();
            var music = MusicPlayer.Instance.GetComponent<AudioSource>();
            Assert.Equal("menu", music.clip.name);
            Assert.True(music.isPlaying && music.volume > 0);
            Ui("UI Root/MainPanel/Settings");
            // Clicking a button plays its sound through SoundPlayer.
            Assert.True(SoundPlayer.Instance.GetComponent<AudioSource>().isPlaying);
            // music still refers to the menu's AudioSource after the level loads, and the clip
            // check below expects the same player to carry on.
            Application.LoadLevel("level1");
            // The menu track plays to its end, once more, then a game track follows.
            Engine.Run(120);
            Assert.StartsWith("game", music.clip.name);
        }
    }
}
