using UnityEngine;


/// <summary>
/// 单位:基因宝宝
/// </summary>
public class ImperialParatrooper : SoldierBase
{
    public ImperialParatrooper()
    {
        // This unit can be spawned anywhere on the map.
        isFullMapSpawn = true;  //是否全地图出兵        
        bloodLength = 25;    //设置单位血量
    }
}
