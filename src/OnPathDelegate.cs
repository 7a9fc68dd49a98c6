/*
 * Callback invoked with a pathfinding Path object.
 */
using Pathfinding;

public delegate void OnPathDelegate(Path p);
