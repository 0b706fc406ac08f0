/*
 * Checks touch input in level 1, where a tap selects or clears, two fingers pan and a pinch zooms.
 * Also checks the mobile store dialog's scrolling and closing, the rate view closing itself, and
 * the simple pause view's quit confirmation. Active treats a missing object as inactive and uses
 * activeInHierarchy, so a hidden parent counts too.
 */
using Example;
using Sylania;
using Sylania.UI;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class TouchTests
    {
        static void Ui(string path)
        {
            Assert.EndsWith("clicked", GameStart.Ui(path));
        }

        static bool Active(string path)
        {
            var go = GameStart.Find(path);
            return go != null && go.activeInHierarchy;
        }

        [Fact]
        public void ATouchSelectsTwoFingersPanAndAPinchZooms()
        {
            TestWorld.Begin();
            UserSettings.Instance.TutorShown = true;
            // Level 1 is loaded directly, without passing through the menu.
            Application.LoadLevel("level1");
            Engine.Run(1);
            var home = GameStart.Find("Sphere 1").GetComponent<Sphere>();
            // A touch at sphere 1 selects only it; a touch at an empty spot clears the selection.
            GameStart.Execute("touch -11 0");
            Assert.Equal(new[] { home }, Selector.Instance.selectedSpheres);
            GameStart.Execute("touch 0 -8");
            Assert.Empty(Selector.Instance.selectedSpheres);
            var cam = Camera.main;
            // Two fingers far apart that move together pan the camera; they don't zoom.
            GameStart.TwoFingers(-200, 200, 100, 100, 50);
            Assert.True(cam.transform.position.x > 0 && cam.transform.position.y < 0);
            // Panning leaves the size at 9.
            Assert.Equal(9f, cam.orthographicSize);
            Engine.Run(2);
            GameStart.Execute("pan 100 50");
            Assert.True(cam.transform.position.x < 0 && cam.transform.position.y < 0);
            // A pinch of 1500 gives size 4; a reverse pinch of -300 then zooms back out.
            GameStart.Execute("pinch 1500");
            Assert.Equal(4f, cam.orthographicSize);
            float zoomed = cam.orthographicSize;
            GameStart.Execute("pinch -300");
            Assert.True(cam.orthographicSize > zoomed);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TheMobileStoreScrollsAndClosesBackToTheMenu()
        {
            const string store = "UI Root/UIDialogs/MobileStoreDialog";
            TestWorld.Begin();
            Engine.Run(4);
            Assert.False(Active("UI Root/MainPanel/MobileStore"));
            // The menu shows no MobileStore button, so the dialog is opened by calling
            // ShowMobileStore.
            MainPanelView.Instance.ShowMobileStore();
            Engine.Run(1);
            Assert.True(Active(store));
            var bar = GameStart.Find(store + "/ScrollBar").GetComponent<UIScrollBar>();
            Ui(store + "/ScrollDown");
            // ScrollDown takes the bar to 1 and ScrollUp back to 0.
            Assert.Equal(1f, bar.value);
            Ui(store + "/ScrollUp");
            Assert.Equal(0f, bar.value);
            Ui(store + "/Close");
            Engine.Run(1);
            Assert.False(Active(store));
            Assert.True(GameStart.Visible(MainPanelView.Instance.transform));

            var rate = GameStart.Find("UI Root/UIDialogs/RateDialogView");
            // Once activated, the rate view closes within a frame, records "Rated" under
            // "ShowRate" and leaves menu input enabled.
            rate.SetActive(true);
            Engine.Frame();
            Assert.False(rate.activeSelf);
            Assert.Equal("Rated", PlayerPrefs.GetString("ShowRate"));
            Assert.True(MenuManager.InputEnabled);
        }

        /// <summary>The view disables the input in its Start, so only on its first showing.</summary>
        [Fact]
        public void TheSimplePauseViewResumesOrQuitsAfterItsConfirmation()
        {
            const string pause = "UI Root/UIDialogs/PauseDialogView", confirm = "UI Root/UIDialogs/ConfirmDialogView";
            TestWorld.Begin();
            UserSettings.Instance.TutorShown = true;
            Application.LoadLevel("level1");
            Engine.Run(1);
            // Round 0 checks that the first showing disables input, then answers No. Round 1 shows
            // input left enabled, then answers Yes, which quits.
            for (int round = 0; round < 2; round++)
            {
                GameStart.Find(pause).SetActive(true);
                Engine.Frame();
                Assert.Equal(round == 1, MenuManager.InputEnabled);
                Ui(pause + "/Quit");
                Assert.False(Active(pause));
                Ui(confirm + (round == 0 ? "/No" : "/Yes"));
                Assert.False(Active(confirm));
            }
            // One frame lets the quit load the menu.
            Engine.Frame();
            Assert.Equal("menu", Application.loadedLevelName);
            Assert.True(MenuManager.InputEnabled);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
