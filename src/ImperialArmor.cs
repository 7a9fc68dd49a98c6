using UnityEngine;


/// <summary>
/// 单位:帝国装甲兵
/// </summary>
public class ImperialArmor : SoldierBase
{
    public ImperialArmor()
    {
        // ImperialArmor only sets its health-bar length here.
        bloodLength = 25;    //设置单位血量
    }
}
