/// <summary>
/// Matchmaking modes stored as bytes: fill room, serial matching or random matching.
/// </summary>
public enum MatchmakingMode : byte
{
    FillRoom,
    SerialMatching,
    RandomMatching
}
