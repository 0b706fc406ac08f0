// Plain stand-in for NGUI's NGUITools: AddChild, which clones a prefab under a parent.
using UnityEngine;

public static class NGUITools
{
    /// <summary>
    /// Instantiates the prefab under the parent with local position zero, no rotation, scale one
    /// and the parent's layer; the clone keeps its "(Clone)" name.
    /// </summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab);
        if (go != null && parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }
}
