/*
 * Two-step phone binding window. The get-code button validates the number and requests an SMS
 * code; when the SMS service answers 1, the button is disabled behind a 60-second countdown
 * coroutine. The bind button submits the typed code for checking and, only when that check answers
 * 2, asks the server to bind the number, switching to the success panel on code 500. HTTP and SMS
 * failures share the tip label through two LogError overloads. OnWindowEnable calls Init, so every
 * opening starts on the input panel with empty fields.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using BrareRa;

/// <summary>
/// 绑定手机
/// </summary>
public class BindingPhone : UIBaseWindow
{
    private GameObject bindingGo;
    private GameObject bindingSuccessGo;
    private GameObject closeBtnGo;
    private GameObject getcodeBtnGo;
    private GameObject bindingBtnGo;
    private GameObject changeBtnGo;
    private GameObject sureBtnGo;
    private InputField phoneNumIF;
    private InputField vertificationCodeIF;
    private Text tipText;
    private Text countDownText;
    private Text successTipText;
    private Image getImage;
    private Image getAgainImage;

    private string phoneNum;

    void Awake()
    {
        bindingGo = GameUtility.FindDeepChild(this.gameObject, "Binding").gameObject;
        bindingSuccessGo = GameUtility.FindDeepChild(this.gameObject, "BindingSuccess").gameObject;
        closeBtnGo = GameUtility.FindDeepChild(this.gameObject, "Button-Close").gameObject;
        getcodeBtnGo = GameUtility.FindDeepChild(this.gameObject, "Button-GetCode").gameObject;
        bindingBtnGo = GameUtility.FindDeepChild(this.gameObject, "Button-Binding").gameObject;
        changeBtnGo = GameUtility.FindDeepChild(this.gameObject, "Button-Change").gameObject;
        sureBtnGo = GameUtility.FindDeepChild(this.gameObject, "Button-Sure").gameObject;
        
        phoneNumIF = GameUtility.FindDeepChild<InputField>(this.gameObject, "InputField-PhoneNum");
        vertificationCodeIF = GameUtility.FindDeepChild<InputField>(this.gameObject, "InputField-VertificationCode");
        tipText = GameUtility.FindDeepChild<Text>(this.gameObject, "Text-Tip");
        countDownText = GameUtility.FindDeepChild<Text>(this.gameObject, "Text-CountDown");
        successTipText = GameUtility.FindDeepChild<Text>(this.gameObject, "Text-SuccessTip");
        getImage = GameUtility.FindDeepChild<Image>(this.gameObject, "Image-Get");
        getAgainImage = GameUtility.FindDeepChild<Image>(this.gameObject, "Image-GetAgain");

        EventTriggerListener.OnClickAdd(getcodeBtnGo, OnGetCodeClick);
        EventTriggerListener.OnClickAdd(bindingBtnGo, OnBindingClick);
        EventTriggerListener.OnClickAdd(closeBtnGo, OnCloseClick);
        EventTriggerListener.OnClickAdd(changeBtnGo, OnChangeClick);
        // The confirm button on the success panel closes the window, just like the close button.
        EventTriggerListener.OnClickAdd(sureBtnGo, OnCloseClick);
    }

    /// <summary>
    /// Resets every input, label and panel to the first-step state. This includes the get-code
    /// button, which the countdown otherwise re-enables only when it finishes.
    /// </summary>
    void Init()
    {
        phoneNum = string.Empty;
        phoneNumIF.text = string.Empty;
        vertificationCodeIF.text = string.Empty;
        tipText.text = string.Empty;
        countDownText.text = string.Empty;
        getImage.gameObject.SetActive(true);
        getAgainImage.gameObject.SetActive(false);
        getcodeBtnGo.transform.GetComponent<Button>().enabled = true;

        bindingGo.SetActive(true);
        bindingSuccessGo.SetActive(false);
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
            // A malformed number is reported locally as HTTP-style code 911, so it reuses the
            // HttpHelper message lookup, and no SMS request is made.
            var r_data = new BrareRa.ResponseData(new Hashtable());
            r_data.code = 911;//手机格式错误
            LogError(r_data);
            return;
        }
        tipText.text = string.Empty;
        phoneNum = phoneNumIF.text;

        SMS.GetSMSVerificationCode(phoneNum, (smsCode) =>
        {
            // Result 1 means the code was sent. Any other value is shown as an SMS error, and the
            // button stays usable.
            if (smsCode == 1)
            {
                getcodeBtnGo.transform.GetComponent<Button>().enabled = false;
                // Started by name with 60 as its argument. It shows 60 down to 1, one per second,
                // and re-enables the button after the last wait.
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
    /// 绑定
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
        string smsCode = vertificationCodeIF.text;
        // The number is read again from the input, so the bind uses whatever is typed at click
        // time.
        phoneNum = phoneNumIF.text;
        SMS.PostSMSVerificationCode(smsCode, phoneNum, (sms) =>
        {
            // The server bind runs only inside this callback, after the code check answers 2. Any
            // other answer goes to the SMS error overload.
            if (sms == 2)
            { 
                //绑定手机
                BrareRa.HttpHelper.BindingPhone(phoneNum, (r_data) =>
                {
                    // 500 is the bind success code; the success text embeds the bound number.
                    if (r_data.code == 500)//绑定成功
                    {           
                        bindingGo.SetActive(false);
                        bindingSuccessGo.SetActive(true);
                        successTipText.text = "你已成功绑定手机"+phoneNum.ToString()+"，您可以通过手机找回你的密码。";
                    }
                    else
                    {
                        LogError(r_data);
                    }
                });
            }
            else
            {
                this.LogError(sms);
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

    void OnChangeClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        // Hands over to the email binding window through UIMainController.Replace instead of Push.
        UIMainController.GetInstance().Replace(UIType.BindingEmail);
    }

    /// <summary>
    /// 倒数计时
    /// </summary>
    /// <param name="secondes"></param>
    /// <returns></returns>
    IEnumerator StartCountDown(int secondes)
    {
        // Trace for 3: shows 3, 2 and 1 with a one-second wait after each, then exits at 0. The
        // label keeps showing 1 until Init clears it.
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
