/*
 * Invokes the configured UnityEvent when the left button clicks this object twice within
 * _clickTimeDelta seconds of real time. The first click arms a flag and starts a coroutine that
 * clears it after the delay. A second click while armed fires the action, stops the coroutine and
 * disarms.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace Sylania2
{
    public class OnDoubleClick : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField] private UnityEvent _action;
        private bool _firstClick;
        private float _clickTime;
        [SerializeField] private float _clickTimeDelta = .35f;
        /// <summary>
        /// Built once in Awake, so changing _clickTimeDelta later has no effect. Realtime waiting
        /// ignores Time.timeScale.
        /// </summary>
        private WaitForSecondsRealtime _pause;
        
        void Awake()
        {
            _pause = new WaitForSecondsRealtime(_clickTimeDelta);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            
            if (!_firstClick)
            {
                _firstClick = true;
                StartCoroutine(FirstClickRoutine());
            }
            else
            {
                _action.Invoke();
                // Cancels the pending reset, along with any other coroutine on this component.
                StopAllCoroutines();
                _firstClick = false;
            }
        }

        private IEnumerator FirstClickRoutine()
        {
            yield return _pause;
            _firstClick = false;
        }
    }
}
