// Stand-in for A* Pathfinding Project 3.8's graphs and nodes: NavGraph, GridGraph (a grid of
// Width x Depth square nodes of nodeSize in the XZ plane around center, 4 or 8 neighbours, row
// z at index z*Width+x), RecastGraph (no meshes here, so no nodes) and GraphNode/GridNode.
// A scan makes every node walkable (there is no collision testing); callers set Walkable after.
// Node positions are Vector3 (A* keeps them as Int3).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public enum NumNeighbours { Four, Eight }

    public abstract class NavGraph
    {
        /// <summary>Builds the nodes, numbered from firstIndex; returns the next free number.</summary>
        internal abstract int Scan(int firstIndex);
        /// <summary>The walkable node nearest to a point, or null.</summary>
        internal abstract GraphNode GetNearest(Vector3 position);
        /// <summary>The nodes a path may step to from node.</summary>
        internal abstract void GetConnections(GraphNode node, List<GraphNode> into);
    }

    public abstract class GraphNode
    {
        public bool Walkable { get; set; } = true;
        public int NodeIndex { get; internal set; }
        public Vector3 position;
        internal NavGraph m_Graph;
    }

    public class GridNode : GraphNode
    {
        internal int m_X, m_Z;
    }

    public class GridGraph : NavGraph
    {
        public NumNeighbours neighbours = NumNeighbours.Eight;
        public float nodeSize = 1;
        public Vector3 center;
        /// <summary>The graph's size in world units; Scan derives width and depth from it.</summary>
        public Vector2 unclampedSize = new Vector2(10, 10);
        public int width, depth;
        public GridNode[] nodes = new GridNode[0];

        public int Width { get => width; set => width = value; }
        public int Depth { get => depth; set => depth = value; }

        /// <summary>Sets the size from Width, Depth and nodeSize (before a Scan).</summary>
        public void UpdateSizeFromWidthDepth() => unclampedSize = new Vector2(width * nodeSize, depth * nodeSize);

        static int Cells(float units, float size)
        {
            float n = Math.Abs(units) / size;
            return Mathf.Approximately(n, Mathf.CeilToInt(n)) ? Mathf.CeilToInt(n) : Mathf.FloorToInt(n);
        }

        internal override int Scan(int firstIndex)
        {
            width = Cells(unclampedSize.x, nodeSize);
            depth = Cells(unclampedSize.y, nodeSize);
            Vector3 corner = center - new Vector3(Math.Abs(unclampedSize.x), 0, Math.Abs(unclampedSize.y)) * 0.5f;
            nodes = new GridNode[width * depth];
            for (int z = 0; z < depth; z++)
                for (int x = 0; x < width; x++)
                {
                    int i = z * width + x;
                    nodes[i] = new GridNode
                    {
                        m_X = x, m_Z = z, m_Graph = this, NodeIndex = firstIndex + i,
                        position = corner + new Vector3((x + 0.5f) * nodeSize, 0, (z + 0.5f) * nodeSize)
                    };
                }
            return firstIndex + nodes.Length;
        }

        internal override GraphNode GetNearest(Vector3 p)
        {
            if (nodes.Length == 0) return null;
            Vector3 corner = center - new Vector3(Math.Abs(unclampedSize.x), 0, Math.Abs(unclampedSize.y)) * 0.5f;
            int x = Mathf.Clamp(Mathf.FloorToInt((p.x - corner.x) / nodeSize), 0, width - 1);
            int z = Mathf.Clamp(Mathf.FloorToInt((p.z - corner.z) / nodeSize), 0, depth - 1);
            GridNode best = nodes[z * width + x];
            if (best.Walkable) return best;
            best = null;
            float bestDist = float.PositiveInfinity;
            foreach (GridNode n in nodes)
            {
                if (!n.Walkable) continue;
                float d = (n.position - p).sqrMagnitude;
                if (d < bestDist) { bestDist = d; best = n; }
            }
            return best;
        }

        // Straight neighbours first (-z, +x, +z, -x), then the diagonals between them.
        static readonly int[] s_Dx = { 0, 1, 0, -1, 1, 1, -1, -1 };
        static readonly int[] s_Dz = { -1, 0, 1, 0, -1, 1, 1, -1 };

        GridNode At(int x, int z) => x >= 0 && z >= 0 && x < width && z < depth ? nodes[z * width + x] : null;

        internal override void GetConnections(GraphNode node, List<GraphNode> into)
        {
            GridNode g = (GridNode)node;
            bool[] straight = new bool[4];
            for (int i = 0; i < 4; i++)
            {
                GridNode n = At(g.m_X + s_Dx[i], g.m_Z + s_Dz[i]);
                straight[i] = n != null && n.Walkable;
                if (straight[i]) into.Add(n);
            }
            if (neighbours == NumNeighbours.Four) return;
            for (int i = 4; i < 8; i++)
            {
                // A diagonal step may cut a corner, but not squeeze between two blocked sides.
                if (!straight[i - 4] && !straight[(i - 3) % 4]) continue;
                GridNode n = At(g.m_X + s_Dx[i], g.m_Z + s_Dz[i]);
                if (n != null && n.Walkable) into.Add(n);
            }
        }
    }

    public class RecastGraph : NavGraph
    {
        internal override int Scan(int firstIndex) => firstIndex;
        internal override GraphNode GetNearest(Vector3 position) => null;
        internal override void GetConnections(GraphNode node, List<GraphNode> into) { }
    }
}
