using UnityEngine;


/// <summary>
/// 单位:绿魔 飞艇
/// </summary>
public class Mutalisk : SoldierBase
{
    private int currentThornNum = 0;    //飞出的目前数量
    private Vector3 thornTargetPos;
    public int thornNum = 20;

    public Mutalisk()
    {
        // Mutalisk only sets its health-bar length here.
        bloodLength = 40;    //设置单位血量
    }
}
