/// <summary>
/// Connection kinds, numbered from zero: Connection, then ModifyNode.
/// </summary>
public enum ConnectionType
{
    Connection,
    ModifyNode
}
