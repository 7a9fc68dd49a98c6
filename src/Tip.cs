/*
 * Shows a message window with a confirm button and an optional close button. It pops itself from
 * the in-game or the main UI stack, depending on how it was set up.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Networking.Types;
using UnityEngine.UI;

public class Tip : UIBaseWindow
{
    //******************动态属性******************     
    GameObject sureBtnGo;
    GameObject closeBtngo;
    Text tipText;
    System.Action sureCallback;
    bool isInTheGameScene;



    void Awake()
    {
        sureBtnGo = GameUtility.FindDeepChild(this.gameObject, "Button-Sure").gameObject; //确定按钮
        closeBtngo = GameUtility.FindDeepChild(this.gameObject, "Button-Close").gameObject; //关闭按钮
        tipText = GameUtility.FindDeepChild<Text>(this.gameObject, "Text-Tip"); //	提示文本

        EventTriggerListener.OnClickAdd(sureBtnGo, OnSureClick);
        EventTriggerListener.OnClickAdd(closeBtngo, OnClickCloseBtn);
    }


    #region 动态方法
    public void Init(string content, System.Action callback = null)
    {
        tipText.text = content;
        // This overload leaves isInTheGameScene and the close button as an earlier call on the
        // same window set them.
        sureCallback = callback;

    }

    public void Init(string content, bool needCloseBtn, System.Action callback = null, bool isInTheGameScene = false)
    {
        tipText.text = content;
        sureCallback = callback;
        this.isInTheGameScene = isInTheGameScene;

        // Hidden first, so a reused window shows the button only when asked.
        closeBtngo.gameObject.SetActive(false);
        if (needCloseBtn)
        {
            closeBtngo.gameObject.SetActive(true);
        }

    }

    #endregion



    #region 事件处理

    void OnSureClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);

        // A supplied callback replaces the pop, and the window then stays open unless the callback
        // closes it.
        if (sureCallback != null)
        {
            sureCallback();  //执行委托
        }
        else if (isInTheGameScene)
        {
            UIGameController.GetInstance().Pop();
        }
        else
        {
            UIMainController.GetInstance().Pop();
        }
    }

    void OnClickCloseBtn()
    {
        // The close path always pops, even when a confirm callback is set.
        closeBtngo.gameObject.SetActive(false);

        AudioManager.defaultManager.PlayEffect(EffectType.Button);

        if (isInTheGameScene)
        {
            UIGameController.GetInstance().Pop();
        }
        else
        {
            UIMainController.GetInstance().Pop();
        }

    }
    

    public override void OnWindowEnable()
    {
       
    }

    public override void OnWindowDisable()
    {
    }
    #endregion
}
