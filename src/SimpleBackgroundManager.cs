/*
 * Keeps a pool of stopped smoke emitters and replays one every few seconds: Start instantiates
 * Amount random copies of the Samples, and Update, on a countdown redrawn between MinRespawnTime
 * and MaxRespawnTime, restarts the first idle one at a random spot.
 */
#region Using Directives

using System;
using UnityEngine;
using System.Collections.Generic;

#endregion


/// <summary>
/// Simple background manager. Restarts idle smoke instances at random positions from time to time.
/// </summary>
public class SimpleBackgroundManager : MonoBehaviour
{
	#region Public

	public float MinRespawnTime = 2f;
	public float MaxRespawnTime = 6f;

	public BackgroundSmoker[] Samples;

	public int Amount;

	#endregion

	#region Private members

	private readonly List<BackgroundSmoker> _smokers = new List<BackgroundSmoker>();
	/// <summary>
	/// Starts at zero, so the first Update already reaches Respawn and draws the next interval.
	/// </summary>
	private float _respawnDuration;

	#endregion

	#region Mono Callbacks

	private void Start()
	{
		// Seeding from the clock makes positions, scales and sample choices differ between runs.
		UnityEngine.Random.seed = (int)DateTime.Now.Ticks;

		if (Samples != null && Samples.Length > 0 && Amount > 0)
			Spawn();

		Respawn();
	}

	private void Update()
	{
		_respawnDuration -= Time.deltaTime;

		if (_respawnDuration > 0)
			return;

		_respawnDuration = UnityEngine.Random.Range(MinRespawnTime, MaxRespawnTime);

		Respawn();
	}

	#endregion

	private void Respawn ()
	{
		BackgroundSmoker smoker = null;

		foreach (var item in _smokers)
		{
			if (item.IsPlaying)
				continue;

			smoker = item;
			break;
		}

		// Unity's bool conversion on Object is false for null, so when every smoker is still
		// playing nothing restarts this round.
		if (!smoker)
			return;

		smoker.SetPosition(new Vector3(UnityEngine.Random.Range(-50f, 50f), UnityEngine.Random.Range(-50f, 50f), 40));
		smoker.Restart();
	}

	#region Private

	private void Spawn()
	{
		var parent = transform;
		for (var i = 0; i < Amount; i++)
			MakeInstance(parent);
	}

	private void MakeInstance(Transform parent)
	{
		// The integer Range excludes its upper bound, so the index stays within Samples.
		var index = UnityEngine.Random.Range(0, Samples.Length);
		var instance = GameObject.Instantiate(Samples[index].gameObject);

		var cachedTransform = instance.transform;
		cachedTransform.parent = parent;

		var smoker = instance.GetComponent<BackgroundSmoker>();
		smoker.Stop();
		_smokers.Add(smoker);

		cachedTransform.localScale = new Vector3(UnityEngine.Random.Range(1f, 10f), UnityEngine.Random.Range(1f, 10f), 1);
	}

	#endregion
}
