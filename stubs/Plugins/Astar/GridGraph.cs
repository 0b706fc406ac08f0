// Plain stand-in for the A* Pathfinding Project's NavGraph and GridGraph: they keep the settings
// the game sets (node size, size, centre); GenerateMatrix works out the grid's width and depth in
// nodes and Scan counts its nodes. No nodes are built.
using UnityEngine;

namespace Pathfinding
{
    public abstract class NavGraph
    {
        /// <summary>The AstarPath holding this graph.</summary>
        public AstarPath active;

        /// <summary>Times the graph was scanned.</summary>
        public int ScanCount { get; private set; }

        public void Scan()
        {
            ScanCount++;
            ScanInternal();
        }

        protected virtual void ScanInternal()
        {
        }
    }

    public class GridGraph : NavGraph
    {
        /// <summary>World size of one node.</summary>
        public float nodeSize = 1f;

        /// <summary>World size of the grid, before it is fitted to whole nodes.</summary>
        public Vector2 unclampedSize = new Vector2(10f, 10f);

        public Vector3 center;

        /// <summary>Nodes along x, from the last GenerateMatrix.</summary>
        public int width;

        /// <summary>Nodes along y, from the last GenerateMatrix.</summary>
        public int depth;

        /// <summary>Nodes made by the last scan: width times depth.</summary>
        public int NodeCount { get; private set; }

        /// <summary>Fits the size to whole nodes: width and depth are the sizes over nodeSize, rounded down.</summary>
        public void GenerateMatrix()
        {
            if (nodeSize <= 0f)
            {
                width = depth = 0;
                return;
            }
            // The small epsilon keeps 30 / 2 from rounding down to 14.
            width = Mathf.FloorToInt(unclampedSize.x / nodeSize + 0.0001f);
            depth = Mathf.FloorToInt(unclampedSize.y / nodeSize + 0.0001f);
        }

        protected override void ScanInternal()
        {
            GenerateMatrix();
            NodeCount = width * depth;
        }
    }
}
