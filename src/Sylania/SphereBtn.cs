/*
 * Shows a colored sphere button and reports its color index through a signal when clicked;
 * Initialize must run before any click because that is the only place the signal is stored.
 */
using strange.extensions.signal.impl;

namespace Sylania
{
    public class SphereBtn: UnityEngine.MonoBehaviour
    {
        [UnityEngine.SerializeField] protected UISprite SphereSprite;

        [UnityEngine.SerializeField] protected UISprite GlowSprite;
        [UnityEngine.SerializeField] protected UIButton Btn;

        protected int ColorIndex;

        public void Initialize(int colorIdx, Signal<int> onSelectSignal)
        {
            ColorIndex = colorIdx;
            _onSelectSignal = onSelectSignal;
            ResetColor();
        }

        protected void ResetColor()
        {
            // Builds the glow sprite name from the color index with the second value fixed at 1;
            // for example, index 2 gives "player_2 1 glow".
            Btn.normalSprite = GlowSprite.spriteName = string.Format("player_{0} {1} glow", ColorIndex, 1);
            SphereSprite.spriteName = GameSettings.GetPlayerSphereTextureName(ColorIndex, 1);
        }

        public void OnBtnClick()
        {
            _onSelectSignal.Dispatch(ColorIndex);
        }

        private Signal<int> _onSelectSignal;
    }
}
