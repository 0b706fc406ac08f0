/*
 * Start and Update have empty bodies, so the component has no effect.
 */
using UnityEngine;

public class Follower : MonoBehaviour {

	void Start () 
	{
		
	}
	
	void Update () 
	{
		
	}
}
