/*
 * Fades the SpriteRenderer's alpha up to 1 or down to 0 at Speed per second, then removes this
 * component or, with DestroyObjectOnFinish, the whole object; Initialize sets these fields for a
 * fade started from code.
 */
using UnityEngine;

public class Transperator : MonoBehaviour 
{
	public float Speed = 0.33f;
	public bool Up;
	public SpriteRenderer Renderer;
	public bool DestroyObjectOnFinish;

	public void Initialize(bool up, SpriteRenderer ren, bool destroyObjectOnFinish = false)
	{
		Up = up;
		Renderer = ren;
		DestroyObjectOnFinish = destroyObjectOnFinish;
	}

	void Update () 
	{
		// At the default Speed of 0.33, a fade from 0 to 1 takes about three seconds.
		var a = Renderer.color.a;
		if (Up)
		{
			if (a < 1)
			{
				a += Time.deltaTime*Speed;
				Renderer.color = new Color(Renderer.color.r, Renderer.color.g, Renderer.color.b, a);
			}
			else
			{
				OnFinish();
			}
		}
		else
		{
			if (a > 0)
			{
				a -= Time.deltaTime*Speed;
				Renderer.color = new Color(Renderer.color.r, Renderer.color.g, Renderer.color.b, a);
			}
			else
			{
				OnFinish();
			}
		}
	}

	void OnFinish()
	{
		if (!DestroyObjectOnFinish)
			Destroy(this);
		else
			Destroy(gameObject);
	}
}
