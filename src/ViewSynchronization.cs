/// <summary>
/// Network view sync modes: off, reliable delta-compressed, and two unreliable variants.
/// </summary>
public enum ViewSynchronization
{
    Off,
    ReliableDeltaCompressed,
    Unreliable,
    UnreliableOnChange
}
