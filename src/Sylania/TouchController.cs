/*
 * Feeds single-finger touches to TouchSelector each frame: start, move, and end or cancel map to
 * its three handlers.
 */
using UnityEngine;

namespace Sylania
{
    public class TouchController : MonoBehaviour
    {
        private void Update()
        {
            // Two or more fingers are ignored entirely, and stationary frames fall through the
            // switch.
            if (Input.touchCount == 1)
            {
                HandleOneFinger();
            }
        }

        private void HandleOneFinger()
        {
            var touch = Input.touches[0];
            var point = touch.position;

            switch (touch.phase)
            {
                case TouchPhase.Began:
                    TouchSelector.OnTouchStart(point);
                    break;

                case TouchPhase.Moved:
                    TouchSelector.OnTouchMove(point);
                    break;

                case TouchPhase.Ended:
                case TouchPhase.Canceled:
                    TouchSelector.OnTouchFinish(point);
                    break;
            }
        }
    }
}
