/*
 * Maps owner indices to colors from the asset's list, returning black for negative owners or
 * indices past the end of the list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Sylania
{
public class OwnerColorsData : ScriptableObject
{

    [SerializeField]
    private List<Color> _colors = new List<Color>();

    public Color GetColor(int owner)
    {
        if (owner > -1 && owner < _colors.Count)
        {
            return _colors[owner];
        }

        return Color.black;
    }
}
}
