/*
 * Invokes the inspector-configured UnityEvent when the EventSystem reports a click on this object
 * with the chosen mouse button; clicks with other buttons do nothing.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Sylania2 {
    public class OnClickHandler : MonoBehaviour, IPointerClickHandler {
        [SerializeField]
        private PointerEventData.InputButton _mouseButton;
        [SerializeField]
        private UnityEvent _actions;

        public void OnPointerClick(PointerEventData eventData) {
            if (eventData.button == _mouseButton) {
                _actions.Invoke();
            }
        }
    }
}
