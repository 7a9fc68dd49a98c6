/*
 * Tracks one achievement's progress across its levels. itemDic maps level numbers to each level's
 * title, target count and reward, while currentNum and currentLevel say where the player stands.
 * The state is Done once currentLevel has no entry, Complete when currentNum reaches that level's
 * completeNum, and otherwise OnGoing.
 */
using System.Collections.Generic;

public class AchievementItemElementData
{
    public int level;
    public string title;
    public string content;
    public int completeNum;
    public int rewardNum;
}

public class AchievementItemData
{
    public AchievementItemType type;
    public Dictionary<int, AchievementItemElementData> itemDic;
    // 完成任务所需要的条件数量
    public int currentNum;
    // 当前需要完成的任务Level
    public int currentLevel;

    public AchievementItemData()
    {
        itemDic = new Dictionary<int, AchievementItemElementData>();
        currentNum = 0;
        currentLevel = 1;
    }

    // 获取当前的任务信息
    public AchievementItemElementData GetCurrentElementData()
    {
        if (itemDic.ContainsKey(currentLevel))
        {
            return itemDic[currentLevel];
        }
        else
        {
            // Past the last level the lookup falls back to currentLevel-1, so a finished
            // achievement keeps showing its final tier; e.g. with levels 1–3 and currentLevel 4 it
            // returns level 3.
            return itemDic[currentLevel-1];
        }
    }

    // 获取当前任务状态
    public AchievementItemState GetCurrentState()
    {
        if (!itemDic.ContainsKey(currentLevel))
        {
            return AchievementItemState.Done;
        }
        else
        {
            if (currentNum >= itemDic[currentLevel].completeNum)
            {
                return AchievementItemState.Complete;
            }
            else
            {
                return AchievementItemState.OnGoing;
            }
        }
    }

}
