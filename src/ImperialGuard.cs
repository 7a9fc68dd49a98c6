using UnityEngine;


/// <summary>
/// 单位:帝国禁卫
/// </summary>
public class ImperialGuard : SoldierBase
{
    public ImperialGuard()
    {
        // ImperialGuard only sets its health-bar length here.
        bloodLength = 25;    //设置单位血量
    }
}
