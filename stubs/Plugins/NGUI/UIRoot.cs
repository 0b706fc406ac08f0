// Plain stand-in for NGUI's UIRoot: the top of a UI hierarchy; `list` holds the enabled roots.
// It keeps whatever scale its scene gives it.
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    public static List<UIRoot> list = new List<UIRoot>();

    private void OnEnable()
    {
        list.Add(this);
    }

    private void OnDisable()
    {
        list.Remove(this);
    }
}
