/*
 * Snaps to the target at start, then each frame moves by a fraction of the remaining offset,
 * damping large offsets more.
 */
using UnityEngine;

public class MySmoothFollow : MonoBehaviour
{
	public Transform target;
	public float Coeff = 1f;
	public float MaxSpeed = 5f;

	void Start()
	{
		Vector3 delta = target.transform.position - transform.position;
		transform.position += delta;
	}

	void Update()
	{
		Vector3 delta = target.transform.position - transform.position;
		if (delta.sqrMagnitude > MaxSpeed)
			delta /= Mathf.Max(1f, delta.sqrMagnitude - MaxSpeed);
		transform.position += delta/Coeff;
	}
}
