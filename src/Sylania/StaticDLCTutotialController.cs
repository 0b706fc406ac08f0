/*
 * Shows a level's tutorial panel once. Awake destroys it when the level's PlayerPrefs flag is
 * already 1. Start waits five unscaled seconds, tweens the panel in and sets the flag.
 * PlayBackward tweens the panel out and then destroys it.
 */
using System.Collections;
using UnityEngine;

namespace Sylania
{
    public class StaticDLCTutotialController : MonoBehaviour
    {
        [SerializeField] private bool _resetSaveOnStart = false;

        private TweenAlpha _tweenAlpha;
        private TweenPosition _tweenPosition;

        public void PlayBackward()
        {
            _tweenAlpha.PlayReverse();
            _tweenPosition.PlayReverse();

            _tweenAlpha.AddOnFinished(() => Destroy(gameObject));
        }

        private void Awake()
        {
            _tweenAlpha = GetComponent<TweenAlpha>();
            _tweenPosition = GetComponent<TweenPosition>();

            // Clearing the flag first makes the panel show again on this load.
            if (_resetSaveOnStart)
            {
                if (PlayerPrefs.HasKey("Tutorial" + Application.loadedLevelName))
                {
                    PlayerPrefs.DeleteKey("Tutorial" + Application.loadedLevelName);
                }
            }

            if (PlayerPrefs.GetInt("Tutorial" + Application.loadedLevelName) == 1)
            {
                Destroy(gameObject);
            }
        }

        private IEnumerator Start()
        {
            _tweenAlpha.ResetToBeginning();
            _tweenPosition.ResetToBeginning();

            // Real-time wait, so a paused or slowed time scale does not delay it.
            yield return new WaitForSecondsRealtime(5);

            _tweenAlpha.PlayForward();
            _tweenPosition.PlayForward();

            PlayerPrefs.SetInt("Tutorial" + Application.loadedLevelName, 1);
        }
    }
}
