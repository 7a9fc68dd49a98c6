/*
 * Static helpers for the card game's UI. They turn game enums into Chinese display labels, rarity
 * colours and mode rule texts that carry Unity rich-text colour tags. They also convert int lists
 * to and from JSON arrays with LitJson, and check sign-up input such as email, username, password,
 * nickname and phone number with regular expressions. Only RichColor keeps state between calls, a
 * shared StringBuilder. Lookups return an empty string for a value with no case, or white for
 * colours.
 */
#region Using

using System.Collections.Generic;
using LitJson;
using System.Text.RegularExpressions;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;

#endregion

#region KF Transfer Helper

public class KFConvert
{
  /// <summary>
  /// Reused by RichColor instead of allocating a builder per call; it is cleared at the start of
  /// each call and its text is copied out by ToString before it can be reused.
  /// </summary>
  private static readonly StringBuilder s_TextBuilder = new StringBuilder();

  /// <summary>
  /// Channels are written on a 0–255 scale and divided by 255 because Unity's Color takes 0–1
  /// floats; the three-argument constructor leaves alpha at 1.
  /// </summary>
  public static Color ColorWhite
  {
    get
    {
      return new Color(255f / 255f, 255f / 255f, 255f / 255f);
    }
  }

  public static Color ColorPurple
  {
    get
    {
      return new Color(199f / 255f, 101f / 255f, 255f / 255f);
    }
  }

  public static Color ColorOrange
  {
    get
    {
      return new Color(255f / 255f, 156f / 255f, 0f / 255f);
    }
  }

  /// <summary>
  /// Writes eight hex digits, red, green, blue then alpha, each scaled back to 0–255 and truncated
  /// by the int cast; for example ColorWhite gives &lt;color=#FFFFFFFF&gt;content&lt;/color&gt;.
  /// </summary>
  public static string RichColor(string content, Color color)
  {
    s_TextBuilder.Length = 0;
    s_TextBuilder.Append("<color=#");
    s_TextBuilder.Append(((int)(color.r * 255)).ToString("X2"));
    s_TextBuilder.Append(((int)(color.g * 255)).ToString("X2"));
    s_TextBuilder.Append(((int)(color.b * 255)).ToString("X2"));
    s_TextBuilder.Append(((int)(color.a * 255)).ToString("X2"));
    s_TextBuilder.Append(">");
    s_TextBuilder.Append(content);
    s_TextBuilder.Append("</color>");
    return s_TextBuilder.ToString();
  }

  //卡牌的稀有度
  public static string ToString(CardQuality level)
  {
    // Unlisted quality values fall through to an empty string, so callers get a blank label rather
    // than an exception.
    switch (level)
    {
      case CardQuality.Common:
        return "普通";
      case CardQuality.Rare:
        return "稀有";
      case CardQuality.Epic:
        return "史诗";
    }

    return string.Empty;
  }

  //卡牌的阵营
  public static string IntToString(int level)
  {
    // Takes a raw int and compares it with the CardRaceType values, returning the English enum
    // name; any other number gives an empty string.
    switch (level)
    {
      case (int)CardRaceType.Science:
        return "Science";
      case (int)CardRaceType.Fear:
        return "Fear";
      case (int)CardRaceType.Nature:
        return "Nature";
    }

    return string.Empty;
  }

  //不同稀有度，不同颜色
  public static Color ToColor(CardQuality level)
  {
    // Common maps to white, Rare to purple and Epic to orange; unknown qualities also get white,
    // so a colour is always returned.
    switch (level)
    {
      case CardQuality.Common:
        return ColorWhite;
      case CardQuality.Rare:
        return ColorPurple;
      case CardQuality.Epic:
        return ColorOrange;
    }

    return ColorWhite;
  }

  /// <summary>
  /// Chinese label for each function type, including the All filter value; unknown values give an
  /// empty string.
  /// </summary>
  public static string ToString(CardFuncType type)
  {
    switch (type)
    {
      case CardFuncType.Soldier:
        return "兵种";
      case CardFuncType.Magic:
        return "法术";
      case CardFuncType.Building:
        return "建筑";
      case CardFuncType.All:
        return "全部";

    }

    return string.Empty;
  }

