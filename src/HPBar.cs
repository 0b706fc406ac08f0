/*
 * Extends the base indicator for a health bar. SetLevel swaps the sprite and the material's
 * _MaskTex from a per-level table, and SetOwner picks a color for the owning player.
 */
using System;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class HPBar : BaseIndicator
{
    [SerializeField] protected PlayerColor[] Colors;

    [SerializeField] protected LevelScale[] Scales;

    public override void SetLevel(int level)
    {
        var data = Scales.FirstOrDefault(d => d.Level == level);

        // An unmatched level logs an error and leaves the current sprite and mask in place.
        if (data == null)
        {
            Debug.LogErrorFormat("No scale data found for {0} level sphere", level);
            return;
        }

        Ren.sprite = data.MainSprite;

        Mat.SetTexture("_MaskTex", data.Mask);
    }

    public void SetOwner(int idx)
    {
        if (idx == Sphere.PlayerIdx)
        {
            Ren.color = Sylania.GameSettings.GetActiveColor(idx, Ren.color.a);
            return;
        }

        foreach (var set in Colors)
        {
            if (set.PlayerIdx == idx)
            {
                Color c = set.Color;
                // Keeps the current alpha so a running Show or Hide fade is not reset; an index
                // with no entry leaves the color unchanged.
                c.a = Ren.color.a;
                Ren.color = c;
                return;
            }
        }
    }
	[Serializable]
	public class PlayerColor
	{
		public int PlayerIdx;
		public Color Color;
	}

	[Serializable]
	public class LevelScale
	{
		public int Level;
		public Sprite MainSprite;
		public Texture Mask;
	}
}
