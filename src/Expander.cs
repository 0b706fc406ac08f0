/*
 * Scales the object uniformly at Speed units per second from its current x scale toward that scale
 * times EndSize, then snaps to the target and disables itself; enabling it and calling Init starts
 * a new run.
 */
using UnityEngine;

public class Expander : MonoBehaviour 
{

	public float MinScale
	{
		get;
		set;
	}

	public float MaxScale
	{
		get; 
		set;
	}

	public float EndSize;
	public float Speed;
	float _currentEndSize;
	float _currentSize;
	float _currentSpeed;
	bool _isInitialized;
	float _defaultStartSize;
	bool _isSphere;

	protected static readonly float MinSize = 2.5f;

	/// <summary>
	/// Scale 4 with EndSize 0.5 gives target 2 and speed -Speed; a non-sphere then has its target
	/// raised to 2.5.
	/// </summary>
	public void Init ()
	{
		_isSphere = gameObject.tag == "Sphere";

		_defaultStartSize = _currentSize = transform.localScale.x;
		_currentEndSize = _currentSize*EndSize;
		_currentSpeed = _currentEndSize > _currentSize ? Speed : -Speed;

		if (_currentEndSize < MinScale)
			_currentEndSize = MinScale;

		// A shrinking object that is not a sphere stops at MinSize, where Update clamps it.
		if (!_isSphere && _currentSpeed < 0 && _currentEndSize < MinSize)
			_currentEndSize = MinSize;

		_isInitialized = true;
	}

	void Update()
	{
		if (!_isInitialized)
			Init();

		if (_isSphere)
			_currentSize += _currentSpeed * Time.deltaTime;
		else
			_currentSize = Mathf.Max(MinSize, _currentSize + _currentSpeed*Time.deltaTime);

		transform.localScale = new Vector3(_currentSize, _currentSize, _currentSize);

		// Snapping to the target removes whatever the last frame's step carried past it.
		if ((_currentSpeed > 0 && _currentSize >= _currentEndSize) || (_currentSpeed < 0 && _currentSize <= _currentEndSize))
		{
			enabled = false;
			transform.localScale = new Vector3(_currentEndSize, _currentEndSize, _currentEndSize);
		}
	}
}
