/*
 * Editor context-menu action that sets Speed to 8 on the RotableObject of every MenuSphere that
 * has one.
 */
using UnityEngine;

public class GlowFix : MonoBehaviour
{
    [ContextMenu("Adapt")]
    public void Adapt()
    {
        foreach (var o in FindObjectsOfType<MenuSphere>())
        {
            var rotable = o.GetComponent<RotableObject>();
            if (rotable)
            {
                rotable.Speed = 8;
            }
        }
    }
}
