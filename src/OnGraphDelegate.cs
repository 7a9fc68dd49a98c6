/*
 * Callback invoked with a single navigation graph.
 */
using Pathfinding;

public delegate void OnGraphDelegate(NavGraph graph);
