/*
 * Picks the asset's mask for an owner, or the default mask when the owner index is not below the
 * list's count, and returns Utils.GetLayerNumber of that mask minus one as a LayerMask.
 */
using System.Collections.Generic;
using Sylania;
using UnityEngine;

namespace Sylania
{
public class OwnerLayersData : ScriptableObject
{

    [SerializeField]
    private LayerMask _defaultMask;

    [SerializeField]
    private List<LayerMask> _masks = new List<LayerMask>();

    public LayerMask GetLayer(int owner)
    {
        if (owner < _masks.Count)
        {
            return (LayerMask) (Utils.GetLayerNumber(_masks[owner]) - 1);
        }

        return (LayerMask) (Utils.GetLayerNumber(_defaultMask) - 1);
    }
}
}
