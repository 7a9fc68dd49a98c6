/*
 * Drives one row of the friends list, which holds either an accepted friend or a pending friend
 * request, depending on FriendData.friend. Init fills in the name, the rank text and icon, and the
 * background. It shows Info and Invite for friends, or Add and Refuse for requests. The click
 * handlers play a sound, and the Invite, Add and Refuse handlers briefly disable their button
 * against repeated clicks. They then send friend actions over the socket manager or open other
 * windows.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendsItem : MonoBehaviour
{
    private FriendData data;

    /// <summary>
    /// Seconds a clicked button stays disabled before DelayTime turns it back on.
    /// </summary>
    public float btnTime = 0.5f;

    /// <summary>
    /// 增加好友颜色
    /// </summary>
    public Color addColor;
    /// <summary>
    /// 好友在线颜色
    /// </summary>
    public Color onlineColor;
    /// <summary>
    /// 好友离线颜色
    /// </summary>
    public Color offlineColor;

    private GameObject infoBtnGo;
    private GameObject inviteBtnGo;
    private GameObject addBtnGo;
    private GameObject refuseBtnGo;

    //好友昵称Text
    private Text nameText;
    //好友状态Text
    private Text stateText;
    //好友背景
    private Image bgImage;
    //段位背景
    private Image grdlvImage;
    /// <summary>
    /// FriendsPanel reads this to sort its rows.
    /// </summary>
    public FriendData FriendData
    {
        get { return data; }
    }

    void Awake()
    {
        infoBtnGo = GameUtility.FindDeepChild(this.gameObject, "Button-Info").gameObject;
        inviteBtnGo = GameUtility.FindDeepChild(this.gameObject, "Button-Invite").gameObject;
        addBtnGo = GameUtility.FindDeepChild(this.gameObject, "Button-Add").gameObject;
        refuseBtnGo = GameUtility.FindDeepChild(this.gameObject, "Button-Refuse").gameObject;

        EventTriggerListener.OnClickAdd(infoBtnGo, OnInfoClick);
        EventTriggerListener.OnClickAdd(inviteBtnGo, OnInviteClick);
        EventTriggerListener.OnClickAdd(addBtnGo, OnAddClick);
        EventTriggerListener.OnClickAdd(refuseBtnGo, OnRefuseClick);

        nameText = GameUtility.FindDeepChild<Text>(this.gameObject, "Text-Name");
        stateText = GameUtility.FindDeepChild<Text>(this.gameObject, "Text-grdLvDis");

        bgImage = GameUtility.FindDeepChild<Image>(this.gameObject, "FriendsItemPanel");

        grdlvImage = GameUtility.FindDeepChild<Image>(this.gameObject, "grdlvImage");

    }
    /// <summary>
    /// Can be called again on the same row with other data, since FriendsPanel reuses rows.
    /// </summary>
    public void Init(FriendData fd)
    {
        data = fd;

        nameText.text = data.name;


        // Requests use the add background; friends use one picked by their state.
        if (!data.friend)
        {
            bgImage.sprite = UIResourceManager.GetInstance().GetFriendsItemBgAdd();
        }
        else
        {
            bgImage.sprite = UIResourceManager.GetInstance().GetFriendsItemBg(data.state);
        }
        stateText.text = GamePlayData.GetInstance().GetGradeLvDisByLevel(data.grdlv);
        grdlvImage.sprite = UIResourceManager.GetInstance().GetPlayerGrdLvSpriteByGrdLv(data.grdlv);
        infoBtnGo.SetActive(data.friend);
        inviteBtnGo.SetActive(data.friend);
        addBtnGo.SetActive(!data.friend);
        refuseBtnGo.SetActive(!data.friend);

        inviteBtnGo.transform.GetComponent<Image>().sprite = UIResourceManager.GetInstance().GetInviteBtnSprite(data.state);
        // An offline friend cannot be invited; on a request row the invite button stays enabled
        // but hidden.
        if (data.friend && data.state == FriendState.Offline)
        {
            inviteBtnGo.transform.GetComponent<Button>().enabled = false;
        }
        else
        {
            inviteBtnGo.transform.GetComponent<Button>().enabled = true;
        }
    }

    //查看好友详细数据
    private void OnInfoClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);

        // The callback fills a PlayerInfo from the short keys of the reply and opens the friend
        // panel; it handles only a reply with code 500, and any other code does nothing.
        BrareRa.HttpHelper.GetFriendGameInfo(data.id, r_data =>
        {
            if (r_data.code == 500)
            { // 获得好友游戏数据
                PlayerInfo info = new PlayerInfo();

                info.id = data.id;
                info.nickname = (string)r_data.data["nn"];
                info.level = (int)r_data.data["pl"];
                info.ladder = (int)r_data.data["ll"];
                info.ladderTopRank = (int)r_data.data["lr"];
                info.careerWin = (int)r_data.data["cw"];
                info.careerTotal = (int)r_data.data["ct"];
                info.grdLv = (int)r_data.data["grdLv"];

                UIMainController.GetInstance().Push(UIType.FriendPanel);
                UIWindowManager.GetInstance().GetWindow(UIType.FriendPanel).GetComponent<FriendPanel>().Init(info);
            }
        });
    }

    private void OnInviteClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        var btn = inviteBtnGo.GetComponent<Button>();
        btn.enabled = false;
        // The callback checks for null because the row may be destroyed before the delay ends;
        // Unity's null comparison is true for a destroyed Button.
        GameUtility.GetInstance().DelayTime(btnTime, btn1 => { if (btn1 != null) btn1.enabled = true; }, btn);

        // The invite is not sent here: RaceReady runs the callback once the player has chosen a
        // race, and the callback sends the challenge and replaces RaceReady with the waiting
        // window.
        UIMainController.GetInstance().Push(UIType.RaceReady);

        UIWindowManager.GetInstance().GetWindow(UIType.RaceReady)
            .GetComponent<RaceReady>().
            SetFriendFightCallback(() =>
            {
                KFSocketIOManager.getInstance().sendPromiseFightEvent(GamePlayData.GetInstance().GetPlayerID(), GamePlayData.GetInstance().GetPlayerNickname(), data.id);
                UIMainController.GetInstance().Replace(UIType.FriendsFightRequest);
                UIWindowManager.GetInstance().GetWindow(UIType.FriendsFightRequest).GetComponent<FriendsFightRequest>().Init(data.id, data.name);
            });
    }
    /// <summary>
    /// 是否能增加好友
    /// </summary>
    private void OnAddClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        int totalNum = FriendsManager.defaultManager.GetFriendsTotalNum();
        int friendsLimit = GamePlayData.GetInstance().GetPlayerFriendsLimit();
        // With e.g. 20 friends and a limit of 20, the player gets a tip and nothing is sent.
        if (totalNum >= friendsLimit)
        {//当前好友已达到上限

            UIMainController.GetInstance().Push(UIType.Tip);
            UIWindowManager.GetInstance().GetWindow(UIType.Tip).GetComponent<Tip>().Init("您的好友位已满！", null);
            return;
        }
        else
        {
            var btn = addBtnGo.GetComponent<Button>();
            btn.enabled = false;
            GameUtility.GetInstance().DelayTime(btnTime, btn1 => { if (btn1 != null) btn1.enabled = true; }, btn);

            // Accepting a request sends this player's id and nickname with the requester's id.
            KFSocketIOManager.getInstance().sendArgeeFriendEvent(GamePlayData.GetInstance().GetPlayerID(), GamePlayData.GetInstance().GetPlayerNickname(), data.id);
        }
    }

    private void OnRefuseClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);

        var btn = refuseBtnGo.GetComponent<Button>();
        btn.enabled = false;
        GameUtility.GetInstance().DelayTime(btnTime, btn1 => { if (btn1 != null) btn1.enabled = true; }, btn);

        KFSocketIOManager.getInstance().sendRefuseFriendEvent(GamePlayData.GetInstance().GetPlayerID(),
            GamePlayData.GetInstance().GetPlayerNickname(), data.id);
    }

}
