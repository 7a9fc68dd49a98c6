using UnityEngine;
using ExitGames.Client.Photon;
/// <summary>
/// 房间属性数据Key
/// </summary>
public class JalnoBexRoomPropertyKey
{

    /// <summary>
    /// Short keys keep the room property payload small; renaming one breaks matching against rooms
    /// created with the old key.
    /// </summary>
    public const string kMapType = "mt";//地图类型
    public const string kRoomType = "rt";//房间类型
    public const string kGameStartTime = "gst";//游戏开始时间
    public const string kGameWinner = "gw";//游戏胜利者
    public const string kPlayerId = "pid";//玩家ID 生成
    public const string kLeftTeamPlayerIDs = "ltps";//左边阵营玩家IDs
    public const string kRightTeamPlayerIDs = "rtps";//右边阵营玩家IDs
    /// <summary>
    /// Reconnect uses this key to match a room by its stored id.
    /// </summary>
    public const string kRoomPlayerId="krpid";//临时房间ID
    public const string kGameMode = "kgmode";//游戏模式
}