  /// <summary>
  /// Chinese race titles; unlike IntToString, which returns the English names for the same races.
  /// </summary>
  public static string ToString(CardRaceType type)
  {
    switch (type)
    {
      case CardRaceType.Science:
        return "科技之光";
      case CardRaceType.Fear:
        return "恐惧之源";
      case CardRaceType.Nature:
        return "自然之力";

    }

    return string.Empty;
  }

  /// <summary>
  /// Chinese label for each CardUnitType value; an unlisted value gives an empty string.
  /// </summary>
  public static string ToString(CardUnitType type)
  {
    switch (type)
    {
      case CardUnitType.Air:
        return "对空";
      case CardUnitType.Land:
        return "对地";
      case CardUnitType.Tower:
        return "对塔";
      case CardUnitType.Hyb:
        return "混合";
    }

    return string.Empty;
  }

  /// <summary>
  /// Adds each int to a LitJson array and serialises it, so a list of 3 and 7 becomes "[3,7]", the
  /// form ToIList reads back.
  /// </summary>
  public static string ToString(List<int> iList)
  {
    JsonData data = new JsonData();
    foreach (var i in iList)
    {
      data.Add(i);
    }

    return data.ToJson();
  }

  /// <summary>
  /// Parses a JSON array of numbers into ints, e.g. "[3,7]" gives 3 and 7; null or any string
  /// without '[' returns an empty list without parsing.
  /// </summary>
  public static List<int> ToIList(string key)
  {
    var resultList = new List<int>();
    if (key == null || !key.Contains("["))
    {
      return resultList;
    }

    var data = JsonMapper.ToObject(key);
    for (var i = 0; i < data.Count; i++)
    {
      resultList.Add((int)data[i]);
    }

    return resultList;
  }

  /// <summary>
  /// Any value other than Win or Lose, including one outside the enum, is reported as a draw.
  /// </summary>
  public static string ToString(GameResult result)
  {
    if (result == GameResult.Win)
    {
      return "胜利";
    }
    else if (result == GameResult.Lose)
    {
      return "失败";
    }
    else
    {
      return "平局";
    }
  }

  /// <summary>
  /// Chinese name for each supply size; unlisted sizes give an empty string.
  /// </summary>
  public static string ToString(SupplyType type)
  {
    switch (type)
    {
      case SupplyType.Small:
        return "小型战利品";
      case SupplyType.Medium:
        return "中型战利品";
      case SupplyType.Large:
        return "大型战利品";
      case SupplyType.Super:
        return "超级战利品";
    }
    return string.Empty;
  }

  public static string ToString(FriendState state)
  {
    switch (state)
    {
      case FriendState.Online:
        return "在线";
      case FriendState.Offline:
        return "离线";
    }
    return string.Empty;
  }

  /// <summary>
  /// Chinese title for each game mode; modes without a case give an empty string.
  /// </summary>
  public static string ToString(GameType type)
  {
    switch (type)
    {
      case GameType.Normal:
        return "经典模式";
      case GameType.LimitCrystal:
        return "贫瘠之地";
      case GameType.Defence:
        return "反击";
      case GameType.Wheel:
        return "时空传送";
      case GameType.MapRandom:
        return "多维战场";
      case GameType.GuideExplore:
        return "探索模式";
    }

    return string.Empty;
  }

