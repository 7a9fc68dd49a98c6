/*
 * Keeps card placements for replay in one lazily created shared object. Each int key maps to a
 * list of UseCardRePlay records. A record holds the player id in the room, card id, position,
 * level and use type passed to its constructor.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 重播数据，在场上放卡保存下每张卡的数据
/// </summary>
public class RePlayData {

    /// <summary>
    /// Public and static, so any code can replace or clear it; getInstance then creates a new,
    /// empty one.
    /// </summary>
    public static RePlayData rePlayData;

    //放兵信息
    public Dictionary<int, List<UseCardRePlay>> useCardReplayDict = new Dictionary<int, List<UseCardRePlay>>();

    public RePlayData()
    {

    }

    public static RePlayData getInstance()
    {
        // Created on the first call; later calls return the same object, so entries build up
        // across uses until it is replaced.
        if (rePlayData == null)
        {
            rePlayData = new RePlayData();
        }
        return rePlayData;
    }

}
/// <summary>
/// 使用卡牌的数据
/// </summary>
public class UseCardRePlay
{
    public int playerIdInRoom;
    public int cardId;
    public Vector3 pos;
    public int cardLevel;
    public int useCardActionType;

    /// <summary>
    /// 使用卡牌保存的数据
    /// </summary>
    /// <param name="playerIdInRoom">玩家ID</param>
    /// <param name="cardId">卡牌ID</param>
    /// <param name="pos">使用卡牌位置</param>
    /// <param name="cardLevel">卡牌等级</param>
    /// <param name="useCardActionType">使用卡牌的类型</param>
    public UseCardRePlay(int playerIdInRoom,int cardId,Vector3 pos,int cardLevel,int useCardActionType)
    {
        this.playerIdInRoom = playerIdInRoom;
        this.cardId = cardId;
        this.pos = pos;
        this.cardLevel = cardLevel;
        this.useCardActionType = useCardActionType;

    }
}
