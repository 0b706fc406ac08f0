// Plain stand-in for NGUI's UITable: lays its children out in rows of `columns` cells (0: one row),
// in sibling order, down from the top (or up, with Direction.Up). Each column is as wide and each
// row as tall as its largest child, taken from the child's widget (its own or the first below it)
// plus `padding` on each side; a child sits at its cell's centre. Inactive children are skipped
// when hideInactive. It repositions on Start, on Reposition, and in the Update after repositionNow
// is set.
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
    public enum Direction
    {
        Down,
        Up,
    }

    public int columns;
    public Direction direction = Direction.Down;
    public Vector2 padding = Vector2.zero;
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
        List<Transform> children = new List<Transform>();
        Transform t = transform;
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            if (!hideInactive || child.gameObject.activeSelf)
            {
                children.Add(child);
            }
        }
        if (children.Count == 0)
        {
            return;
        }

        int perRow = columns > 0 ? columns : children.Count;
        int rows = (children.Count + perRow - 1) / perRow;
        float[] widths = new float[perRow];
        float[] heights = new float[rows];
        Vector2[] sizes = new Vector2[children.Count];
        for (int i = 0; i < children.Count; i++)
        {
            UIWidget widget = children[i].GetComponent<UIWidget>();
            if (widget == null)
            {
                widget = children[i].GetComponentInChildren<UIWidget>();
            }
            sizes[i] = widget != null ? new Vector2(widget.width, widget.height) : Vector2.zero;
            widths[i % perRow] = Mathf.Max(widths[i % perRow], sizes[i].x + padding.x * 2f);
            heights[i / perRow] = Mathf.Max(heights[i / perRow], sizes[i].y + padding.y * 2f);
        }

        float sign = direction == Direction.Down ? -1f : 1f;
        float rowStart = 0f;
        for (int row = 0; row < rows; row++)
        {
            float colStart = 0f;
            for (int col = 0; col < perRow; col++)
            {
                int i = row * perRow + col;
                if (i >= children.Count)
                {
                    break;
                }
                float z = children[i].localPosition.z;
                children[i].localPosition = new Vector3(colStart + widths[col] * 0.5f, sign * (rowStart + heights[row] * 0.5f), z);
                colStart += widths[col];
            }
            rowStart += heights[row];
        }
    }
}
