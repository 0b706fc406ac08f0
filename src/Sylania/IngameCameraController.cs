using UnityEngine;
using UnityStandardAssets.ImageEffects;

namespace Sylania
{
    /// <summary>
    /// Sits on the game camera and blurs what it shows behind menus and dialogs, through the
    /// camera's vignette image effect.
    /// </summary>
    public class IngameCameraController : MonoBehaviour
    {
        public static IngameCameraController Instance { get; private set; }

        private VignetteAndChromaticAberration _vignette;

        private void Awake()
        {
            Instance = this;
            _vignette = GetComponent<VignetteAndChromaticAberration>();
        }

        /// <summary>
        /// Turns the blur on with the given strength, or off.
        /// </summary>
        public void TriggerBlur(bool on, float intensity = 5f)
        {
            _vignette.intensity = on ? intensity : 0;
            _vignette.enabled = on;
        }
    }
}
