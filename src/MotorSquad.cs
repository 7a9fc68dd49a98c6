using UnityEngine;


/// <summary>
/// 单位:摩托党
/// </summary>
public class MotorSquad : SoldierBase
{    
    public MotorSquad()
    {
        // MotorSquad only sets its health-bar length here.
        bloodLength = 25;    //设置单位血量
    }
}
