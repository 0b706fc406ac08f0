// Plain stand-in for NGUI's UIScrollBar: a progress bar whose handle size, barSize (0 to 1), is
// kept; barSize is virtual, as RuneListScrollBar overrides it.
using UnityEngine;

public class UIScrollBar : UIProgressBar
{
    [SerializeField]
    protected float _barSize = 1f;

    public virtual float barSize
    {
        get { return _barSize; }
        set { _barSize = Mathf.Clamp01(value); }
    }
}
