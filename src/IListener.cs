using UnityEngine;

/// <summary>
/// Receives the EventManager events it was added for; Param is whatever the sender posted.
/// </summary>
public interface IListener
{
    void OnEvent(EVENT_TYPE Event_Type, Component Sender, object Param = null);
}
