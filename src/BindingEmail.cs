/*
 * Runs the window where a player binds an email address. Awake finds the input, the tip text and
 * both buttons by name and hooks their clicks, so the later methods assume those fields are set.
 * Confirm checks the address locally and sends it with HttpHelper.BindingEmail. On QUERY_SUCCESS
 * it queries again, then either pops the window or leaves a tip. Every error lands in the tip text
 * through LogError.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using BrareRa;

/// <summary>
/// 绑定邮箱
/// </summary>
public class BindingEmail : UIBaseWindow
{
    private InputField emailIF;
    private GameObject closeBtnGo;
    private GameObject sureBtnGo;
    private Text tipText;

    void Awake()
    {
        emailIF = GameUtility.FindDeepChild<InputField>(this.gameObject, "InputField-Email");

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
        string email = emailIF.text;

        // Empty or malformed input never reaches the server. A blank ResponseData carrying
        // EMAIL_FORMAT_ERROR is built so that the message comes from the same HttpHelper.LogError
        // text as a server error.
        if (string.IsNullOrEmpty(email) || !KFConvert.IsTypeOfEmail(email))
        {
            var r_data = new BrareRa.ResponseData(new Hashtable());
            r_data.code = (int)StatusCode.EMAIL_FORMAT_ERROR;
            LogError(r_data);
            return;
        }

        BrareRa.HttpHelper.BindingEmail(email, (r_data) =>
        {
            if (r_data.code == (int)StatusCode.QUERY_SUCCESS)
            {
                // The address counts once the server reports it confirmed.
                BrareRa.HttpHelper.QueryEmailIsValid((r_data2) =>
                {
                    // r_data2 is not read here. Closing depends only on GamePlayData's
                    // GetPlayerBindingEmail; otherwise the tip asks the player to finish
                    // verification in the mailbox.
                    if (GamePlayData.GetInstance().GetPlayerBindingEmail())
                    {
                        UIMainController.GetInstance().Pop();
                    }
                    else
                    {
                        tipText.text = "请前往邮箱完成验证";
                    }
                });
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
        emailIF.text = string.Empty;
    }
}
