/*
 * Moves its object each frame at a constant speed toward a fixed point or a followed transform,
 * stops within MinDistance, and divides the speed by three in slow mode.
 */
using Sylania;
using UnityEngine;

public class Mover : MonoBehaviour
{
	private Transform tDestination;
	private Vector3 destination;
	private bool onMove;

	public float MinDistance;
	
	public float Speed;
	private bool slow;
	private Transform _cachedTransform;

	public Vector3 Destination { get { return destination; } }
	public bool OnMove { get { return onMove; } }

	void Start()
	{
		_cachedTransform = transform;
	}

	public void FastMove()
	{
		slow = false;
	}

	public void SlowMove()
	{
		slow = true;
	}

	void Update ()
	{
		if (!onMove) return;
		Vector3 targetPos = tDestination == null ? destination : tDestination.position;
		// Distance is measured in 2D and z is zeroed in the step, so a depth difference never
		// stops or moves the object.
		if (Vector2.Distance(_cachedTransform.position, targetPos) < MinDistance)
		{
			slow = false;
			onMove = false;
			return;
		}
		Vector3 d = (tDestination == null ? destination - _cachedTransform.position : tDestination.position - _cachedTransform.position).normalized;
		d.z = 0;
		_cachedTransform.position += d*(slow ? Speed/3f : Speed)*Time.deltaTime;
	}

	public void SendMove(Vector3 destination)
	{
		onMove = true;
		this.destination = destination;
		tDestination = null;
	}

	public void SendMove(Transform tDestination)
	{
		onMove = true;
		// The fixed destination is kept; Update falls back to it if the followed transform becomes
		// null.
		this.tDestination = tDestination;
	}

	public void Stop()
	{
		onMove = false;
		tDestination = null;
	}
}
