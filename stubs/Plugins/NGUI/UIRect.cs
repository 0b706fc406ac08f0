// Plain stand-in for NGUI's UIRect: the base of widgets and panels, with the cached transform and
// the parent rect (the nearest UIRect on an ancestor object).
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public Transform cachedTransform
    {
        get { return transform; }
    }

    public UIRect parent
    {
        get
        {
            for (Transform t = transform.parent; t != null; t = t.parent)
            {
                UIRect rect = t.GetComponent<UIRect>();
                if (rect != null)
                {
                    return rect;
                }
            }
            return null;
        }
    }

    public abstract float alpha { get; set; }
}
