// Plain stand-in for NGUI's UIScrollView: keeps how far its content is scrolled, from 0 (top) to 1
// (bottom), and shows it on its verticalScrollBar when it has one (and follows that bar's changes).
// Scroll(delta) moves by delta x scrollWheelFactor towards the top; ResetPosition goes to the top.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    public float scrollWheelFactor = 0.25f;
    public UIProgressBar verticalScrollBar;

    private float _amount;

    private void Start()
    {
        if (verticalScrollBar != null)
        {
            EventDelegate.Add(verticalScrollBar.onChange, OnScrollBar);
        }
    }

    public void Scroll(float delta)
    {
        MoveTo(_amount - delta * scrollWheelFactor);
    }

    public void ResetPosition()
    {
        MoveTo(0f);
    }

    /// <summary>
    /// Takes the scrolled amount from the scroll bar.
    /// </summary>
    public void OnScrollBar()
    {
        if (verticalScrollBar != null)
        {
            _amount = verticalScrollBar.value;
        }
    }

    private void MoveTo(float amount)
    {
        _amount = Mathf.Clamp01(amount);
        if (verticalScrollBar != null)
        {
            verticalScrollBar.value = _amount;
        }
    }
}
