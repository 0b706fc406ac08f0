/*
 * Destroys its game object Delay seconds after Start runs.
 */
using UnityEngine;

public class DestroyOnTime : MonoBehaviour {

	public float Delay = 1f;

	void Start ()
	{
	    Destroy(gameObject, Delay);
	}
}
