using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Passes events to the listeners added for their type. Nothing removes a listener, so those
/// destroyed since are skipped and dropped.
/// </summary>
public class EventManager : MonoBehaviour
{
    private static EventManager _instance;

    /// <summary>
    /// The scene's manager, made on first use when the scene has none; it goes with its scene and
    /// takes that scene's listeners along.
    /// </summary>
    public static EventManager Instance
    {
        get
        {
            if (!_instance)
            {
                _instance = FindObjectOfType<EventManager>();
            }
            if (!_instance)
            {
                _instance = new GameObject("EventManager").AddComponent<EventManager>();
            }
            return _instance;
        }
    }

    private readonly Dictionary<EVENT_TYPE, List<IListener>> _listeners = new Dictionary<EVENT_TYPE, List<IListener>>();

    public void AddListener(EVENT_TYPE eventType, IListener listener)
    {
        List<IListener> listeners;
        if (!_listeners.TryGetValue(eventType, out listeners))
        {
            listeners = new List<IListener>();
            _listeners.Add(eventType, listeners);
        }
        listeners.Add(listener);
    }

    /// <summary>
    /// Runs over a copy, so a listener may add listeners; one destroyed by an earlier listener is
    /// skipped too.
    /// </summary>
    public void PostNotification(EVENT_TYPE eventType, Component sender, object param = null)
    {
        List<IListener> listeners;
        if (!_listeners.TryGetValue(eventType, out listeners))
        {
            return;
        }

        foreach (IListener listener in listeners.ToArray())
        {
            if (!IsDestroyed(listener))
            {
                listener.OnEvent(eventType, sender, param);
            }
        }
        listeners.RemoveAll(IsDestroyed);
    }

    /// <summary>
    /// Listeners are components: a destroyed one compares equal to null only as a UnityEngine.Object.
    /// </summary>
    private static bool IsDestroyed(IListener listener)
    {
        return (listener as Object) == null;
    }
}
