/*
 * Callback invoked with a single pathfinding graph node.
 */
using Pathfinding;

public delegate void NodeDelegate(GraphNode node);
