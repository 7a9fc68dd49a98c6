/*
 * Maps each card stat kind to the Chinese label shown before its value, and reports which stat
 * kinds may be upgraded. Both methods are static and keep no state, and the enum values are
 * numbered explicitly from 1 to 12.
 */
using UnityEngine;

public class CardDescriptionHelper : MonoBehaviour
{
    public enum DescriptionType
    {
        Hp = 1,             //生命
        Atk = 2,            //攻击力
        AtkType = 3,        //攻击目标
        AtkTime = 4,        //攻击间隔
        ProdNum = 5,        //生成数量
        MoveSpeed = 6,      //移动速度
        MagicNum = 7,       //伤害/护盾/治愈百分比
        MagicTime = 8,      //持续时间
        MagicRange = 9,     //法术范围
        Reduction = 10,     //减速效果
        Bleeding = 11,      //流血效果
        HpReply = 12        //治疗效果
    }

    /// <summary>
    /// Returns the label with its trailing full-width colon. basename is read only for MagicNum,
    /// where the same stat is labelled as damage, shield or heal percentage depending on the spell;
    /// for example (MagicNum, "Shield") gives the shield label. An enum value outside the listed
    /// ones yields an empty string.
    /// </summary>
    public static string GetDescriptionName(DescriptionType type, string basename)
    {
        if (type == DescriptionType.Hp)
        {
            return "生命值：" ;
        }
        else if (type == DescriptionType.Atk)
        {
            return "攻击力："  ;
        }
        else if (type == DescriptionType.AtkTime)
        {
            return "攻击间隔：";
        }
        else if (type == DescriptionType.MoveSpeed)
        {
            return "移动速度：";
        }
        else if (type == DescriptionType.ProdNum)
        {
            return "生成数量：";
        }
        else if (type == DescriptionType.AtkType)
        {
            return "攻击目标：";
        }
        else if (type == DescriptionType.MagicNum)
        {
            if(basename == "InstantDamage")
            {
                return "伤害：";
            }
            else if(basename == "Shield")
            {
                return "护盾：";
            }
            else if(basename == "Healing")
            {
                return "治愈百分比：";
            }
            // A spell name other than the three listed gives no label rather than a generic one.
            return string.Empty;
        }
        else if (type == DescriptionType.MagicTime)
        {
            return "持续时间：";
        }
        else if (type == DescriptionType.MagicRange)
        {
            return "法术范围：";
        }
        else if (type == DescriptionType.Reduction)
        {
            return "减速效果：";
        }
        else if(type == DescriptionType.Bleeding)
        {
            return "流血效果：";
        }
        else if (type == DescriptionType.HpReply)
        {
            return "治疗效果：";
        }
        return string.Empty;
    }

    /// <summary>
    /// True only for MagicNum, MagicTime, HpReply, Hp and Atk; AtkType, AtkTime, ProdNum,
    /// MoveSpeed, MagicRange, Reduction and Bleeding all return false.
    /// </summary>
    public static bool GetDescriptionUpgEnable(DescriptionType type)
    {
        if (type == DescriptionType.MagicNum || type == DescriptionType.MagicTime || type == DescriptionType.HpReply || type == DescriptionType.Hp || type == DescriptionType.Atk)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
