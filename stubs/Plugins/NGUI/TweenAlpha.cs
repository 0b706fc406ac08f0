// Plain stand-in for NGUI's TweenAlpha: tweens the alpha of the UIRect on its object (a widget or
// panel), or else of its SpriteRenderer's colour.
using UnityEngine;

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    public float value
    {
        get
        {
            UIRect rect = GetComponent<UIRect>();
            if (rect != null)
            {
                return rect.alpha;
            }
            SpriteRenderer sr = GetComponent<SpriteRenderer>();
            return sr != null ? sr.color.a : 1f;
        }
        set
        {
            UIRect rect = GetComponent<UIRect>();
            if (rect != null)
            {
                rect.alpha = value;
                return;
            }
            SpriteRenderer sr = GetComponent<SpriteRenderer>();
            if (sr != null)
            {
                Color c = sr.color;
                c.a = value;
                sr.color = c;
            }
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Mathf.Lerp(from, to, factor);
    }
}
