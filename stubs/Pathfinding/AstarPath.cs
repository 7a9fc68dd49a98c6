// Stand-in for A* Pathfinding Project 3.8's AstarPath and AstarData: the scene's pathfinding
// component (AstarPath.active, astarData, Scan) and the graphs it holds (AddGraph by type name,
// the gridGraph shortcut). As in A* 3.x, AstarPath is in the global namespace.
using System;
using System.Collections.Generic;
using UnityEngine;
using Pathfinding;

public class AstarPath : MonoBehaviour
{
    public static AstarPath active;
    public AstarData astarData = new AstarData();

    void Awake() { active = this; }
    void OnDestroy() { if (active == this) active = null; }

    /// <summary>Scans every graph: builds its nodes, numbering them across the graphs from 0.</summary>
    public void Scan()
    {
        int next = 0;
        foreach (NavGraph g in astarData.graphs) next = g.Scan(next);
    }
}

namespace Pathfinding
{
    public class AstarData
    {
        public NavGraph[] graphs = new NavGraph[0];
        /// <summary>The first GridGraph of graphs.</summary>
        public GridGraph gridGraph;

        /// <summary>Adds a new graph of the named type ("GridGraph", "RecastGraph").</summary>
        public NavGraph AddGraph(string type)
        {
            Type t = typeof(NavGraph).Assembly.GetType("Pathfinding." + type);
            if (t == null || t.IsAbstract || !typeof(NavGraph).IsAssignableFrom(t))
            {
                Debug.LogError("No NavGraph of type '" + type + "' could be found");
                return null;
            }
            NavGraph g = (NavGraph)Activator.CreateInstance(t);
            List<NavGraph> list = new List<NavGraph>(graphs) { g };
            graphs = list.ToArray();
            gridGraph = (GridGraph)list.Find(x => x is GridGraph);
            return g;
        }
    }

    /// <summary>What the scan-status callbacks report.</summary>
    public struct Progress { }
}

namespace Pathfinding.Serialization.JsonFx
{
    // A* ships JsonFx for graph serialisation; the game only imports the namespace.
    internal static class JsonFxNamespace { }
}
