/// <summary>
/// Graph debug display modes: areas, G, H, F, penalty, connections and tags.
/// </summary>
public enum GraphDebugMode
{
    Areas,
    G,
    H,
    F,
    Penalty,
    Connections,
    Tags
}
