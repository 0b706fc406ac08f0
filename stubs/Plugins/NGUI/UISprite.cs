// Plain stand-in for NGUI's UISprite: a widget that holds its sprite name and fill amount.
using UnityEngine;

public class UISprite : UIWidget
{
    [SerializeField]
    protected string _spriteName;

    [SerializeField]
    protected float _fillAmount = 1f;

    public string spriteName
    {
        get { return _spriteName; }
        set { _spriteName = value; }
    }

    public float fillAmount
    {
        get { return _fillAmount; }
        set { _fillAmount = Mathf.Clamp01(value); }
    }
}
