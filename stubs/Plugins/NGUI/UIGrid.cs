// Plain stand-in for NGUI's UIGrid: lays its children out in cells of cellWidth x cellHeight, in
// sibling order, left to right then down (Horizontal) or top to bottom then right (Vertical),
// starting a new line after maxPerLine cells (0: one line). Inactive children are skipped when
// hideInactive. It repositions on Start, on Reposition, and in the Update after repositionNow is set.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement
    {
        Horizontal,
        Vertical,
    }

    public Arrangement arrangement = Arrangement.Horizontal;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool hideInactive = true;
    public bool repositionNow;

    private void Start()
    {
        Reposition();
    }

    private void Update()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }

    public void Reposition()
    {
        Transform t = transform;
        int x = 0;
        int y = 0;
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            if (hideInactive && !child.gameObject.activeSelf)
            {
                continue;
            }
            float z = child.localPosition.z;
            child.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, -cellHeight * y, z)
                : new Vector3(cellWidth * y, -cellHeight * x, z);
            if (++x >= maxPerLine && maxPerLine > 0)
            {
                x = 0;
                y++;
            }
        }
    }
}