  /// <summary>
  /// Rule text for each mode with green rich-text headings; the Normal and GuideExplore texts put a
  /// newline before their second section.
  /// </summary>
  public static string ToRule(GameType type)
  {
    switch (type)
    {
      case GameType.Normal:
        return "<color=#00ff00>战斗规则：</color>" +
            "战斗开始时，玩家需要消耗一定的资源，自由拖拽可出生的兵种，在基地附近的出生区域内出生，向着敌方基地进攻;" +
            "兵种的出生有一定的冷却时间，不同的兵种花费不同的资源,率先推倒对方基地的一方获得胜利;" +
            "如果玩家的战斗时间超过180秒时，开启<color=#00ff00>终极决战</color>；\n"
            + "<color=#00ff00>决战规则：</color>" + "清除场上所有建筑以及存活兵种，双方出战队伍中所有" +
            "的兵种数量乘以二，进行混战，最终胜利的一方获得胜利";
      case GameType.LimitCrystal:
        return "<color=#00ff00>战斗规则：</color>玩家初始资源数目固定，不再增长，利用有限的资源先推倒对方基地的一方即胜利；"
             + "如果双方花光所有资源都还未能推倒对方基地，或者是战斗时间达到180秒，就会进入终极决战，从而产生胜利的一方";

      case GameType.Defence:
        return "<color=#00ff00>战斗规则：</color>"
            + "游戏资源增长固定，无法升级基地，双方玩家需要共同面对传送门另一边敌人的进攻，在抵挡进攻的同时，双方玩家还可以利用自己的兵种去进攻对方，"
            + "率先被推倒基地的一方，判定失败；抵挡敌人进攻时，己方的士兵攻进传送门时会被传送到敌方玩家的战场进攻对方，这是一个各自为战且互相竞争的战场";

      case GameType.Wheel:
        return "<color=#00ff00>战斗规则：</color>双方玩家资源数量无限，所有兵种会随着传送带慢慢进入玩家手里，"
             + "率先推倒另一方基地的玩家获胜；当游戏进行到120秒时，传送带开始加速，当游戏进行到180秒，还没有分出胜负，进入终极决战，从而产生胜利的一方";
      case GameType.MapRandom:
        return "<color=#00ff00>战斗规则：</color>每一次游戏开始都会生成一个随机战场；游戏资源会随着时间增加，升级基地可以加快资源增长速度，增加资源上限，"
           + "率先推倒另一方基地的玩家获胜；如果游戏进行到180秒，就会进入终极决战，从而产生胜利的一方";

      case GameType.GuideExplore:
        return "<color=#00ff00>战斗规则：</color>玩家探索不同的星球会遭遇不同种族，不同兵种，不同难度的敌人，在规定的时间内摧毁敌方基地即可取得战斗的胜利；若战斗时间结束，没有摧毁敌方基地视为失败;\n" +
               "<color=#00ff00>战斗奖励：</color>完成同一星球上的所有任务即可获得战利品奖励，战利品分为小型战利品，<color=#B71FEB>中型战利品</color>，<color=#FF9C00>大型战利品</color>";
    }

    return string.Empty;
  }
  /// <summary>
  /// Same wording as ToRule but without newline characters, so the sections run on as one
  /// paragraph; a rule change has to be made in both methods.
  /// </summary>
  public static string ToRule2(GameType type)
  {
    switch (type)
    {
      case GameType.Normal:
        return "<color=#00ff00>战斗规则：</color>" +
            "战斗开始时，玩家需要消耗一定的资源，自由拖拽可出生的兵种，在基地附近的出生区域内出生，向着敌方基地进攻;" +
            "兵种的出生有一定的冷却时间，不同的兵种花费不同的资源,率先推倒对方基地的一方获得胜利;" +
            "如果玩家的战斗时间超过180秒时，开启<color=#00ff00>终极决战</color>；"
            + "<color=#00ff00>决战规则：</color>" + "清除场上所有建筑以及存活兵种，双方出战队伍中所有" +
            "的兵种数量乘以二，进行混战，最终胜利的一方获得胜利";
      case GameType.LimitCrystal:
        return "<color=#00ff00>战斗规则：</color>玩家初始资源数目固定，不再增长，利用有限的资源先推倒对方基地的一方即胜利；"
             + "如果双方花光所有资源都还未能推倒对方基地，或者是战斗时间达到180秒，就会进入终极决战，从而产生胜利的一方";

      case GameType.Defence:
        return "<color=#00ff00>战斗规则：</color>"
            + "游戏资源增长固定，无法升级基地，双方玩家需要共同面对传送门另一边敌人的进攻，在抵挡进攻的同时，双方玩家还可以利用自己的兵种去进攻对方，"
            + "率先被推倒基地的一方，判定失败；抵挡敌人进攻时，己方的士兵攻进传送门时会被传送到敌方玩家的战场进攻对方，这是一个各自为战且互相竞争的战场";

      case GameType.Wheel:
        return "<color=#00ff00>战斗规则：</color>双方玩家资源数量无限，所有兵种会随着传送带慢慢进入玩家手里，"
             + "率先推倒另一方基地的玩家获胜；当游戏进行到120秒时，传送带开始加速，当游戏进行到180秒，还没有分出胜负，进入终极决战，从而产生胜利的一方";
      case GameType.MapRandom:
        return "<color=#00ff00>战斗规则：</color>每一次游戏开始都会生成一个随机战场；游戏资源会随着时间增加，升级基地可以加快资源增长速度，增加资源上限，"
           + "率先推倒另一方基地的玩家获胜；如果游戏进行到180秒，就会进入终极决战，从而产生胜利的一方";

      case GameType.GuideExplore:
        return "<color=#00ff00>战斗规则：</color>玩家探索不同的星球会遭遇不同种族，不同兵种，不同难度的敌人，在规定的时间内摧毁敌方基地即可取得战斗的胜利；" +
               "若战斗时间结束，没有摧毁敌方基地视为失败;" +
               "<color=#00ff00>战斗奖励：</color>完成同一星球上的所有任务即可获得战利品奖励，战利品分为小型战利品，<color=#B71FEB>中型战利品</color>，<color=#FF9C00>大型战利品</color>";
    }

    return string.Empty;
  }

