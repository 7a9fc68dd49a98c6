/*
 * Password reset window driven by a phone SMS code. The get-code button validates the number and
 * asks the SMS service for a code; on result 1, the button is disabled behind a 60-second
 * countdown coroutine. The reset button validates the number and the new password locally, then
 * sends the number, new password and typed code together to LoginManager.PasswordReset. Code 116
 * switches to the success panel, and every other result lands in the tip label. OnWindowEnable
 * calls Init, so each opening starts on the input panel with empty fields.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using BrareRa;

/// <summary>
/// 密码重置
/// </summary>
public class PasswordReset : UIBaseWindow
{
    private GameObject resetGo;
    private GameObject resetSuccessGo;
    private GameObject closeBtnGo;
    private GameObject getcodeBtnGo;
    private GameObject resetBtnGo;
    private GameObject sureBtnGo;
    private InputField phoneNumIF;
    private InputField vertificationCodeIF;
    private InputField newpasswordIF;
    private Text tipText;
    private Text countDownText;
    private Text successTipText;
    private Image getImage;
    private Image getAgainImage;

    private string phoneNum;

    void Awake()
    {
        resetGo = GameUtility.FindDeepChild(this.gameObject, "Reset").gameObject;
        resetSuccessGo = GameUtility.FindDeepChild(this.gameObject, "ResetSuccess").gameObject;
        closeBtnGo = GameUtility.FindDeepChild(this.gameObject, "Button-Close").gameObject;
        getcodeBtnGo = GameUtility.FindDeepChild(this.gameObject, "Button-GetCode").gameObject;
        resetBtnGo = GameUtility.FindDeepChild(this.gameObject, "Button-Reset").gameObject;
        sureBtnGo = GameUtility.FindDeepChild(this.gameObject, "Button-Sure").gameObject;

        phoneNumIF = GameUtility.FindDeepChild<InputField>(this.gameObject, "InputField-PhoneNum");
        vertificationCodeIF = GameUtility.FindDeepChild<InputField>(this.gameObject, "InputField-VertificationCode");
        newpasswordIF = GameUtility.FindDeepChild<InputField>(this.gameObject, "InputField-NewPassword");
        tipText = GameUtility.FindDeepChild<Text>(this.gameObject, "Text-Tip");
        countDownText = GameUtility.FindDeepChild<Text>(this.gameObject, "Text-CountDown");
        successTipText = GameUtility.FindDeepChild<Text>(this.gameObject, "Text-SuccessTip");
        getImage = GameUtility.FindDeepChild<Image>(this.gameObject, "Image-Get");
        getAgainImage = GameUtility.FindDeepChild<Image>(this.gameObject, "Image-GetAgain");

        EventTriggerListener.OnClickAdd(getcodeBtnGo, OnGetCodeClick);
        // The reset button is wired to OnBindingClick, which performs the reset.
        EventTriggerListener.OnClickAdd(resetBtnGo, OnBindingClick);
        EventTriggerListener.OnClickAdd(closeBtnGo, OnCloseClick);
        // The success panel's confirm button and the close button both just pop the window.
        EventTriggerListener.OnClickAdd(sureBtnGo, OnCloseClick);
    }

    /// <summary>
    /// Restores the first-step state, including re-enabling the get-code button, which the
    /// countdown otherwise does only when it finishes.
    /// </summary>
    void Init()
    {
        phoneNum = string.Empty;
        phoneNumIF.text = string.Empty;
        vertificationCodeIF.text = string.Empty;
        newpasswordIF.text = string.Empty;
        tipText.text = string.Empty;
        countDownText.text = string.Empty;
        getImage.gameObject.SetActive(true);
        getAgainImage.gameObject.SetActive(false);
        getcodeBtnGo.transform.GetComponent<Button>().enabled = true;

        resetGo.SetActive(true);
        resetSuccessGo.SetActive(false);
    }
    /// <summary>
    /// HttpErro Log
    /// </summary>
    /// <param name="data"></param>
    void LogError(BrareRa.ResponseData data)
    {
        tipText.text = BrareRa.HttpHelper.LogError(data);
    }
    /// <summary>
    /// SMSError Log
    /// </summary>
    /// <param name="smsCode"></param>
    void LogError(int smsCode)
    {
        tipText.text = SMS.GetDescriptionWithSMSCode(smsCode);
    }


    void OnGetCodeClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        if (!KFConvert.IsTypeOfPhoneNum(phoneNumIF.text))
        {
            var r_data = new BrareRa.ResponseData(new Hashtable());
            // A local format error is expressed as HTTP code 911, so it reuses HttpHelper's
            // message text, and no SMS request is sent.
            r_data.code = 911;//手机格式错误
            LogError(r_data);
            return;
        }
        tipText.text = string.Empty;
        phoneNum = phoneNumIF.text;

        SMS.GetSMSVerificationCode(phoneNum, (smsCode) =>
        {
            // Only result 1 starts the cooldown. Other results are described through the SMS
            // overload of LogError.
            if (smsCode == 1)
            {
                getcodeBtnGo.transform.GetComponent<Button>().enabled = false;
                // Started by name with 60, so the label counts from 60 down to 1, one second
                // apart, before the button returns.
                StartCoroutine("StartCountDown", 60);//计时
                getImage.gameObject.SetActive(false);
                getAgainImage.gameObject.SetActive(true);
                

            }
            else
            {
                LogError(smsCode);
            }
        });
    }
    /// <summary>
    /// 重置密码
    /// </summary>
    void OnBindingClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        if (!KFConvert.IsTypeOfPhoneNum(phoneNumIF.text))
        {
            var r_data = new BrareRa.ResponseData(new Hashtable());
            r_data.code = 911;//手机格式错误
            LogError(r_data);
            return;
        }
        // Checked after the phone number, so when both are wrong only the 911 message is shown.
        // 903 covers an empty or badly formatted password.
        if (!KFConvert.IsTypeOfPassword(newpasswordIF.text) || newpasswordIF.text == string.Empty)
        {
            var r_data = new BrareRa.ResponseData(new Hashtable());
            r_data.code = 903;//903
            LogError(r_data);
            return;
        }
        string smsCode = vertificationCodeIF.text;
        phoneNum = phoneNumIF.text;

        // The SMS code is not checked in a separate step here. It travels with the reset request,
        // and anything other than 116 is shown as an error.
        LoginManager.defaultManager.PasswordReset(phoneNum, newpasswordIF.text, smsCode, (r_data) =>
        {
            if (r_data.code == 116)
            {
                resetGo.SetActive(false);
                resetSuccessGo.SetActive(true);
            }
            else
            {
                LogError(r_data);
            }
        });

    }

    /// <summary>
    /// 关闭
    /// </summary>
    void OnCloseClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        UIMainController.GetInstance().Pop();
    }


    /// <summary>
    /// 倒数计时
    /// </summary>
    /// <param name="secondes"></param>
    /// <returns></returns>
    IEnumerator StartCountDown(int secondes)
    {
        // Trace for 2: shows 2, waits, shows 1, waits, then exits at 0 and restores the get-code
        // button and image.
        while (secondes != 0)
        {
            countDownText.text = secondes.ToString();
            secondes--;
            Debug.Log(secondes.ToString());
            yield return new WaitForSeconds(1);
        }
        getcodeBtnGo.transform.GetComponent<Button>().enabled = true;
        getImage.gameObject.SetActive(true);
        getAgainImage.gameObject.SetActive(false);
    }

    public override void OnWindowEnable()
    {
        Init();
    }

}
