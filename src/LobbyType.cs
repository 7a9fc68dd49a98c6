/// <summary>
/// Lobby types stored as bytes: Default is 0, SqlLobby is 2 and AsyncRandomLobby is 3.
/// </summary>
public enum LobbyType : byte
{
    Default,
    SqlLobby = 2,
    AsyncRandomLobby = 3
}
