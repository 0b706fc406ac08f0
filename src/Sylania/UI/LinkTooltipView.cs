/*
 * Provides one shared tooltip that static Show and Hide calls place above a widget and fade in or
 * out through the tweeners on the same object. The most recently awakened instance is the shared
 * one, and both calls do nothing while none exists.
 */
using UnityEngine;

namespace Sylania.UI
{
	public class LinkTooltipView : MonoBehaviour
	{
		[SerializeField] protected UILabel Label;
		[SerializeField] protected float Offset;
		protected UITweener[] Tweeners;

	    protected static LinkTooltipView Instance;

	    private void Awake()
	    {
	        Instance = this;
	        Tweeners = GetComponents<UITweener>();
	    }

	    private void OnDestroy()
	    {
	        Instance = null;
	    }

	    public static void Show(UIWidget widget, string text)
	    {
	        if (!Instance)
	        {
	            return;
	        }
	        Instance.SetText(text);
	        Instance.Align(widget);
	        Instance.Activate();
	    }

	    public static void Hide()
	    {
	        if (!Instance)
	        {
	            return;
	        }
	        Instance.Deactivate();
	    }

	    private void Align(UIWidget widget)
	    {
	        // Local coordinates are copied from the widget, e.g. y 100, height 40 and Offset 10
	        // put the tooltip at y 130.
	        transform.localPosition = new Vector2(widget.cachedTransform.localPosition.x, widget.cachedTransform.localPosition.y + widget.height/2f + Offset);
	    }

	    private void SetText(string text)
	    {
	        Label.text = text;
	    }

	    protected void Activate()
	    {
	        foreach (UITweener tweener in Tweeners)
	        {
	            tweener.PlayForward();
	        }
	    }

	    protected void Deactivate()
	    {
	        foreach (UITweener tweener in Tweeners)
	        {
	            tweener.PlayReverse();
	        }
	    }
	}
}
