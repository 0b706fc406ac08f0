/*
 * Records world rotation and position in Awake and writes them back in LateUpdate, after
 * Update-time movement, so the object stays put; the Rotation and Position flags choose which of
 * the two are restored.
 */
using UnityEngine;

public class FixedTransform : MonoBehaviour 
{
    #region Public Properties

	[SerializeField]
	protected bool Rotation = true;

	[SerializeField]
	protected bool Position = true;

    #endregion

	#region Protected

	protected Vector3 CachedRotation;
	protected Vector3 CachedPosition;
	protected Transform CachedTransform;

	#endregion

	void Awake()
	{
		CachedTransform = transform;
		CachedRotation = CachedTransform.eulerAngles;
		CachedPosition = CachedTransform.position;
	}

	void LateUpdate()
	{
		if (Rotation)
			CachedTransform.eulerAngles = CachedRotation;

		if (Position)
			CachedTransform.position = CachedPosition;
	}
}
