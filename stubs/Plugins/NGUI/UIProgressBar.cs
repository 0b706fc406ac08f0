// Plain stand-in for NGUI's UIProgressBar: holds a value from 0 to 1; a change made while the bar is
// active and enabled runs onChange with `current` set to the bar.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
    public static UIProgressBar current;

    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField]
    protected float _value = 1f;

    public float value
    {
        get { return _value; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (_value == v)
            {
                return;
            }
            _value = v;
            if (isActiveAndEnabled)
            {
                UIProgressBar before = current;
                current = this;
                try
                {
                    EventDelegate.Execute(onChange);
                }
                finally
                {
                    current = before;
                }
            }
        }
    }
}
