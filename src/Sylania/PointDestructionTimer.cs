/*
 * Kills the required Point once Delay elapses on a timer started in Start; destroying the object
 * first disposes that timer.
 */
using UnityEngine;

namespace Sylania
{
    [RequireComponent(typeof (Point))]
    public class PointDestructionTimer : MonoBehaviour
    {
        public float Delay;
        private DummyTimer _timer;

        private void Start()
        {
            _timer = TimerManager.CreateAndStart(OnTimerFinish, Delay);
        }

        private void OnDestroy()
        {
            if (_timer != null)
            {
                _timer.Dispose();
            }
        }

        private void OnTimerFinish()
        {
            GetComponent<Point>().Kill(true);
        }
    }
}
