/*
 * Pulses the object's scale: X and Y grow at SpeedIn per second from the starting scale until they
 * reach MaxSize, then shrink at SpeedOut until MinSize, where the object is destroyed; Z is held
 * at 1.
 */
using UnityEngine;

namespace Sylania
{
public class ExplosionEffect : MonoBehaviour
{
	private Transform _transform;
	public Transform CachedTransform
	{
		get { return _transform ?? (_transform = transform); }
	}

	[SerializeField]
	protected float SpeedIn = 1;

	[SerializeField]
	protected float SpeedOut = 1;

	[SerializeField]
	protected float MaxSize = 1;

	[SerializeField]
	protected float MinSize = 1;

	protected float CurrentSpeed;

	private float _currentScale = 1;

	private Vector3 _scaleVector;

	void Start()
	{
		_currentScale = CachedTransform.localScale.x;
		CurrentSpeed = SpeedIn;
	}

	void Update()
	{
		_currentScale += CurrentSpeed * Time.deltaTime;
		_scaleVector.Set(_currentScale, _currentScale, 1);
		CachedTransform.localScale = _scaleVector;
		
		if (_currentScale >= MaxSize)
		{
			CurrentSpeed = -SpeedOut;
		}
		// The speed check limits destruction to the shrinking phase, so an object that starts
		// below MinSize still grows first.
		if (_currentScale <= MinSize && Mathf.Approximately(CurrentSpeed, -SpeedOut))
		{
			this.enabled = false;
			Destroy(gameObject);
		}
	}
}
}
