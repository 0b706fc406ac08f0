/*
 * Posts _eventType and then each entry of _extraEvents to EventManager.Instance, in list order.
 * Each post passes this component as sender and a null parameter.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Sylania2
{
    public class SendMessageAction : MonoBehaviour
    {
        [SerializeField] private EVENT_TYPE _eventType;
        [SerializeField] private List<EVENT_TYPE> _extraEvents;

        public void SendEventMessage()
        {
            EventManager.Instance.PostNotification(_eventType, this, null);
            
            foreach (EVENT_TYPE eventType in _extraEvents)
            {
                EventManager.Instance.PostNotification(eventType, this, null);
            }
        }
    }
}
