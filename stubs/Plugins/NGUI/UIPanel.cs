// Plain stand-in for NGUI's UIPanel: a rect that groups widgets; it holds its alpha (nothing is
// drawn).
using UnityEngine;

public class UIPanel : UIRect
{
    [SerializeField]
    protected float _alpha = 1f;

    public override float alpha
    {
        get { return _alpha; }
        set { _alpha = Mathf.Clamp01(value); }
    }
}
