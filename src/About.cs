/*
 * Shows a small info window: Awake finds the close button and two labels under this object, Start
 * fills the labels with fixed contact text, and the close click plays the button sound and pops
 * the window off the UI stack.
 */
using UnityEngine;
using UnityEngine.UI;

public class About: UIBaseWindow
{
    private GameObject closeBtnGo;
    private Text phoneText;
    private Text qunText;

    void Awake()
    {
        closeBtnGo = GameUtility.FindDeepChild(this.gameObject, "Button-Close").gameObject;
        phoneText = GameUtility.FindDeepChild<Text>(this.gameObject, "Text-Phone");
        qunText = GameUtility.FindDeepChild<Text>(this.gameObject, "Text-Qun");

        EventTriggerListener.OnClickAdd(closeBtnGo, OnCloseClick);
    }

    void Start()
    {
        phoneText.text = "客服电话：10000000000";
        qunText.text = "玩家交流QQ群：100000000";
    }

    void OnCloseClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        UIMainController.GetInstance().Pop();
    }
}
