/// <summary>
/// Pathfinding distance heuristics numbered from zero, Manhattan through None.
/// </summary>
public enum Heuristic
{
    Manhattan,
    DiagonalManhattan,
    Euclidean,
    None
}
