/*
 * Message window that shows the given content text. Its close button plays the button sound and
 * then quits the application rather than popping the window.
 */
using UnityEngine;
using UnityEngine.UI;

public class ServerClose : UIBaseWindow {

    GameObject closeBtnGo;
    Text contentText;

    void Awake() {
        closeBtnGo = GameUtility.FindDeepChild(gameObject, "Button-Close").gameObject;
        contentText = GameUtility.FindDeepChild<Text>(gameObject, "Text-Content");

        EventTriggerListener.OnClickAdd(closeBtnGo, OnCloseClick);
    }

    void OnCloseClick() {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        Application.Quit();
    }

    public void SetContent(string content) {
        contentText.text = content;
    }
}
