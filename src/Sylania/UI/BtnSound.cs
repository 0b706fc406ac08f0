/*
 * Plays Clip through the shared SoundPlayer on a click message, but only when Trigger is set to
 * OnClick.
 */
using UnityEngine;
using AnimationOrTween;

namespace Sylania.UI
{
    public class BtnSound : MonoBehaviour
    {
        public AudioClip Clip;
        public Trigger Trigger;

        void OnClick()
        {
            if (Trigger == Trigger.OnClick)
            {
                SoundPlayer.Instance.Play(Clip);
            }
        }
    }
}
