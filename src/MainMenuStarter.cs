/*
 * Awake enables the UIWidget on this object and clears the static JustStarted flag; OnFinish
 * destroys the object.
 */
using UnityEngine;

public class MainMenuStarter : MonoBehaviour {

	public Color Initial;

	public Color IngameTransition;

	protected static bool JustStarted = true;

	void Awake()
	{
		GetComponent<UIWidget>().enabled = true;
		JustStarted = false;
	}

	public void OnFinish()
	{
		Destroy(gameObject);
	}

}
