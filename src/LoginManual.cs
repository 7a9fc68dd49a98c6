/*
 * Login window offering account login, guest login, sign-up and password reset. Both login paths
 * chain three asynchronous steps: authenticate through LoginManager, load the player data, then
 * run HttpHelper.LoadGameData. The window is switched only after every step succeeds. A failed
 * server step puts HttpHelper's message into the tip text through LogError. OnWindowEnable clears
 * the fields and hides the guest button, and OnEnable and OnDisable turn the BlurBehind on the UI
 * camera on and off.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using BrareRa;
using LitJson;

public class LoginManual : UIBaseWindow
{
    InputField               usernameIF;
    InputField               passwordIF;
    Text                     tipText;
    Text                     versionText;
    GameObject               forgetBtnGo;
    GameObject               loginBtnGo;
    GameObject               touristBtnGo;
    GameObject               signupBtnGo;
    GameObject               cameraFrontGo;

    void Awake()
    {
        usernameIF      = usernameIF = GameUtility.FindDeepChild<InputField>(gameObject, "InputField-Username");
        passwordIF      = passwordIF = GameUtility.FindDeepChild<InputField>(gameObject, "InputField-Password");
        tipText         = GameUtility.FindDeepChild<Text>(gameObject, "Text-Tip");
        versionText     = GameUtility.FindDeepChild<Text>(gameObject, "Text-Version");
        forgetBtnGo     = GameUtility.FindDeepChild(gameObject, "Button-Forget").gameObject;
        loginBtnGo      = GameUtility.FindDeepChild(gameObject, "Button-Login").gameObject;
        touristBtnGo    = GameUtility.FindDeepChild(gameObject, "Button-Tourist").gameObject;
        signupBtnGo     = GameUtility.FindDeepChild(gameObject, "Button-Signup").gameObject;
		// Looked up by scene path rather than under this window, because the blur component sits
		// on the shared UI camera.
		cameraFrontGo   = GameObject.Find ("UI/CameraFront");
		
       EventTriggerListener.OnClickAdd(forgetBtnGo  , OnForgetClick);
       EventTriggerListener.OnClickAdd(loginBtnGo   , OnLoginClick);
       EventTriggerListener.OnClickAdd(touristBtnGo , OnTouristClick);
       EventTriggerListener.OnClickAdd(signupBtnGo  , OnSignupClick);
    }

    void Start()
    {
        AudioManager.defaultManager.PlayBackgroudMusic(MusicType.UI);
        versionText.text = GameUtility.GetVersionCode() + " " + GameUtility.GetPlatformChannelID();
    }

    void LogError(ResponseData data)
    {
        tipText.text = HttpHelper.LogError(data);
    }

    public void OnTouristClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        tipText.text = string.Empty;
        LoginManager.defaultManager.Login4Tourist(
            (r_data)=>{
                // Both OK_BEGIN and OK_NOT_NAME count as success for a guest. The original
                // r_data.code is kept and checked again after loading to choose the next window.
                if(r_data.code == (int)StatusCode.OK_BEGIN || r_data.code == (int)StatusCode.OK_NOT_NAME)
                {
                    Debug.Log("游客登陆成功 = "+(StatusCode)r_data.code);
					LoginManager.defaultManager.LoadPlayerData(
						(r_data2)=>{
						if(r_data2.code == (int)StatusCode.OK_LOAD)
						{
							Debug.Log("游客获取数据成功");
							HttpHelper.LoadGameData ((bool isLoad) => {
								// When isLoad is false, nothing further happens and this window
								// stays open with no tip shown.
								if (isLoad) {
									if(r_data.code == (int)StatusCode.OK_NOT_NAME)
									{
										// A guest without a name goes to NickName.
										// SetPopEnable(false) is applied to that window after
										// Replace has shown it.
										UIMainController.GetInstance().Replace(UIType.NickName);
										UIWindowManager.GetInstance().GetWindow(UIType.NickName).GetComponent<NickName>().SetPopEnable(false);
									}
									else
									{
										// Replace and then Push leave the main interface
										// underneath with the announcement on top.
										UIMainController.GetInstance().Replace(UIType.MainInterface);
										UIMainController.GetInstance().Push(UIType.Announcement);
									}
								}
							});
						}
						else
						{
							Debug.Log("游客获取数据失败");
							LogError(r_data2);
						}
					});
                }else{
                    LogError(r_data);
                }
            }
        );
    }

    public void OnLoginClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        tipText.text = string.Empty;
        string username = usernameIF.text;
        string password = passwordIF.text;
        print("username = "+username);
        
        // This is an exact comparison with the empty string, so a field holding only spaces passes
        // on to the server.
        if(username == string.Empty)
        {
            // A local ResponseData carrying a warning code sends empty-field errors through the
            // same LogError message path as server replies.
            ResponseData data = new ResponseData(new Hashtable());
            data.code = (int)StatusCode.WARNINNG_USERNAME_EMPTY;
            LogError(data);
            return;
        }else if(password == string.Empty)
        {
            ResponseData data = new ResponseData(new Hashtable());
            data.code = (int)StatusCode.WARNINNG_PASSWORD_EMPTY;
            LogError(data);
            return;
        }
        // Reached only when both fields are non-empty; OnLoginCallback continues the chain.
        LoginManager.defaultManager.Login(username, password, OnLoginCallback);
    }

    void OnLoginCallback(ResponseData responseData)
    {
        // Unlike the guest path, only OK_BEGIN counts as success here, so any other code,
        // OK_NOT_NAME included, is passed to LogError.
        if(responseData.code == (int)StatusCode.OK_BEGIN)
        {
            LoginManager.defaultManager.LoadPlayerData(
                (r_data)=>{
                    if(r_data.code == (int)StatusCode.OK_LOAD)
                    {
						HttpHelper.LoadGameData ((bool isLoad) => {
							if (isLoad) {
								UIMainController.GetInstance().Replace(UIType.MainInterface);
								UIMainController.GetInstance().Push(UIType.Announcement);
							}
						});		
					}
					else
					{
						LogError(r_data);
                    }
                }
            );
        }else{
            LogError(responseData);
        }
    }

    public void OnSignupClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        tipText.text = string.Empty;
        UIMainController.GetInstance().Replace(UIType.Signup);
    }
    
    public void OnForgetClick()
    {   
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        tipText.text = string.Empty;
        UIMainController.GetInstance().Push(UIType.PasswordReset);
    }
    
    void Init()
    {
        tipText.text        = string.Empty;
        usernameIF.text     = string.Empty;
        passwordIF.text     = string.Empty;
		// The guest button is hidden once LoginManager holds any saved username, and this class
		// never shows it again.
		if (LoginManager.defaultManager.GetAllUserName().Count > 0)
		{
			touristBtnGo.SetActive(false);
		}
    }
    
    /// <summary>
    /// Runs Init each time the window manager enables the window, so earlier input and tips are
    /// cleared.
    /// </summary>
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

    void OnExit()
    {
        if(cameraFrontGo != null)
		    cameraFrontGo.GetComponent<BlurBehind>().enabled = false;
    }
}
