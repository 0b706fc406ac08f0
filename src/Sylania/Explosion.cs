/*
 * Drives a one-shot explosion. Once Activate parents and enables it, a tween scales it up to
 * ExplosionScale over ExplosionGrowDuration while its sprite's alpha follows FadeCurve, and it
 * destroys itself after Lifetime seconds. Collisions during the growth kill Point objects and
 * damage each Sphere once, skipping the owner passed as ignoreOwner. When the tween completes, the
 * collider is disabled so nothing further is hit. Activate must run before Start and Update
 * because it caches the renderer and collider they use.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Serialization;

namespace Sylania
{
/// <summary>
///Time before object will be destroyed. Gives particle emitter time to endup.
/// </summary>
public class Explosion : MonoBehaviour
{
    [TooltipAttribute("Time before object will be destroyed. Gives particle emitter time to endup.")]
    public float Lifetime = 4;

	public float ExplosionScale = 1;
    
	public float ExplosionGrowDuration;
	public AnimationCurve FadeCurve;

	protected GoTween ScaleTween;

    protected ScaleTweenProperty ScaleProperty = new ScaleTweenProperty(Vector3.one, false);

    public int Damage = 30;
    /// <summary>
    /// Spheres already damaged, so a sphere that touches the collider again is not damaged a second
    /// time.
    /// </summary>
    readonly List<Sphere> _contacted = new List<Sphere>(5);

    private SpriteRenderer _renderer;
    private CircleCollider2D _collider;
    public int IgnoreOwner = -2;

	public void Activate(Transform parent, int ignoreOwner = -2)
	{
        _collider = GetComponent<CircleCollider2D>();
        IgnoreOwner = ignoreOwner;
		_renderer = GetComponent<SpriteRenderer>();
		transform.parent = parent;
	    // Uses a solid collider so that OnCollisionEnter2D, not a trigger callback, reports the
	    // contacts.
	    _collider.isTrigger = false;
		gameObject.SetActive(true);
	}
    
	void Start()
	{
		CreateTween();
		ScaleTween.play();
	}

	void Update () 
	{
		Color c = _renderer.color;
		// Example: with a grow time of 0.5 s, at 0.25 s elapsed the curve is sampled at 0.5.
		c.a = FadeCurve.Evaluate(ScaleTween.totalElapsedTime / ExplosionGrowDuration);
		_renderer.color = c;

		Lifetime -= Time.deltaTime;
		if (Lifetime <= 0) {
			Destroy(gameObject);
		}
	}

	private void CreateTween()
	{
		ScaleTween = new GoTween(transform, ExplosionGrowDuration, new GoTweenConfig { easeType = GoEaseType.Linear });
		ScaleTween.addTweenProperty(ScaleProperty);
		ScaleProperty.resetWithNewEndValue(Vector3.one* ExplosionScale);
		ScaleTween.pause();
		ScaleTween.setOnCompleteHandler(OnSizeDownComplete);
		Go.addTween(ScaleTween);
	}

	private void OnSizeDownComplete(AbstractGoTween obj)
	{
        _collider.enabled = false;
	}

	void OnCollisionEnter2D(Collision2D other)
	{
        if (other.gameObject.CompareTag("Point"))
        {
            Point point = other.gameObject.GetComponent<Point>();

            if (point == null || point.Owner == IgnoreOwner)
            {
                return;
            }
            point.Kill(true);
        }
        else if (other.gameObject.CompareTag("Sphere"))
        {
            Sphere sphere = other.gameObject.GetComponent<Sphere>();

	        if (sphere == null || sphere.IsNetrualSphere() || _contacted.Contains(sphere) || sphere.IsSameOwner(IgnoreOwner))
	        {
	            return;
	        }

            _contacted.Add(sphere);
            sphere.ApplyDamage(Damage, true);
        }
	}
}
}
