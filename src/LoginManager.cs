/*
 * Handles sign-up, login, tourist login, password reset and the list of locally remembered
 * accounts. A successful login stores the server token in m_token and records the account through
 * GameArchiveData. Remembered accounts live in slots USER1 to USER3, beside a separate tourist
 * user. AddLoginUser, RemoveLoginUser and GetAllUserName all read and rewrite those slots, so the
 * slots must stay packed from USER1 with no gaps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BrareRa;
using AssemblyCSharp;

public class LoginManager {

	private LoginManager(){}
	public static readonly LoginManager defaultManager = new LoginManager();

	private string m_token = string.Empty;

	public string Token
	{
		get
		{
			return m_token;
		}
	}

	//最多保留3个登录过的用户
	private static int userLimitNum = 3; 

    /// <summary>
    /// 注册
    /// </summary>
    /// <param name="username"></param>
    /// <param name="password"></param>
    /// <param name="callback"></param>
    public void SignUp(string username, string password, ResponseCallback callback)
    {
        // Every request reports phoneos as android, along with the platform channel id.
        HttpHelper.SignUp(new Hashtable()
        {
            { "username", username }, { "password", password } ,{ "channel", GameUtility.GetPlatformChannelID()},{"phoneos","android"}
        },
            (ResponseData responseData) =>
            {
                callback(responseData);
            }
        );
    }

    /// <summary>
    /// 用户登录
    /// </summary>
    /// <param name="username"></param>
    /// <param name="password"></param>
    /// <param name="callback"></param>
    public void Login(string username, string password, ResponseCallback callback)
    {
        HttpHelper.Login(new Hashtable()
        {
            { "username", username }, { "password", password } ,{ "channel", GameUtility.GetPlatformChannelID()},{ "phoneos","android"}
        },
			(ResponseData responseData) =>
			{
				// Only code 201 counts as success here. The token and the remembered account are
				// updated before the caller's callback runs, so the callback can read Token.
				if (responseData.code == 201)
				{
					DataAnalysisHelper.LogIn(username, "Server1");
					m_token = (string)responseData.data["token"];
					AddLoginUser(username, password);
				}

				callback(responseData);
			}
		);
	}

	public void Login4Tourist(ResponseCallback callback)
	{
		string uuid = DeviceID.Get ();

		HttpHelper.Login4Tourist (
			new Hashtable () {
				{ "uuid", uuid },
				{ "channel", GameUtility.GetPlatformChannelID()},
			    { "phoneos","android"}
			},
			(ResponseData responseData) =>
			{
				// Tourist login also accepts code 101. The device id becomes both the tourist user
				// and the default username, and it is not added to the USER slots.
				if (responseData.code == 201 || responseData.code == 101)
				{
					DataAnalysisHelper.LogIn(uuid, "Server1");
					m_token = (string)responseData.data ["token"];
					GameArchiveData.GetInstance ().SetTouristUser (uuid);
					GameArchiveData.GetInstance ().SetDefaultUsername (uuid);
				}
				callback(responseData);
			}
		);
	}

	public void QuitGame()
	{
        DataAnalysisHelper.GameEnd();
		Application.Quit();
	}

	public void ModifyNickName(string newNickName, ResponseCallback callback)
	{
		HttpHelper.ModifyNickName(
			newNickName,
			callback
		);
	}

	public void LoadPlayerData(ResponseCallback callback)
	{
		GamePlayData.GetInstance().PlayerDataClear();
		HttpHelper.GetPlayerGameInfo(
			(ResponseData r_data) =>
			{
				// On code 500 the card query runs next, and the callback receives the first
				// response r_data, not the card response; any other code goes straight to the
				// callback.
				if (r_data.code == 500) {
					//获取成功
					HttpHelper.QueryCards(
						(ResponseData r_data2) =>
						{
							callback(r_data);
						}
					);
				}
				else {
					callback(r_data);
				}
			}
		);
	}

    public void PasswordReset(string phoneNum, string newpassword, string code, ResponseCallback callback)
    {
        HttpHelper.PasswordReset(new Hashtable()
        {
            {"phone",phoneNum},{"psw",newpassword},{"zone","86"},{"code",code},{"appkey","YOUR_SMS_APP_KEY"}
        },
                (ResponseData responseData) =>
                {
                    //请求服务器成功后,保存本地信息

                    if (responseData.code == 116)
                    {
                        // On code 116 the new password is also saved locally under the phone
                        // number.
                        PasswordReset(phoneNum, newpassword);
                    }
                    callback(responseData);

                }
             );

    }

    void PasswordReset(string phoneNum, string newpassword)
    {
        GameArchiveData.GetInstance().SetPassword(phoneNum, newpassword);
    }

	public void AddLoginUser(string username, string password)
	{
		// The tourist account is only made the default and never enters the USER slots.
		if (username == GameArchiveData.GetInstance().GetTouristUser())
		{
			GameArchiveData.GetInstance().SetDefaultUsername(username);
			return;
		}
		GameArchiveData.GetInstance().SetPassword(username, password);
		GameArchiveData.GetInstance().SetDefaultUsername(username);
		List<string> userNameList = new List<string>();

		// Reads USER1..USER3 up to the first empty slot. If the name is already stored it returns
		// with the slot order unchanged, after the password and default have already been updated.
		for (int i = 1; i <= userLimitNum; i++)
		{
			string name = GameArchiveData.GetInstance().GetUsername("USER" + i);
			if (name == username)
			{
				return;
			}
			if (string.IsNullOrEmpty(name))
			{
				break;
			}
			userNameList.Add(name);
		}

		// When all three slots are full, the oldest entry (USER1) is dropped and its stored info
		// deleted; e.g. [a,b,c] plus d rewrites the slots as [b,c,d].
		if (userNameList.Count >= userLimitNum)
		{
			string TopUserName = userNameList[0];
			userNameList.Remove(TopUserName);
			GameArchiveData.GetInstance().DeleateUserInfo(TopUserName);
		}
		userNameList.Add(username);
		for (int i = 1; i <= userNameList.Count; i++)
		{
			GameArchiveData.GetInstance().SetUsername("USER" + i, userNameList[i - 1]);
			Debug.Log("username = "+ userNameList[i - 1]);
		}
	}

	public void RemoveLoginUser(string username)
	{
		Debug.Log("RemoveLoginUser = " + username);
		// GetAllUserName puts the tourist first, so the tourist is removed below before the slots
		// are rewritten.
		List<string> userNameList = GetAllUserName();
		if (userNameList.Contains(username))
		{
			userNameList.Remove(username);
		}
		if (userNameList.Contains(GameArchiveData.GetInstance().GetTouristUser()))
		{
			userNameList.Remove(GameArchiveData.GetInstance().GetTouristUser());
		}
		// Rewrites every slot and blanks those past the remaining names; e.g. removing b from
		// [a,b,c] leaves [a,c,empty].
		for (int i = 1; i <= userLimitNum; i++)
		{
			if (i <= userNameList.Count)
			{
				GameArchiveData.GetInstance().SetUsername("USER" + i, userNameList[i - 1]);
				Debug.Log("username = "+ userNameList[i - 1]);
			}
			else
			{
				GameArchiveData.GetInstance().SetUsername("USER" + i, string.Empty);
			}
		}
		// The first remaining account becomes the default; with none left, the default falls back
		// to the tourist user.
		if (userNameList.Count > 0)
		{
			string defaultUser = userNameList[0];
			GameArchiveData.GetInstance().SetDefaultUsername(defaultUser);
		}
		else
		{
			GameArchiveData.GetInstance().SetDefaultUsername(GameArchiveData.GetInstance().GetTouristUser());
		}
	}

	public List<string> GetAllUserName()
	{
		List<string> userNameList = new List<string>();
		string tourist = GameArchiveData.GetInstance().GetTouristUser();
		if (!string.IsNullOrEmpty(tourist))
		{
			userNameList.Add(tourist);
		}
		// Stops at the first empty slot, which relies on the slots being packed from USER1.
		for (int i = 1; i <= userLimitNum; i++)
		{
			string name = GameArchiveData.GetInstance().GetUsername("USER" + i);
			if (string.IsNullOrEmpty(name))
			{
				break;
			}
			userNameList.Add(name);
		}
		return userNameList;
	}
}
