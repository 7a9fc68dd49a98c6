/// <summary>
/// Server roles a client connects to: master, game and name server.
/// </summary>
public enum ServerConnection
{
    MasterServer,
    GameServer,
    NameServer
}
