using UnityEngine;

public class ExpanderInit : MonoBehaviour 
{

	public Expander expander;

	/// <summary>
	/// Starts the expander once and destroys this object after the expander disables itself.
	/// </summary>
	void Start () 
	{
		expander.enabled = true;
		expander.Init();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (!expander.enabled)
			Destroy(gameObject);
	}
}
