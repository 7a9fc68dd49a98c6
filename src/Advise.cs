/*
 * A window with only a close button. A click plays the button sound and pops the window, and the
 * BlurBehind on UI/CameraFront is turned on while this object is enabled and turned off on
 * disable.
 */
using UnityEngine;
using UnityEngine.UI;

public class Advise: UIBaseWindow
{
    private GameObject closeBtnGo;
    private GameObject cameraFrontGo;

    void Awake()
    {
        closeBtnGo = GameUtility.FindDeepChild(this.gameObject, "Button-Close").gameObject;
        cameraFrontGo = GameObject.Find("UI/CameraFront");

        EventTriggerListener.OnClickAdd(closeBtnGo, OnCloseClick);
    }

    void OnCloseClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        UIMainController.GetInstance().Pop();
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
        // The null check covers a disable that runs after the camera object is gone.
        if (cameraFrontGo != null) cameraFrontGo.GetComponent<BlurBehind>().enabled = false;
    }
}
