/*
 * Registers with EventManager.Instance for the onEvent type in Start, and invokes the action
 * UnityEvent when OnEvent receives that type.
 */
using UnityEngine;
using UnityEngine.Events;

public class OnEventAction : MonoBehaviour, IListener 
{
	public EVENT_TYPE onEvent;
	public UnityEvent action;

	void Start () 
	{
		EventManager.Instance.AddListener(onEvent, this);
	}

	public void OnEvent(EVENT_TYPE Event_Type, Component Sender, object Param = null)
	{
		if (Event_Type == onEvent)
		{
			action.Invoke();
		}
	}
}
