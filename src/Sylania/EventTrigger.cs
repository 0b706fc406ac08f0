/*
 * Forwards each 2D collision this object receives to listeners of a public signal, passing the
 * collision data along.
 */
using strange.extensions.signal.impl;
using UnityEngine;

namespace Sylania
{
    public class EventTrigger : MonoBehaviour
    {
        public Signal<Collision2D> OnCollisionEnter2DSignal = new Signal<Collision2D>();

        private void OnCollisionEnter2D(Collision2D col)
        {
            OnCollisionEnter2DSignal.Dispatch(col);
        }
    }
}
