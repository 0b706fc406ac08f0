/*
 * Indicator for a sphere's upgrade state: its sprite follows the new owner's upgrade sprite, and
 * its scale follows the level from a per-level table.
 */
using System;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class UpgradeVisualiser : BaseIndicator
{
    [SerializeField] protected LevelScale[] Scales;

    public void OnOwnerChanged(OwnerData data)
    {
        // Neutral ownership keeps the previous sprite.
        if (data.NewOwnerIndex == Sphere.NeutralIdx)
            return;

        Ren.sprite = Sylania.GameSettings.GetUpgradeSprite(data.NewOwnerIndex);
    }

    public override void SetLevel(int level)
    {
        // Level 0 changes nothing and level 3 fades the indicator out; any other level sets the
        // transform scale.
        if (level == 0)
            return;

        if (level == 3)
        {
            Hide();
            return;
        }

        var data = Scales.FirstOrDefault(d => d.Level == level);

        if (data == null)
        {
            Debug.LogErrorFormat("No scale data found for {0} level sphere", level);
            return;
        }

        transform.localScale = data.Scale;
    }

	[Serializable]
	public class LevelScale
	{
		public int Level;
		public Vector3 Scale;
	}
}
