// Plain stand-in for NGUI's UIButton (with UIButtonColor's defaultColor): on an OnClick message an
// enabled button runs its onClick list with `current` set to it. It is enabled when the component
// and its collider (if it has one) are. It shows its state on the UISprite of its object: the
// hover sprite on OnHover(true), the disabled sprite while its collider is off, else the normal
// sprite. Setting defaultColor colours the object's widget.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();

    public string hoverSprite;
    public string disabledSprite;

    [SerializeField]
    protected string _normalSprite;

    [SerializeField]
    protected Color _defaultColor = Color.white;

    [SerializeField]
    protected bool _hasDefaultColor;

    private bool _hovered;

    /// <summary>
    /// Until set, the sprite the object's UISprite first shows.
    /// </summary>
    public string normalSprite
    {
        get
        {
            Init();
            return _normalSprite ?? string.Empty;
        }
        set
        {
            _normalSprite = value;
            UpdateLook();
        }
    }

    /// <summary>
    /// Until set, the colour of the object's widget. Setting it colours the widget.
    /// </summary>
    public Color defaultColor
    {
        get
        {
            if (_hasDefaultColor)
            {
                return _defaultColor;
            }
            UIWidget widget = GetComponent<UIWidget>();
            return widget != null ? widget.color : Color.white;
        }
        set
        {
            _defaultColor = value;
            _hasDefaultColor = true;
            UIWidget widget = GetComponent<UIWidget>();
            if (widget != null)
            {
                widget.color = value;
            }
        }
    }

    public bool isEnabled
    {
        get
        {
            if (!enabled)
            {
                return false;
            }
            Collider2D col = GetComponent<Collider2D>();
            return col == null || col.enabled;
        }
        set
        {
            Collider2D col = GetComponent<Collider2D>();
            if (col != null)
            {
                col.enabled = value;
            }
            else
            {
                enabled = value;
            }
            UpdateLook();
        }
    }

    private void Init()
    {
        if (_normalSprite == null)
        {
            UISprite sprite = GetComponent<UISprite>();
            if (sprite != null)
            {
                _normalSprite = sprite.spriteName;
            }
        }
    }

    private void UpdateLook()
    {
        Init();
        // A switched-off component shows the normal sprite; a switched-off collider the disabled one.
        string name = !enabled ? _normalSprite : !isEnabled ? disabledSprite : _hovered ? hoverSprite : _normalSprite;
        if (string.IsNullOrEmpty(name))
        {
            name = _normalSprite;
        }
        UISprite sprite = GetComponent<UISprite>();
        if (sprite != null && !string.IsNullOrEmpty(name))
        {
            sprite.spriteName = name;
        }
    }

    private void OnEnable()
    {
        UpdateLook();
    }

    private void OnDisable()
    {
        _hovered = false;
        UpdateLook();
    }

    private void OnHover(bool isOver)
    {
        if (isEnabled)
        {
            _hovered = isOver;
            UpdateLook();
        }
    }

    private void OnClick()
    {
        if (current != null || !isEnabled)
        {
            return;
        }
        current = this;
        try
        {
            EventDelegate.Execute(onClick);
        }
        finally
        {
            current = null;
        }
    }
}
