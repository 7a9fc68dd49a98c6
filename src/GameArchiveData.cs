/*
 * Stores settings and account data in Unity PlayerPrefs through one lazily created shared
 * instance. Private overloads read and write strings, ints and floats; the overload used is picked
 * by the type of the default value or the value being stored. Passwords go through the
 * Encrypt/Decrypt variants, which always store text, so they must be read back with the matching
 * Decrypt overload. Public getters supply their own defaults and some setters clamp values or
 * touch related keys, for example a change of default user resets the race.
 */
using System;
using UnityEngine;


public class GameArchiveData
{
    /// <summary>
    /// 单例使用
    /// </summary>
    private static GameArchiveData grdIst = null;

    /// <summary>
    /// The instance is created on the first call and returned on every later call.
    /// </summary>
    public static GameArchiveData GetInstance()
    {
        if (grdIst == null)
        {
            grdIst = new GameArchiveData();
        }
        return grdIst;
    }

    public GameArchiveData()
    {

    }

#region 本地存储数据
    /// <summary>
    /// 获取KEY的值 默认为defaultValue
    /// </summary>
    private string GetValueForKey(String key, String defaultValue)
    {
        return PlayerPrefs.GetString(key, defaultValue);
    }

    /// <summary>
    /// 获取KEY的值 默认为defaultValue
    /// </summary>
    private int GetValueForKey(String key, int defaultValue)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    /// <summary>
    /// 获取KEY的值 默认为defaultValue
    /// </summary>
    private float GetValueForKey(String key, float defaultValue)
    {
        return PlayerPrefs.GetFloat(key, defaultValue);
    }

    /// <summary>
    /// 设置KEY的值（字符串）
    /// </summary>
    private void SetValueForKey(String key, String value)
    {
        PlayerPrefs.SetString(key, value);
    }

    /// <summary>
    /// 设置KEY的值（INT）
    /// </summary>
    private void SetValueForKey(String key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }
    /// <summary>
    /// 设置KEY的值（float）
    /// </summary>
    private void SetValueForKey(String key, float value)
    {
        PlayerPrefs.SetFloat(key, value);
    }




    /// <summary>
    /// 获取KEY的值 并解密
    /// </summary>
    private String GetValueForKeyDecrypt(String key, String defaultValue)
    {
        // A missing or empty stored value is returned as it is, without going through Decrypt, so
        // an unset password comes back as the default.
        if (String.IsNullOrEmpty(PlayerPrefs.GetString(key, defaultValue)))
        {
            return PlayerPrefs.GetString(key, defaultValue);
        }


        return BrareRa.Utils.Decrypt(PlayerPrefs.GetString(key, defaultValue), 2);
    }

    /// <summary>
    /// 获取KEY的值 并解密
    /// </summary>
    private int GetValueForKeyDecrypt(String key, int defaultValue)
    {

        // This overload has no empty check: a missing key sends the default's plain text into
        // Decrypt, and Int32.Parse throws FormatException if the decrypted text is not an integer.
        return Int32.Parse(BrareRa.Utils.Decrypt(PlayerPrefs.GetString(key, defaultValue.ToString()), 2));
    }

    /// <summary>
    /// 获取KEY的值 并解密
    /// </summary>
    private float GetValueForKeyDecrypt(String key, float defaultValue)
    {

        // Same pattern as the int overload. float.Parse and ToString both use the current culture.
        return float.Parse(BrareRa.Utils.Decrypt(PlayerPrefs.GetString(key, defaultValue.ToString()), 2));

    }

    /// <summary>
    /// 设置KEY的值（字符串) 并加密
    /// </summary>
    private void SetValueForKeyEncrypt(String key, String value)
    {
        PlayerPrefs.SetString(key, BrareRa.Utils.Encrypt(value, 2));
    }

    /// <summary>
    /// 设置KEY的值（INT）并加密
    /// </summary>
    private void SetValueForKeyEncrypt(String key, int value)
    {
        // The int is stored as encrypted text, so the int GetValueForKey overload cannot read it
        // back; use GetValueForKeyDecrypt.
        PlayerPrefs.SetString(key, BrareRa.Utils.Encrypt(value.ToString(), 2));
    }
    /// <summary>
    /// 设置KEY的值（float）并加密
    /// </summary>
    private void SetValueForKeyEncrypt(String key, float value)
    {
        PlayerPrefs.SetString(key, BrareRa.Utils.Encrypt(value.ToString(), 2));
    }

    /// <summary>
    /// 删除KEY的值（string）
    /// </summary>
    private void DeleteValueForKey(string key)
    {
        PlayerPrefs.DeleteKey(key);
    }


#endregion
#region 游戏存储数据

    /// <summary>
    /// 获取本地帐号用户名 为string.Empty 表示没有本地帐号 否则便是有本地帐号
    /// </summary>
    public string GetUsername(String key)
    {
       return GetValueForKey(key, String.Empty);
    }
    /// <summary>
    /// 设置本地帐号
    /// </summary>
    public void SetUsername(String key, String username)
    {
        SetValueForKey(key, username);
    }

