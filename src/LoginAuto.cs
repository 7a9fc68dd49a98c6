/*
 * Runs the quick-login window. The dropdown lists saved user names plus an extra last entry;
 * choosing that entry switches to the manual login window after 0.2 s. selectUsername holds the
 * real name, while the caption shows a fixed label for the tourist account. Login sends the name
 * with a stored password, or with the name itself for the tourist user. Code 201 then loads player
 * data, and code 500 loads game data before opening the main interface and the announcement.
 * Errors go to the tip label, and Unity enable and disable toggle the front-camera blur.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using BrareRa;
	
public class LoginAuto : UIBaseWindow
{
    private Dropdown userListDD;                
    private GameObject loginBtnGo;              
    private GameObject signupBtnGo;
    private GameObject cameraFrontGo;
    private Text tipText;
    private Text versionText;

    private string selectUsername;              

    void Awake()
    {
        userListDD = GameUtility.FindDeepChild<Dropdown>(gameObject, "Dropdown-UserList");
        loginBtnGo = GameUtility.FindDeepChild(gameObject, "Button-Login").gameObject;
        signupBtnGo = GameUtility.FindDeepChild(gameObject, "Button-Signup").gameObject;
        cameraFrontGo = GameObject.Find("UI/CameraFront");
        tipText = GameUtility.FindDeepChild<Text>(gameObject, "Text-Tip");
        versionText = GameUtility.FindDeepChild<Text>(gameObject, "Text-Version");

        EventTriggerListener.OnClickAdd(loginBtnGo, OnLoginClick);
        EventTriggerListener.OnClickAdd(signupBtnGo, OnSignupClick);


        userListDD.onValueChanged.AddListener(OnListValueChange);
    }

    void Start()
    {
        AudioManager.defaultManager.PlayBackgroudMusic(MusicType.UI);
        versionText.text = GameUtility.GetVersionCode() + " " + GameUtility.GetPlatformChannelID();
    }

    void Init()
    {
        selectUsername = string.Empty;
        tipText.text = string.Empty;
        
        List<string> users = LoginManager.defaultManager.GetAllUserName();
        // Appended last: OnListValueChange treats the final index as a request for manual login.
        users.Add("添加新用户");
        userListDD.ClearOptions();
        userListDD.AddOptions(users);
        userListDD.RefreshShownValue();

        // Preselects the saved default user. The tourist account's name is replaced by a display
        // label in the caption only.
        string username = GameArchiveData.GetInstance().GetDefaultUsername();
        selectUsername = username;
        if (username == GameArchiveData.GetInstance().GetTouristUser())
        {
            username = "游客账号";
        }
        userListDD.captionText.text = username;
        // Matches on the raw name, so the tourist account is found by its real name. If the index
        // changes, OnListValueChange fires and sets the caption again.
        for (int i = 0; i < userListDD.options.Count; i++)
        {
            if (selectUsername == userListDD.options[i].text)
            {
                userListDD.value = i;
                break;
            }
        }
    }

    void LogError(ResponseData data)
    {
       tipText.text= HttpHelper.LogError(data);
    }

    public void OnListValueChange(int value)
    {
        if (value == userListDD.options.Count - 1)
        {
            StartCoroutine(ReplaceToLoginManual());
        }
        else
        {  
            // selectUsername keeps the real name for login, while only the caption is relabelled.
            string username = selectUsername = userListDD.options[value].text;
            if (GameArchiveData.GetInstance().GetTouristUser() == username)
            {
                username = "游客账号";
            }
            userListDD.captionText.text = username;
        }
    }

    /// <summary>
    /// Started both by the last dropdown entry and by a login click when no saved users exist.
    /// </summary>
    public IEnumerator ReplaceToLoginManual()
    {
        yield return new WaitForSeconds(0.2f);
        UIMainController.GetInstance().Replace(UIType.LoginManual);
    }

    public void OnLoginClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);

        // A single option is only the appended entry, meaning there are no saved users, so login
        // falls through to manual login.
        if (userListDD.options.Count == 1)
        {
            StartCoroutine(ReplaceToLoginManual());    
            return;
        }

        tipText.text = string.Empty;
        string username = string.Empty;
        string password = string.Empty;
        username = selectUsername;
        if (username == GameArchiveData.GetInstance().GetTouristUser())
        {
            // The tourist account uses its own name as the password. Other users' passwords come
            // from the local archive.
            password = username;
        }
        else
        {
            password = GameArchiveData.GetInstance().GetPassword(username);
        }
        // Each stage must succeed before the next one runs: 201 from login, then 500 from player
        // data, then true from the game-data load. A false game-data result shows no tip text.
        LoginManager.defaultManager.Login(username, password, (ResponseData responseData) => 
        {
            if (responseData.code == 201)
            {
                LoginManager.defaultManager.LoadPlayerData((ResponseData r_data) => 
                { 
                    if (r_data.code == 500)
                    {
                        HttpHelper.LoadGameData((bool isLoad) =>
                            {
                                if (isLoad)
                                {
                                    UIMainController.GetInstance().Replace(UIType.MainInterface);
                                    UIMainController.GetInstance().Push(UIType.Announcement);
                                }
                            });
                    }
                    else
                    {
                        LogError(r_data);
                    }
                });
            }
            else
            {
                LogError(responseData);
            }
        });
    }

    public void OnSignupClick()
    {
        tipText.text = string.Empty;
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        UIMainController.GetInstance().Replace(UIType.Signup);
    }

    public override void OnWindowEnable()
    {
        Init();
    }

    void OnEnable()
    {
        OnEnter();
    }

    void OnDisable()
    {
        OnExit();
    }

    void OnEnter()
    {
        cameraFrontGo.GetComponent<BlurBehind>().enabled = true;
    }

    /// <summary>
    /// Skips the blur change when the camera object was never found or has already been destroyed.
    /// </summary>
    void OnExit()
    {
        if (cameraFrontGo != null)
        {
            cameraFrontGo.GetComponent<BlurBehind>().enabled = false;
        }
    }
}
