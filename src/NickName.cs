/*
 * Drives a nickname-change window. Awake finds the child widgets and wires the buttons. Each time
 * the window is shown, the error tip is cleared and the current nickname appears as the
 * placeholder. Confirming checks the name locally, stores it in nameInput and sends it through
 * LoginManager.ModifyNickName. When the server reports a diamond shortfall, a purchase prompt
 * opens, and a successful Android payment resends the stored name. The window subscribes to the
 * payment callbacks only while it is enabled, and popEnable decides where navigation goes after an
 * exit or a success.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class NickName : UIBaseWindow
{

    private InputField nameIF;
    private GameObject closeBtnGo;
    private GameObject sureBtnGo;
    private Text tipText;
    /// <summary>
    /// When true, finishing only pops this window; when false, finishing replaces the stack with
    /// the main interface and pushes the announcement. It also sets whether otherTips is visible.
    /// </summary>
    private bool popEnable;
    private GameObject otherTips;
    /// <summary>
    /// Taken from the local diamond count after a 301 response, but only when the balance is
    /// strictly greater; for example, 700 becomes 34, while 666 stays unchanged.
    /// </summary>
    int costDiamond = 666;
    /// <summary>
    /// Holds the name sent with the last request, so the purchase-success path resends that name
    /// rather than the field's current text.
    /// </summary>
    private string nameInput;
    private static Action afd;

    public void SetPopEnable(bool enabled)
    {
        popEnable = enabled;
        otherTips.gameObject.SetActive(popEnable);
    }

    private void Awake()
    {
        closeBtnGo = GameUtility.FindDeepChild(this.gameObject, "Button-Close").gameObject;
        sureBtnGo = GameUtility.FindDeepChild(this.gameObject, "Button-Sure").gameObject;
        nameIF = this.transform.Find("InputField-Name").GetComponent<InputField>();
        tipText = this.transform.Find("Text-Tip").GetComponent<Text>();
        otherTips = this.transform.Find("otherTips").gameObject;
        EventTriggerListener.OnClickAdd(sureBtnGo, OnSureClick);
        EventTriggerListener.OnClickAdd(closeBtnGo, OnCloseClick);

        // Any edit clears the previous error message.
        nameIF.onValueChanged.AddListener(delegate
        {
            tipText.text = string.Empty;
        });
    }

    private void Init()
    {
        tipText.text = string.Empty;
        string nickName = GamePlayData.GetInstance().GetPlayerNickname();
        // The current name is shown only as a placeholder, so an untouched field is empty and
        // counts as keeping the name.
        nameIF.placeholder.transform.GetComponent<Text>().text = nickName;
    }

    private void LogError(BrareRa.ResponseData data)
    {
        tipText.text = BrareRa.HttpHelper.LogError(data);
    }

    private void OnCloseClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        UIMainController.GetInstance().Pop();
    }
    private void OnSureClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        // An empty field is treated as leaving without a change, using the same navigation as a
        // success.
        if (string.IsNullOrEmpty(nameIF.text))
        {
            if (!popEnable)
            {
                UIMainController.GetInstance().Replace(UIType.MainInterface);
                UIMainController.GetInstance().Push(UIType.Announcement);
            }
            else
                UIMainController.GetInstance().Pop();
            return;
        }

        if (!KFConvert.IsTypeOfNickname(nameIF.text))
        {
            // A local validation failure builds a synthetic response with code 907, so its message
            // comes from the same HttpHelper.LogError path as server errors.
            BrareRa.ResponseData rData = new BrareRa.ResponseData(new Hashtable());
            rData.code = 907;
            LogError(rData);
            return;
        }
         nameInput = nameIF.text;
        //埋点 - 购买点 - 改名购买
         DataAnalysisHelper.BuyPointClick("改名购买 98 人民币购买钻石");
        // Codes other than 301, 702, 401 and 402 leave the window unchanged and show nothing.
        LoginManager.defaultManager.ModifyNickName(nameIF.text, delegate (BrareRa.ResponseData r_data)
        {
            
            if (r_data.code == 301)
            {
                if (!popEnable)
                {
                    UIMainController.GetInstance().Replace(UIType.MainInterface);
                    UIMainController.GetInstance().Push(UIType.Announcement);
                }
                else
                    UIMainController.GetInstance().Pop();

                // 扣 钻

                if (GamePlayData.GetInstance().GetPlayerDiamond() > costDiamond)
                {
                    LoadingOnce.instacne.CreateDoMoveTips("修改成功");

                    GamePlayData.GetInstance().SetPlayerDiamond(GamePlayData.GetInstance().GetPlayerDiamond() - costDiamond);
                    #region 数据分析  
                    //消耗钻石
                    DataAnalysisHelper.buyProp("修改昵称", "修改昵称", 1, costDiamond, "Diamond", string.Empty);
                    #endregion
                }
            }
            else if (r_data.code == 702)
            {
                Debug.Log("      sad");
                LoadingOnce.instacne.CreateDoMoveTips("钻石不足");
                string temp = "你是否花费98元购买\n980钻石？";
                UIMainController.GetInstance().Push(UIType.Tip);
                // The confirm action resolves a pay point for 980; a negative id returns before
                // the shield starts, so no payment begins.
                UIWindowManager.GetInstance().GetWindow(UIType.Tip).GetComponent<Tip>().Init(temp, true, () =>
                {
                    int resId = AndroidPayClass.GetAndroidPayPoint(980);
                    if (resId < 0)
                    {
                        return;
                    }

                    // The shield stays up until BuyExit, BuyFalied or buySuccess ends it.
                    GlobalHttpUIShield.GetInstance().ShieldStart(false);
                    AndroidPayClass.OnAndroidPayClick(resId);
                }, false);
            }
            else if (r_data.code == 401)
            {
                tipText.text = "昵称非法";
            }
            else if (r_data.code == 402)
            {
                tipText.text = "昵称已存在";
            }

        });
    }

    public override void OnWindowEnable()
    {
        Init();
    }

    void BuyDiamondSuccess()
    {
        Debug.Log(" 成功了" + nameInput);
        // Resends the stored name after a purchase; on success it pops twice instead of checking
        // popEnable.
        LoginManager.defaultManager.ModifyNickName(nameInput, delegate (BrareRa.ResponseData r__data)
        {
            if (r__data.code == 301)
            {
                UIMainController.GetInstance().Pop();
                UIMainController.GetInstance().Pop();

                // 扣 钻
                if (GamePlayData.GetInstance().GetPlayerDiamond() > costDiamond)
                {
                    LoadingOnce.instacne.CreateDoMoveTips("修改成功");
                    GamePlayData.GetInstance().SetPlayerDiamond(GamePlayData.GetInstance().GetPlayerDiamond() - costDiamond);
                    #region 数据分析
                    //消耗钻石
                    DataAnalysisHelper.buyProp("修改昵称", "修改昵称", 1, costDiamond, "Diamond", string.Empty);
                    #endregion
                }
            }
            else if (r__data.code == 702)
            {
                Debug.Log("钻石不足");

            }

        });
    }
    
    void BuyExit()
    {
        Debug.Log("BuyExit");
        GlobalHttpUIShield.GetInstance().ShieldEndWithOutStatusCode();
    }
    void BuyFalied()
    {
        Debug.Log("BuyFalied");
        GlobalHttpUIShield.GetInstance().ShieldEndWithOutStatusCode();
    }
    public void buySuccess()
    {
        // The rename request is asynchronous, so the shield below ends before its response
        // arrives.
        BuyDiamondSuccess();
        Debug.Log("buySuccess");
        GlobalHttpUIShield.GetInstance().ShieldEndWithOutStatusCode();
    }
    private void OnEnable()
    {
        // Handlers are attached only while enabled, and OnDisable removes the same three, so
        // re-enabling the window never stacks duplicate callbacks.
        AndroidPayClass.instance.buySuccessCallBack += buySuccess;
        AndroidPayClass.instance.buyExitCallBack += BuyExit;
        AndroidPayClass.instance.buyFaliedCallBack += BuyFalied;
    }
    private void OnDisable()
    {
        AndroidPayClass.instance.buySuccessCallBack -= buySuccess;
        AndroidPayClass.instance.buyExitCallBack -= BuyExit;
        AndroidPayClass.instance.buyFaliedCallBack -= BuyFalied;
    }
}
