// Stand-in for A* Pathfinding Project 3.8's Seeker and Path: StartPath(start, end, callback)
// searches the scanned graphs with A* (nearest walkable node to each end, steps to the graph's
// walkable neighbours, straight/diagonal costs by distance, Euclidean heuristic) and calls back
// the next frame, as the real one does from its pathfinding thread. Only the seeker's latest
// path is called back; a failed search gives an empty path. The start/end modifier is not
// reproduced: vectorPath is the node positions. As in A* 3.x, Seeker is in the global namespace.
using System;
using System.Collections.Generic;
using UnityEngine;
using Pathfinding;
using StandIn;

public class Seeker : MonoBehaviour
{
    Path m_Latest;

    public Path StartPath(Vector3 start, Vector3 end, Action<Path> callback)
    {
        Path p = new Path();
        m_Latest = p;
        Engine.Post(() =>
        {
            if (this == null || !ReferenceEquals(m_Latest, p)) return;
            AstarPath astar = AstarPath.active;
            if (astar == null)
            {
                Debug.LogError("There is no AstarPath object in the scene or it has not been initialized yet.");
                return;
            }
            p.Search(astar.astarData, start, end);
            m_Latest = null;
            callback?.Invoke(p);
        });
        return p;
    }
}

namespace Pathfinding
{
    public class Path
    {
        /// <summary>The nodes from the start node to the end node.</summary>
        public List<GraphNode> path = new List<GraphNode>();
        public List<Vector3> vectorPath = new List<Vector3>();

        internal void Search(AstarData data, Vector3 start, Vector3 end)
        {
            GraphNode from = Nearest(data, start), to = Nearest(data, end);
            if (from == null || to == null || from.m_Graph != to.m_Graph) return;
            Dictionary<GraphNode, float> g = new Dictionary<GraphNode, float> { [from] = 0 };
            Dictionary<GraphNode, GraphNode> parent = new Dictionary<GraphNode, GraphNode>();
            HashSet<GraphNode> closed = new HashSet<GraphNode>();
            PriorityQueue<GraphNode, (float f, int seq)> open = new PriorityQueue<GraphNode, (float, int)>();
            List<GraphNode> next = new List<GraphNode>();
            int seq = 0;
            open.Enqueue(from, (Vector3.Distance(from.position, to.position), seq++));
            while (open.TryDequeue(out GraphNode n, out _))
            {
                if (!closed.Add(n)) continue;
                if (n == to)
                {
                    for (GraphNode t = to; t != null; t = parent.TryGetValue(t, out GraphNode pt) ? pt : null) path.Add(t);
                    path.Reverse();
                    foreach (GraphNode t in path) vectorPath.Add(t.position);
                    return;
                }
                next.Clear();
                n.m_Graph.GetConnections(n, next);
                foreach (GraphNode m in next)
                {
                    if (closed.Contains(m)) continue;
                    float cost = g[n] + Vector3.Distance(n.position, m.position);
                    if (g.TryGetValue(m, out float old) && old <= cost) continue;
                    g[m] = cost;
                    parent[m] = n;
                    open.Enqueue(m, (cost + Vector3.Distance(m.position, to.position), seq++));
                }
            }
        }

        static GraphNode Nearest(AstarData data, Vector3 point)
        {
            GraphNode best = null;
            foreach (NavGraph graph in data.graphs)
            {
                GraphNode n = graph.GetNearest(point);
                if (n != null && (best == null || (n.position - point).sqrMagnitude < (best.position - point).sqrMagnitude)) best = n;
            }
            return best;
        }
    }
}

