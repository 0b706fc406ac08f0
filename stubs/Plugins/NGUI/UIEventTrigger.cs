// Plain stand-in for NGUI's UIEventTrigger: EventDelegate lists run on the matching NGUI messages
// sent to its object, with `current` set: OnHover(true/false) runs onHoverOver/onHoverOut,
// OnPress(true/false) onPress/onRelease, OnClick onClick.
using System.Collections.Generic;
using UnityEngine;

public class UIEventTrigger : MonoBehaviour
{
    public static UIEventTrigger current;

    public List<EventDelegate> onHoverOver = new List<EventDelegate>();
    public List<EventDelegate> onHoverOut = new List<EventDelegate>();
    public List<EventDelegate> onPress = new List<EventDelegate>();
    public List<EventDelegate> onRelease = new List<EventDelegate>();
    public List<EventDelegate> onClick = new List<EventDelegate>();

    private void Run(List<EventDelegate> list)
    {
        if (current != null)
        {
            return;
        }
        current = this;
        try
        {
            EventDelegate.Execute(list);
        }
        finally
        {
            current = null;
        }
    }

    private void OnHover(bool isOver)
    {
        Run(isOver ? onHoverOver : onHoverOut);
    }

    private void OnPress(bool isPressed)
    {
        Run(isPressed ? onPress : onRelease);
    }

    private void OnClick()
    {
        Run(onClick);
    }
}
