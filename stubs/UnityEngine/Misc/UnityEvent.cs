// Plain stand-in for Unity's UnityEvent, UnityEvent<T0> and UnityAction: a list of listeners that
// Invoke calls in the order they were added. No scene or prefab files exist, so the listeners an
// inspector would set up are added with AddListener; the list is a serialized field, so a copy made
// by Instantiate keeps them.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent
    {
        [SerializeField]
        List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            _listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in _listeners.ToArray())
            {
                call();
            }
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0>
    {
        [SerializeField]
        List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in _listeners.ToArray())
            {
                call(arg0);
            }
        }
    }
}
