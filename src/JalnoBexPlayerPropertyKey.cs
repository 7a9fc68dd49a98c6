/*
 * Builds per-player property key strings by appending the player ID to a short prefix, one prefix
 * per method; e.g. GenMyRecordingPlayersProductionSpeedInGameKey(7) gives "pps7".
 */
using UnityEngine;
using ExitGames.Client.Photon;

/// <summary>
/// 玩家属性数据KEY
/// </summary>
public class JalnoBexPlayerPropertyKey
{


    public static string GenMyRecordingPlayersConsumptionInGameKey(int playerID)
    {
        return string.Format("pcig{0}", playerID);
    }

    public static string GenMyRecordingPlayersTotalOutputInGameKey(int playerID)
    {
        return string.Format("pto{0}", playerID);
    }

    public static string GenMyRecordingPlayersProductionSpeedInGameKey(int playerID)
    {
        return string.Format("pps{0}", playerID);
    }

    public static string GenMyRecordingPlayersLastUpgProductionTimeInGameKey(int playerID)
    {
        return string.Format("lpt{0}", playerID);
    }


}
