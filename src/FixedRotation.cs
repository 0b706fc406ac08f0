/*
 * Every Update forces world rotation to the static, shared CachedRotation, which each Awake resets
 * to zero.
 */
using UnityEngine;

public class FixedRotation : MonoBehaviour
{
	#region Protected

	protected static Vector3 CachedRotation;
	protected Transform CachedTransform;

	#endregion

	#region Mono Callbacks

	void Awake()
	{
		CachedTransform = transform;
		CachedRotation = Vector3.zero;
	}

	void Update()
	{
		CachedTransform.eulerAngles = CachedRotation;
	}

	#endregion
}
