// Plain stand-in for NGUI's UILabel: a widget that holds its text.
using UnityEngine;

public class UILabel : UIWidget
{
    [SerializeField]
    protected string _text = string.Empty;

    public string text
    {
        get { return _text; }
        set { _text = value; }
    }
}
