// Plain stand-in for NGUI's UI2DSprite: a widget that holds its material (set on the prefab, null
// otherwise, as in NGUI).
using UnityEngine;

public class UI2DSprite : UIWidget
{
    [SerializeField]
    protected Material _material;

    public Material material
    {
        get { return _material; }
        set { _material = value; }
    }
}
