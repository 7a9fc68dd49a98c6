/// <summary>
/// Connection lifecycle states, with Disconnected as the zero default.
/// </summary>
public enum ConnectionState
{
    Disconnected,
    Connecting,
    Connected,
    Disconnecting,
    InitializingApplication
}
