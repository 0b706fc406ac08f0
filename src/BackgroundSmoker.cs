/*
 * Wraps the ParticleSystem on the same object, which RequireComponent guarantees, behind lazily
 * cached getters, so a manager can move the emitter, replay it from the start, stop it, or ask
 * whether it is still playing.
 */
#region Using Directives

using UnityEngine;

#endregion

[RequireComponent(typeof(ParticleSystem))]
public class BackgroundSmoker : MonoBehaviour
{
	#region Public Properties

	public Transform CachedTransform {
		get { return _cachedTransform ?? (_cachedTransform = transform); }
	}

	public ParticleSystem Particles {
		get { return _particles ?? (_particles = GetComponent<ParticleSystem>()); }
	}

	public bool IsPlaying {
		get { return Particles.isPlaying; }
	}

	#endregion

	#region Public

	/// <summary>
	/// Rewinding time to zero before Play makes a reused emitter start its cycle from the
	/// beginning.
	/// </summary>
	public virtual void Restart ()
	{
		Particles.time = 0;
		Particles.Play();
	}

	public virtual void Stop()
	{
		Particles.Stop();
	}

	public virtual void SetPosition(Vector3 pos)
	{
		CachedTransform.position = pos;
	}

	#endregion

	#region Private members

	private ParticleSystem _particles;
	private Transform _cachedTransform;

	#endregion
}
