// Plain stand-in for Unity UI's Image (UnityEngine.UI): only its fill amount, 0 to 1, as plain
// data; the game's own UI is NGUI.
namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        float _fillAmount = 1f;

        public float fillAmount
        {
            get { return _fillAmount; }
            set { _fillAmount = Mathf.Clamp01(value); }
        }
    }
}
