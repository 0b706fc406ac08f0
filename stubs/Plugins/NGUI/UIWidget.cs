// Plain stand-in for NGUI's UIWidget: a rect that holds its colour (alpha is the colour's alpha),
// size and pivot. Nothing is drawn; MakePixelPerfect keeps the size, as the placeholder art
// has no pixel size.
using UnityEngine;

public class UIWidget : UIRect
{
    public enum Pivot
    {
        TopLeft,
        Top,
        TopRight,
        Left,
        Center,
        Right,
        BottomLeft,
        Bottom,
        BottomRight,
    }

    [SerializeField]
    protected Color _color = Color.white;

    [SerializeField]
    protected int _width = 100;

    [SerializeField]
    protected int _height = 100;

    [SerializeField]
    protected Pivot _pivot = Pivot.Center;

    public Color color
    {
        get { return _color; }
        set { _color = value; }
    }

    public override float alpha
    {
        get { return _color.a; }
        set { _color.a = value; }
    }

    /// <summary>
    /// At least 2, as NGUI keeps a widget.
    /// </summary>
    public int width
    {
        get { return _width; }
        set { _width = Mathf.Max(value, 2); }
    }

    public int height
    {
        get { return _height; }
        set { _height = Mathf.Max(value, 2); }
    }

    public Pivot pivot
    {
        get { return _pivot; }
        set { _pivot = value; }
    }

    public virtual void MakePixelPerfect()
    {
    }

    public void MarkAsChanged()
    {
    }

    public void RemoveFromPanel()
    {
    }
}
