using UnityEngine;

public class RollingObject : MonoBehaviour 
{

	public float Speed;

	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Turns about the local z axis at Speed degrees per second. Zero skips the call.
		if (Speed != 0)
			transform.Rotate(Vector3.forward, Time.deltaTime*Speed);
	}
}