  public static bool IsTypeOfEmail(string content)
  {
    var regex =
      new Regex(@"^\w+([-+.]\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*$");
    return regex.IsMatch(content);
  }

  /// <summary>
  /// The whole string must be 6 to 16 ASCII letters, digits or underscores: "abc_12" passes, "abc"
  /// fails.
  /// </summary>
  public static bool IsTypeOfUsername(string content)
  {
    var regex =
      new Regex(@"^[a-zA-Z0-9_]{6,16}$");
    return regex.IsMatch(content);
  }

  /// <summary>
  /// Any 6 to 16 characters that mix digits with non-digits or letters with non-letters; the
  /// lookaheads sit before ^ but can only succeed at the string start, so "abc123" passes while
  /// "abcdef" and "123456" fail.
  /// </summary>
  public static bool IsTypeOfPassword(string content)
  {
    var regex =
      new Regex(@"((?=.*\d)(?=.*\D)|(?=.*[a-zA-Z])(?=.*[^a-zA-Z]))^.{6,16}$");
    return regex.IsMatch(content);
  }

  /// <summary>
  /// Counts a weighted length: each ideograph in U+4E00–U+9FA5 adds 2, each ASCII letter, digit or
  /// underscore adds 1, and any other character rejects at once. The total must be 1 to 20, so ten
  /// ideographs (20) pass, eleven (22) fail, and an empty string (0) fails; a null string throws at
  /// content.Length.
  /// </summary>
  public static bool IsTypeOfNickname(string content)
  {
    var regexZh =
      new Regex(@"[\u4e00-\u9fa5]");
    var regexEn =
      new Regex(@"[a-zA-Z0-9_]");

    Debug.Log("length = " + content.Length);
    int length = 0;
    for (var i = 0; i < content.Length; i++)
    {
      var st = content[i];
      if (regexZh.IsMatch(st.ToString()))
      {
        length += 2;
      }
      else if (regexEn.IsMatch(st.ToString()))
      {
        length += 1;
      }
      else
      {
        return false;
      }
    }

    if (length < 1 || length > 20)
    {
      return false;
    }

    return true;
  }

  /// <summary> 
  /// 检测手机号
  /// </summary>

  public static bool IsTypeOfPhoneNum(string content)
  {
    // Each pattern needs an 11-digit number starting with 1, and the patterns are tried in order
    // with the first match returning true; "13812345678" matches here as 1, 38, then eight digits,
    // while the 170x forms later take a four-digit prefix plus seven digits.
    Regex telReg1 = new Regex(@"^1(3[0-9]|4[57]|5[0-35-9]|8[0-9]|70)\d{8}$");
    if (telReg1.IsMatch(content))
      return true;

    //移动
    Regex telReg2 = new Regex(@"(^1(3[4-9]|4[7]|5[0-27-9]|7[8]|8[2-478])\d{8}$)|(^1705\d{7}$)");
    if (telReg2.IsMatch(content))
    {
      return true;
    }

    //联通
    Regex telReg3 = new Regex(@"(^1(3[0-2]|4[5]|5[56]|7[6]|8[56])\d{8}$)|(^1709\d{7}$)");
    if (telReg3.IsMatch(content))
    {
      return true;
    }

    //电信
    Regex telReg4 = new Regex(@"(^1(33|53|77|8[019])\d{8}$)|(^1700\d{7}$)");
    return telReg4.IsMatch(content) ? true : false;
  }
}

#endregion
