/*
 * Spins the object about its z axis at Speed degrees per second while CenterPoint is set; with
 * Randomize on, Start scales Speed by a random factor from 1 to 2, so 10 becomes 10 to 20.
 */
using UnityEngine;

public class RotableObject : BaseObject
{
	#region Public
	public bool Randomize = true;
	public float Distance;
	public Transform CenterPoint;
	public float Speed;
	public Mover mover;
	#endregion

	#region Mono Callbacks

	void Start()
	{
		if (CenterPoint != null)
			Distance = Vector3.Distance(CachedTransform.position, CenterPoint.position);

		if (Randomize) {
			Speed += Speed * Random.value * 1;
		}
	}


	void Update ()
	{
		if (CenterPoint == null)
			return;

		var angle = Speed * Time.deltaTime;
		var euler = CachedTransform.eulerAngles;
		euler.z += angle;
		CachedTransform.eulerAngles = euler;
	}
	#endregion
}
