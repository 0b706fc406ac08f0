// Plain stand-in for the Standard Assets image effect VignetteAndChromaticAberration
// (UnityStandardAssets.ImageEffects): a camera script that darkens the screen's edges, reduced to
// its intensity as plain data; it draws nothing.
namespace UnityStandardAssets.ImageEffects
{
    public class VignetteAndChromaticAberration : UnityEngine.MonoBehaviour
    {
        public float intensity;
    }
}
