using UnityEngine;


/// <summary>
/// 单位:炮兵易快（山之巨人） mountain
/// </summary>
public class MountainGiant : SoldierBase
{
    public MountainGiant()
    {
        // MountainGiant only sets its health-bar length here.
        bloodLength = 45;    //设置单位血量
    }
}
