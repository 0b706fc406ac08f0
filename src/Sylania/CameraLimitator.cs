/*
 * Keeps this transform within the scene Wall's camera limits by clamping X and Y in every
 * LateUpdate and pinning Z to its start value. Without a Wall, the component disables itself and
 * never clamps.
 */
using UnityEngine;

namespace Sylania
{
public class CameraLimitator : BaseObject 
{
    protected Rect Limits;

    protected float zPos;

    void Start ()
	{
        zPos = CachedTransform.position.z;
        Wall wall = Utils.FindWall();
        if (wall)
	    {
            Limits = wall.CameraLimits;
	    }
        else
	    {
	        this.enabled = false;
	    }
    }

    void LateUpdate ()
    {
        Vector3 position = CachedTransform.position;
        position.x = Mathf.Clamp(position.x, Limits.xMin, Limits.xMax);
        position.y = Mathf.Clamp(position.y, Limits.yMin, Limits.yMax);
        position.z = zPos;
        CachedTransform.position = position;
    }
}
}
