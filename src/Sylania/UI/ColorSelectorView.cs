/*
 * Lets the player pick one of five sphere colors from a fan of buttons that rotate out around the
 * main sphere button. Start subscribes to rune placement, paints the current color, clones the
 * sample sphere five times and then gathers the tweeners of the clones and both containers into
 * one list, so a single loop plays the whole fan forward or back. The fan opens on click only in
 * debug builds or when the colors DLC is owned. Picking a sphere stores its index in user
 * settings, closes the fan and repaints; placing a rune replays a short glow pulse.
 */
using System.Collections.Generic;
using strange.extensions.signal.impl;
using UnityEngine;

namespace Sylania.UI
{
    public class ColorSelectorView : MonoBehaviour
    {
        [SerializeField] protected UIButton SphereBtn;
        [SerializeField] protected GameObject ZoomTweenContainer;
        [SerializeField] protected GameObject ColorerdSphereSample;
        [SerializeField] protected Transform ColorerdSphereContainer;
        [SerializeField] protected UISprite SphereSprite;
        [SerializeField] protected UISprite GlowSprite;

        /// <summary>
        /// Alpha target of the glow pulse; it is prepared again before every restart in
        /// OnRunePlaced.
        /// </summary>
        protected FloatTweenProperty ColorProp = new FloatTweenProperty("alpha", 1);
        protected GoTween SparkleTween;
        protected List<SphereBtn> ActiveBtns = new List<SphereBtn>(5);
        protected List<UITweener> Tweens = new List<UITweener>();

        private void Start()
        {
            // Removed again in OnDestroy so the signal keeps no reference to a destroyed view.
            SignalProvider.OnRunePlacedSignal.AddListener(OnRunePlaced);

            InitPlayerColor();
            CreateColoredSpheres();

            // Without this handler the sphere button still shows the color but never opens the
            // fan.
            if (Debug.isDebugBuild || SteamWrapper.IsColorsDlcPurchased())
            {
                EventDelegate.Add(SphereBtn.onClick, ShowSelection);    
            }
            
            InitTweens();
        }

        private void OnDestroy()
        {
            SignalProvider.OnRunePlacedSignal.RemoveListener(OnRunePlaced);
        }

        private void OnRunePlaced()
        {
            ColorProp.prepareForUse();
            SparkleTween.restart(true);
        }

        private void InitTweens()
        {
            Tweens.AddRange(ZoomTweenContainer.GetComponents<UITweener>());
            Tweens.AddRange(ColorerdSphereContainer.GetComponents<UITweener>());

            // Each leg lasts 0.5 s, and two ping-pong iterations take the glow to alpha 1 and back
            // once per rune placed.
            SparkleTween = new GoTween(GlowSprite, 0.5f,
                new GoTweenConfig {loopType = GoLoopType.PingPong, iterations = 2});
            SparkleTween.easeType = GoEaseType.QuadOut;
            // Kept alive and paused after finishing, so the same tween can be restarted on every
            // rune placement instead of being rebuilt.
            SparkleTween.autoRemoveOnComplete = false;
            SparkleTween.addTweenProperty(ColorProp);
            SparkleTween.pause();
            Go.addTween(SparkleTween);
        }

        private void CreateColoredSpheres()
        {
            Vector3 spawnCoords = ColorerdSphereSample.transform.position;
            Signal<int> onSelect = new Signal<int>();
            onSelect.AddListener(OnSelect);
            Vector3 rot = Vector3.zero;
            rot.z = 180;
            // Five spheres at 72 degrees apart cover a full turn: their z targets are 180, 252,
            // 324, 396 and 468.
            float zPerColor = 72;
            for (int i = 0; i < 5; i++)
            {
                GameObject sphere = NGUITools.AddChild(ColorerdSphereContainer.gameObject, ColorerdSphereSample);
                sphere.transform.parent = ColorerdSphereContainer;
                sphere.transform.position = spawnCoords;
                sphere.SetActive(true);
                // The SphereBtn sits on the first child of each clone, not on the clone itself.
                SphereBtn btn = sphere.transform.GetChild(0).GetComponent<SphereBtn>();
                btn.Initialize(i, onSelect);
                ActiveBtns.Add(btn);
                TweenRotation rotation = sphere.GetComponent<TweenRotation>();
                rotation.to = rot;
                // Each clone takes 0.1 s longer than the previous one, so the fan opens staggered.
                rotation.duration += 0.1f * i;
                rot.z += zPerColor;
                Tweens.AddRange(sphere.GetComponents<UITweener>());
                Tweens.AddRange(sphere.transform.GetChild(0).GetComponents<UITweener>());
            }

            // Container rotation is reset so only the per-sphere rotation tweens set the fan
            // angles.
            ColorerdSphereContainer.eulerAngles = Vector3.zero;
        }

        private void OnSelect(int idx)
        {
            // The index is stored first because DetectPlayerColor and InitPlayerColor both read it
            // from user settings.
            UserSettings.Instance.PlayerColorIdx = idx;
            GameSettings.DetectPlayerColor();
            HideSelection();
            InitPlayerColor();
        }

        private void ShowSelection()
        {
            foreach (UITweener tweener in Tweens)
            {
                tweener.PlayForward();
            }
        }

        private void HideSelection()
        {
            foreach (UITweener tweener in Tweens)
            {
                tweener.PlayReverse();
            }
        }

        private void InitPlayerColor()
        {
            // Button and glow share the name built from the color index, e.g. index 2 gives
            // "player_2 3 glow".
            SphereBtn.normalSprite = GlowSprite.spriteName = string.Format("player_{0} {1} glow", UserSettings.Instance.PlayerColorIdx, 3);
            
            string sphereTextureName = GameSettings.GetPlayerSphereTextureName(UserSettings.Instance.PlayerColorIdx, 3);
            SphereSprite.spriteName = sphereTextureName;
        }
    }
}
