/*
 * Slides and fades the dialog in on OnShow and plays both tweens in reverse on Close, so OnShow
 * must run first to fetch the tweens.
 */
using UnityEngine;

namespace Sylania.UI
{
	public abstract class BaseAnimatedDialog : MonoBehaviour
	{
		protected TweenPosition PosTween;
		protected TweenAlpha AlphaTween;

		protected virtual void OnShow()
		{
			gameObject.SetActive(true);

			PosTween = GetComponent<TweenPosition>();
			AlphaTween = GetComponent<TweenAlpha>();

			// Clears any pending close callback, so a reopened dialog does not run the close hook
			// when its show tween ends.
			EventDelegate.Remove(PosTween.onFinished, OnReverseTweenFinished);
			PosTween.PlayForward();
			AlphaTween.PlayForward();
		}

		protected virtual void OnReverseTweenFinished()
		{

		}

		public virtual void Close()
		{
			PosTween.PlayReverse();
			AlphaTween.PlayReverse();
			PosTween.SetOnFinished(OnReverseTweenFinished);
		}
	}
}
