/*
 * Window for binding a username and password to the current account. Awake locates the fields and
 * wires the close and confirm buttons. OnSureClick checks both inputs locally and then calls the
 * server. Every error, local or remote, becomes text in the tip label through HttpHelper.LogError.
 * Each time the window is enabled, the inputs and the tip are cleared.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using BrareRa;

/// <summary>
/// 绑定账号
/// </summary>
public class BindingAccount : UIBaseWindow
{
    private InputField usernameIF;
    private InputField passwordIF;
    private GameObject closeBtnGo;
    private GameObject sureBtnGo;
    private Text tipText;

    void Awake()
    {
        usernameIF = GameUtility.FindDeepChild<InputField>(this.gameObject, "InputField-Username");
        passwordIF = GameUtility.FindDeepChild<InputField>(this.gameObject, "InputField-Password");

        closeBtnGo = GameUtility.FindDeepChild(this.gameObject, "Button-Close").gameObject;
        sureBtnGo = GameUtility.FindDeepChild(this.gameObject, "Button-Sure").gameObject;
        tipText = GameUtility.FindDeepChild<Text>(this.gameObject, "Text-Tip");

        EventTriggerListener.OnClickAdd(closeBtnGo, OnCloseClick);
        EventTriggerListener.OnClickAdd(sureBtnGo, OnSureClick);
    }

    void LogError(BrareRa.ResponseData data)
    {
        tipText.text = BrareRa.HttpHelper.LogError(data);
    }

    /// <summary>
    /// 关闭
    /// </summary>
    public void OnCloseClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        UIMainController.GetInstance().Pop();
    }

    public void OnSureClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        string username = usernameIF.text;
        string password = passwordIF.text;

        if (!KFConvert.IsTypeOfUsername(username)||string.IsNullOrEmpty(username) )
        {
            // A local format failure is reported by building an empty ResponseData with a chosen
            // code, so it reuses the same message lookup as server errors; 904 is the username
            // case.
            var r_data = new BrareRa.ResponseData(new Hashtable());
            r_data.code = 904;//904
            LogError(r_data);//userName or password is bad format
            return;
        }             
        // Runs only after the username passed, so at most one error message is shown per click.
        if (!KFConvert.IsTypeOfPassword(password)||password == string.Empty)
        {
            var r_data = new BrareRa.ResponseData(new Hashtable());
            r_data.code = 903;//903
            LogError(r_data);
            return;
        }

        BrareRa.HttpHelper.BindAccount(username,password,(r_data) => 
        {
            // Only code 112 counts as a successful bind and closes the window. Any other code
            // keeps the window open and shows the message.
            if (r_data.code == 112)
            {
                UIMainController.GetInstance().Pop();
            }
            else
            {
                LogError(r_data);
            }
        });
    }

    public override void OnWindowEnable()
    {
        tipText.text = string.Empty;
        usernameIF.text = string.Empty;
        passwordIF.text = string.Empty;
    }
}
