/*
 * Loads UI prefabs by name from Resources under a fixed prefix and attaches each instance as a
 * child of the object tagged as the dialog container. Both Instantiate overloads lead to the
 * string one, which logs and returns null when the prefab is missing.
 */
using UnityEngine;

public abstract class BaseDialogManager
{
	protected static readonly string ContainerTag = "UIDialogs";
	protected static readonly string PathPrefix = "Prefabs/UI/";

	protected static GameObject Create(GUIElements gui)
	{
		var container = GameObject.FindGameObjectWithTag(ContainerTag);
		return Instantiate(gui, container);
	}

	protected static GameObject Instantiate(GUIElements gui, GameObject container)
	{
		return Instantiate(gui.ToString(), container);
	}

	protected static GameObject Instantiate(string guiId, GameObject container)
	{
		var path = PathPrefix + guiId;
		var prefab = Resources.Load<GameObject>(path);

		if (!prefab)
		{
			Log.Error("Can't load gui element {0}", path);
			return null;
		}

		var newGuiElement = NGUITools.AddChild(container, prefab);
		// Gives the new child the prefab's authored local position.
		newGuiElement.transform.localPosition = prefab.transform.localPosition;
		return newGuiElement;
	}
}
