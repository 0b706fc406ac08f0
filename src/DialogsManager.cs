/*
 * Public entry point that spawns a dialog prefab and can return one of its components.
 */
using UnityEngine;

public abstract class DialogsManager : BaseDialogManager
{
	public static GameObject Show(GUIElements gui)
	{
		return Create(gui);
	}

	public static T Show<T>(GUIElements gui) where T : MonoBehaviour
	{
		return Show(gui).GetComponent<T>();
	}
}