    /// <summary>
    /// 获取本地密码
    /// </summary>
    public string GetPassword(String username)
    {
        // The password is stored under a key that is the username itself, so
        // DeleateUserInfo(username) removes it.
        return GetValueForKeyDecrypt(username, String.Empty);
    }
    /// <summary>
    /// 设置本地密码
    /// </summary>
    public void SetPassword(String username, String password)
    {
        SetValueForKeyEncrypt(username, password);
    }

    /// <summary>
    /// 获取默认账户 string.empty 表示没有默认账户
    /// </summary>
    public string GetDefaultUsername()
    {
        return GetValueForKey("DefaultUser", String.Empty);
    }
    /// <summary>
    /// 设置默认账户
    /// </summary>
    public void SetDefaultUsername(String username)
    {
        // Switching to a different user first resets the saved race to Science. Setting the same
        // name again leaves the race as it is.
        if (GetDefaultUsername() != username)
        {
            SetCurrentRaceType(CardRaceType.Science);
        }
        SetValueForKey("DefaultUser", username);
    }


    /// <summary>
    /// 获取当前游客账户名
    /// </summary>
    public string GetTouristUser()
    {
        return GetValueForKey("Tourist", String.Empty);
    }
    /// <summary>
    /// 设置当前游客账户名
    /// </summary>
    public void SetTouristUser(String username)
    {
        SetValueForKey("Tourist", username);
    }

    //删除本地用户信息
    public void DeleateUserInfo(String username)
    {
        DeleteValueForKey(username);
    }


    /// <summary>
    /// 获取当前选择的种族
    /// </summary>
    public CardRaceType GetCurrentRaceType()
    {
        // Casts the stored int, which is 1 when the key is unset. A stored Unknown is replaced
        // with Science and written back, so the next read returns Science directly.
        CardRaceType raceType = (CardRaceType)GetValueForKey("RACE", 1);
        if (raceType == CardRaceType.Unknown)
        {
            raceType = CardRaceType.Science;
            SetCurrentRaceType(raceType);
        }
        return raceType;
    }
    /// <summary>
    /// 设置选择的种族
    /// </summary>
    public void SetCurrentRaceType(CardRaceType type)
    {
        SetValueForKey("RACE", (int)type);
    }


    /// <summary>
    /// 获取音乐音量
    /// 值在0-1范围区分
    /// </summary>
    public float GetMusicVolume()
    {
        return GetValueForKey("MUSIC", 1.0f);
    }
    /// <summary>
    /// 设置音乐音量值 0~1
    /// </summary>
    public void SetMusicVolume(float volume)
    {
        // Clamps the value, so 1.5 is stored as 1.0 and -0.2 as 0.0.
        volume = Mathf.Clamp(volume, 0.0f, 1.0f);
        SetValueForKey("MUSIC", volume);
    }

    /// <summary>
    /// 获取音效音量
    /// </summary>
    public float GetEffectVolume()
    {
        // An unset effect volume defaults to 0.7, while music defaults to 1.0.
        return GetValueForKey("EFFECT", 0.7f);
    }
    /// <summary>
    /// 设置音效音量值 0~1
    /// </summary>
    public void SetEffectVolume(float volume)
    {
        volume = Mathf.Clamp(volume, 0.0f, 1.0f);
        SetValueForKey("EFFECT", volume);
    }

    /// <summary>
    /// 获取公告内容
    /// </summary>
    public string GetAnnouncement()
    {
        return GetValueForKey("ANNOUNCEMENT", String.Empty);
    }
    /// <summary>
    /// 设置公告内容
    /// </summary>
    public void SetAnnouncement(String content)
    {
        SetValueForKey("ANNOUNCEMENT", content);
    }

    /// <summary>
    /// 获取公告版本
    /// </summary>
    public int GetAnnouncementVersion()
    {
        return GetValueForKey("ANNOVERSION", 0);
    }
    /// <summary>
    /// 设置公告版本
    /// </summary>
    public void SetAnnouncementVersion(int version)
    {
        SetValueForKey("ANNOVERSION", version);
    }

    /// <summary>
    /// 返回Boolean 记录某游戏类型是否是首次玩
    /// 首次玩有攻略可以看
    /// </summary>
    public bool GetFirstGameType(GameType type) { 
        Debug.Log(GetValueForKey("GAMETYPE" + type,  1) + "this.GetValueForKey (\"GAMETYPE\" + type, 1)");
        // The key is "GAMETYPE" plus the enum name. An unset key reads as 1, so a game type that
        // has never been played counts as a first play.
        return GetValueForKey("GAMETYPE" + type, 1) == 1;
    }


    public bool GetSecondGameType(GameType type)
    {
        Debug.Log(GetValueForKey("GAMETYPE" + type, 1) + "this.GetValueForKey (\"GAMETYPE\" + type, 1)");
        // True only when 0 is stored. After setScenondGameType stores 3, both this method and
        // GetFirstGameType return false.
        return GetValueForKey("GAMETYPE" + type, 1) == 0;
    }

    public void SetFirstGameType(GameType type, bool first) { 
        // true is stored as 1 and false as 0, which are the values that GetFirstGameType and
        // GetSecondGameType check for.
        if(first)
        {
            SetValueForKey("GAMETYPE" + type, 1);
               					
        }
        else
        {
            SetValueForKey("GAMETYPE" + type, 0);
        }
        
    }

    public void setScenondGameType(GameType type) { 
        SetValueForKey("GAMETYPE" + type, 3);
    }

#endregion
}
