// Plain stand-in for the A* Pathfinding Project's AstarPath: the scene's pathfinding object. It
// keeps its graphs and their settings; Scan asks each graph to scan. No navigation is computed:
// the game's AIPath steers straight at its target.
using Pathfinding;
using UnityEngine;

public class AstarPath : MonoBehaviour
{
    private NavGraph[] _graphs;

    /// <summary>The graphs; a scene's AstarPath starts with one GridGraph.</summary>
    public NavGraph[] graphs
    {
        get
        {
            EnsureGraphs();
            return _graphs;
        }
        set { _graphs = value; }
    }

    public void Awake()
    {
        EnsureGraphs();
    }

    public void SetUpReferences()
    {
        EnsureGraphs();
        foreach (var graph in _graphs)
        {
            graph.active = this;
        }
    }

    public void Scan()
    {
        SetUpReferences();
        foreach (var graph in _graphs)
        {
            graph.Scan();
        }
    }

    private void EnsureGraphs()
    {
        if (_graphs == null)
        {
            _graphs = new NavGraph[] { new GridGraph() };
        }
    }
}
