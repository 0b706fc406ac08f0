// Plain stand-in for NGUI's UIEventListener: C# delegates run on the matching NGUI messages sent to
// its object (OnClick, OnHover(bool), OnPress(bool), OnDrag(Vector2), OnDragEnd, OnDrop(GameObject),
// OnScroll(float)).
using UnityEngine;

/// <summary>
/// Unlike NGUI's UIEventListener, this stub has no static Get(GameObject) helper and no delegates
/// for messages such as OnSubmit, OnSelect or OnKey.
/// </summary>
public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);
    public delegate void FloatDelegate(GameObject go, float delta);
    public delegate void VectorDelegate(GameObject go, Vector2 delta);
    public delegate void ObjectDelegate(GameObject go, GameObject obj);

    [System.NonSerialized]
    public VoidDelegate onClick;

    [System.NonSerialized]
    public BoolDelegate onHover;

    [System.NonSerialized]
    public BoolDelegate onPress;

    [System.NonSerialized]
    public VectorDelegate onDrag;

    [System.NonSerialized]
    public VoidDelegate onDragEnd;

    [System.NonSerialized]
    public ObjectDelegate onDrop;

    [System.NonSerialized]
    public FloatDelegate onScroll;

    private void OnClick()
    {
        if (onClick != null)
        {
            onClick(gameObject);
        }
    }

    private void OnHover(bool isOver)
    {
        if (onHover != null)
        {
            onHover(gameObject, isOver);
        }
    }

    private void OnPress(bool isPressed)
    {
        if (onPress != null)
        {
            onPress(gameObject, isPressed);
        }
    }

    private void OnDrag(Vector2 delta)
    {
        if (onDrag != null)
        {
            onDrag(gameObject, delta);
        }
    }

    private void OnDragEnd()
    {
        if (onDragEnd != null)
        {
            onDragEnd(gameObject);
        }
    }

    private void OnDrop(GameObject go)
    {
        if (onDrop != null)
        {
            onDrop(gameObject, go);
        }
    }

    private void OnScroll(float delta)
    {
        if (onScroll != null)
        {
            onScroll(gameObject, delta);
        }
    }
}
