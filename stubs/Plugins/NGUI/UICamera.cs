// Plain stand-in for NGUI's UICamera: the script on the camera that sees the UI. `currentCamera`
// is the last enabled UI camera's Camera, `mainCamera` the first one's; `hoveredObject` is the UI
// object under the mouse: each Update, the first collider under a UIRoot that this camera sees at
// Input.mousePosition, or null.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public static Camera currentCamera;
    public static GameObject hoveredObject;

    private static readonly List<UICamera> _list = new List<UICamera>();

    public static Camera mainCamera
    {
        get { return _list.Count > 0 ? _list[0].cachedCamera : null; }
    }

    public Camera cachedCamera
    {
        get { return GetComponent<Camera>(); }
    }

    private void OnEnable()
    {
        _list.Add(this);
        currentCamera = cachedCamera;
    }

    private void OnDisable()
    {
        _list.Remove(this);
    }

    private void Update()
    {
        currentCamera = cachedCamera;
        hoveredObject = null;
        foreach (Collider2D col in Physics2D.OverlapPointAll(cachedCamera.ScreenToWorldPoint(Input.mousePosition)))
        {
            if (col.GetComponentInParent<UIRoot>() != null)
            {
                hoveredObject = col.gameObject;
                return;
            }
        }
    }
}
