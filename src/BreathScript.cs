/*
 * Pulses the object through an Expander: StartItUp stores the x scale as the Expander's MinScale,
 * and whenever the Expander has disabled itself, Update starts the opposite phase toward
 * 1+SizeChange or 1-SizeChange times the current size.
 */
using UnityEngine;

public class BreathScript : MonoBehaviour 
{

	public Expander Expander;
	public float SizeChange;
	bool sizeUp;
	float realSize;

	// Use this for initialization
	void Start () 
	{
		StartItUp();
	}

	public void StartItUp()
	{
		realSize = transform.localScale.x;
		this.Expander.MinScale = realSize;
		StartUp();
	}
	public void Stop()
	{
		Expander.enabled = false;
		transform.localScale  = new Vector3(realSize, realSize, realSize);
		enabled = false;
	}

	// Update is called once per frame
	void Update () 
	{
		if (Expander.enabled)
			return;
		
		if (sizeUp)
		{
			StartDown();
		}
		else
		{
			StartUp();
		}
	}

	/// <summary>
	/// With scale 2 and SizeChange 0.1 this grows to 2.2; the next shrink aims at 1.98, which Init
	/// raises to MinScale 2.
	/// </summary>
	void StartUp()
	{	
		sizeUp = true;
		Expander.EndSize = 1 + SizeChange;
		Expander.enabled = true;
		Expander.Init();
	}
	void StartDown()
	{
		sizeUp = false;
		Expander.EndSize = 1 - SizeChange;
		Expander.enabled = true;
		Expander.Init();
	}
}
