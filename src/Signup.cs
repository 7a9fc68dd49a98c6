/*
 * Registration window: it checks the username, password and confirmation, then signs up through
 * LoginManager. It then logs in with the same credentials and loads player and game data before
 * sending the player to the NickName window. OnSignupClick copies the entered strings into fields
 * because OnSignupCallback reuses them for the follow-up Login. Close returns to LoginAuto when
 * saved usernames exist and to LoginManual otherwise. Enabling or disabling the window toggles
 * BlurBehind on the UI camera, and OnWindowEnable clears the inputs and the tip.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using BrareRa;
using LitJson;

public class Signup : UIBaseWindow
{
    InputField              usernameIF;
    InputField              password1IF;
    InputField              password2IF;
    Text                    tipText;
    Text                    versionText;
    GameObject              signupBtnGo;
    GameObject              closeBtnGo;
	GameObject              cameraFrontGo;
	
    string                  usernameIFStr;
    string                  password1IFStr;
    string                  password2IFStr;
    void Awake()
    {
        usernameIF      = GameUtility.FindDeepChild<InputField>(gameObject, "InputField-Username");
        password1IF     = GameUtility.FindDeepChild<InputField>(gameObject, "InputField-Password1");
        password2IF     = GameUtility.FindDeepChild<InputField>(gameObject, "InputField-Password2");
		cameraFrontGo   = GameObject.Find ("UI/CameraFront");
        tipText         = GameUtility.FindDeepChild<Text>(gameObject, "Text-Tip");
        versionText     = GameUtility.FindDeepChild<Text>(gameObject, "Text-Version");
        signupBtnGo     = GameUtility.FindDeepChild(gameObject, "Button-Signup").gameObject;
        closeBtnGo      = GameUtility.FindDeepChild(gameObject, "Button-Close").gameObject;

        EventTriggerListener.OnClickAdd(signupBtnGo  , OnSignupClick);
        EventTriggerListener.OnClickAdd(closeBtnGo , OnCloseClick);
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
    
    public void OnSignupClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        usernameIFStr = usernameIF.text;
        password1IFStr = password1IF.text;
        password2IFStr = password2IF.text;
        
        // The checks run in order: username format, password format, then matching. The first
        // failure reports its warning and returns, so a bad username with mismatched passwords
        // shows only the username warning.
        if(!KFConvert.IsTypeOfUsername(usernameIFStr) || string.IsNullOrEmpty(usernameIFStr))
        {
            ResponseData data = new ResponseData(new Hashtable());
            data.code = (int)StatusCode.WARNINNG_INVALID_USERNAME;
            LogError(data);
            return;
        }else if(!KFConvert.IsTypeOfPassword(password1IFStr) || password1IFStr == string.Empty)
		{
			ResponseData data = new ResponseData(new Hashtable());
			data.code = (int)StatusCode.WARNINNG_INVALID_PASSWORD;
			LogError(data);
			return;
		}else if(password1IFStr != password2IFStr)
        {
            ResponseData data = new ResponseData(new Hashtable());
            data.code = (int)StatusCode.WARNINNG_NEED_SAME_PASSWORD;
            LogError(data);
            return;
        }
        
        // The credentials stay in the fields so the callbacks can reuse them.
        LoginManager.defaultManager.SignUp(usernameIFStr, password1IFStr, OnSignupCallback);
    }

    public void OnCloseClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        // Follows the same rule as LoginManual's guest button: any saved username leads to the
        // automatic login window.
        if (LoginManager.defaultManager.GetAllUserName().Count > 0)
        {
            UIMainController.GetInstance().Replace(UIType.LoginAuto);
        }else{
            UIMainController.GetInstance().Replace(UIType.LoginManual);
        }
    }

    public void OnSignupCallback(ResponseData data)
    {
        // Only OK_NOT_NAME continues to login; any other sign-up code goes to LogError.
        if(data.code == (int)StatusCode.OK_NOT_NAME)
        {
            // This uses the copies taken in OnSignupClick, not the current input text, so edits
            // after clicking do not change the credentials.
            LoginManager.defaultManager.Login(usernameIFStr, password1IFStr , OnLoginCallback);
        }else{
            LogError(data);
        }
    }
    
    public void OnLoginCallback(ResponseData data)
    {
        if(data.code == (int)StatusCode.OK_BEGIN)
        {
			LoginManager.defaultManager.LoadPlayerData(
				(r_data)=>{
					// LoadGameData starts before r_data.code is examined. The player-data result
					// is checked only once game data reports loaded, and nothing happens if isLoad
					// is false.
					HttpHelper.LoadGameData ((bool isLoad) => {
						if (isLoad) {
                        if(r_data.code == (int)StatusCode.OK_LOAD)
                        {
                            UIMainController.GetInstance().Replace(UIType.NickName);
                            
                            UIWindowManager.GetInstance().GetWindow(UIType.NickName).GetComponent<NickName>().SetPopEnable(false);
                        }
                        else
                        {
                           LogError(r_data);
                        }
							}
					});
				}
			);
        }else{
            // A failed login after sign-up is only written to the Unity console; the tip text
            // stays unchanged.
            Debug.LogError(data.code);
        }
    }

    void Init()
    {
        usernameIF.text     = string.Empty;
        password1IF.text    = string.Empty;
        password2IF.text    = string.Empty;
        tipText.text = string.Empty;
    }

    public override void OnWindowEnable()
    {
        print("OnEnter");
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
