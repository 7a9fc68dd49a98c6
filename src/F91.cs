/*
 * Defines a soldier that turns on the special hit state and sets blood length 35.
 */
using UnityEngine;


public class F91 : SoldierBase
{
    private int currentThornNum = 0;    //飞出的目前数量
    private Vector3 thornTargetPos;
    public int thornNum = 20;

    public F91()
    {
        isSetUp = true;         //是否进行特殊状态调用 被子弹击中变为红色
        bloodLength = 35;    //设置单位血量
    }
}
