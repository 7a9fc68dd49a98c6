/*
 * Shows the waiting popup for a challenge this player sent to a friend, and turns it into a result
 * message when the friend refuses. Init stores the friend, writes the waiting text and shows only
 * the cancel button. OnInviteRefuse hides cancel, shows close and words the message by the refusal
 * code. As in the invite popup, enabling and disabling the window toggles a blur on the front UI
 * camera.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendsFightRequest : UIBaseWindow
{
    private GameObject closeBtnGo;
    private GameObject cancleBtnGo;

    private Text titleText;

    private int friendID;
    private string friendName;

    private bool timerEnable;
    //倒计时
    private float timeCurrent;
    GameObject cameraFrontGo;
    void Awake()
    {
        closeBtnGo = GameUtility.FindDeepChild(this.gameObject, "Button-Close").gameObject;
        cancleBtnGo = GameUtility.FindDeepChild(this.gameObject, "Button-Cancle").gameObject;

        EventTriggerListener.OnClickAdd(closeBtnGo, OnCloseClick);
        EventTriggerListener.OnClickAdd(cancleBtnGo, OnCancleClick);

        cameraFrontGo = GameObject.Find("UI/CameraFront");

        titleText = GameUtility.FindDeepChild<Text>(this.gameObject, "Text-Title");
    }

    public void Init(int id, string name)
    {
        this.friendID = id;
        this.friendName = name;

        closeBtnGo.SetActive(false);
        cancleBtnGo.SetActive(true);

        // Sets the game mode to friend battle as soon as the request is shown.
        GamePlayData.GetInstance().SetSelecGameMode(GameMode.Friend);

        titleText.text = "你正在等待<color=#00ff41ff>" +
                         friendName + "</color>" +
                         "\n响应你的挑战";
    }

    private void OnCancleClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        // The window is popped before the cancel is sent; the friend id comes from the socket
        // layer's stored challenge data, not from the friendID field set in Init.
        UIMainController.GetInstance().Pop();

        KFSocketIOManager.getInstance().sendCancelPromiseFight(GamePlayData.GetInstance().GetPlayerID(),
            GamePlayData.GetInstance().GetPlayerNickname(),
             KFSocketData.getInstance().getPromiseFightData().getFriendId());
    }

    private void OnCloseClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        UIMainController.GetInstance().Pop();
    }

    /// <summary>
    /// 好友拒绝了对战请求
    /// </summary>
    /// <param name="code"></param>
    public void OnInviteRefuse(RefusePromiseFightCode code)
    {
        // Swaps the buttons so the player can only close the finished request.
        timerEnable = false;
        closeBtnGo.SetActive(true);
        cancleBtnGo.SetActive(false);

        // Each known code gets its own line; the UNKNOW text has no line break, and any other code
        // clears the title.
        switch (code)
        {
            case RefusePromiseFightCode.INTIATIVEREFUSE:
                titleText.text = "您的好友<color=#00ff41ff>" + friendName + "</color>" + "\n拒绝了您的约战邀请";
                break;
            case RefusePromiseFightCode.ISFIGHTING:
                titleText.text = "您的好友<color=#00ff41ff>" + friendName + "</color>" + "\n正在对战中";
                break;
            case RefusePromiseFightCode.OFFLINE:
                titleText.text = "您的好友<color=#00ff41ff>" + friendName + "</color>" + "\n已下线";
                break;
            case RefusePromiseFightCode.UNKNOW:
                titleText.text = "您的好友<color=#00ff41ff>" + friendName + "</color>" + "拒绝了您的约战邀请";
                break;
            default:
                titleText.text = string.Empty;
                break;
        }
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
        if (cameraFrontGo != null)
        {
            cameraFrontGo.GetComponent<BlurBehind>().enabled = false;
        }
    }

}
