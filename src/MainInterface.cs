/*
 * Main menu window: Awake caches the menu buttons, badge texts and click overlay by child name,
 * wires click handlers, adapts the layout to the connection type and asks DCConfigParams for
 * remote parameters. The OnWindowEnable and OnWindowEnter overrides refresh player info, grade,
 * announcement, red-dot counts and the novice guide each time the window is shown or returned to.
 * Most buttons play a click sound and push a window through UIMainController, and several first
 * make a server call and push only when the callback's code matches. It also implements the Photon
 * chat listener callbacks. On enable it may push the gift bag panel, using a remotely set
 * probability.
 */
using Ionic.Zlib;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using System.Globalization;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.Chat;

public class MainInterface : UIBaseWindow,IChatClientListener
{
    //本地数据
    private PlayerShow psScript;
    private RollAnnouncement acmScript;

    private GameObject setBtnGo;
    private GameObject cardBtnGo;
    private GameObject storeBtnGo;
    private GameObject friendsBtnGo;
    private GameObject achieveBtnGo;
    private GameObject announcementBtnGo;
    private GameObject adviseBtnGo;
    private GameObject rankBtnGo;
    private GameObject supplyBtnGo;
    private GameObject gameBtnGo;
    private GameObject game2BtnGo;
    private GameObject playerBtnGo;
    private GameObject raceBtnGo;
    private GameObject exploreBtnGo;
    private GameObject giftBag;
    private Image outClickImage;
    private GameObject grdBtn;
    private Text grdText;
    

    private Text cardUpgTipText;
    private Text cardNewTipText;
    private Text supplyTipText;
    private Text friendsTipText;

    /// <summary>
    /// Threshold for showGiftBag: the panel opens only when a random value in [0,1] exceeds it, so
    /// 0.5 opens it about half the time and 0.8 about a fifth of the time; testParm overwrites it
    /// from a remote parameter.
    /// </summary>
    private float giftbagProbability = 0.5f;//默认50%概率显示礼包
    //Photon聊天
    ChatClient chatClient;
    #region Unity Method
    /// <summary>
    /// Child lookups use exact names, so renaming any of these objects in the hierarchy breaks this
    /// window; onlineParm runs after the lookups because it moves and hides the buttons found here.
    /// </summary>
    void Awake()
    {
        // Turns off Unity's default logger for the whole app, not just this window, so Debug.Log
        // calls routed through it print nothing from here on.
        UnityEngine.Debug.logger.logEnabled = false;

        psScript = GameUtility.FindDeepChild<PlayerShow>(this.gameObject, "PlayerShow");
        acmScript = GameUtility.FindDeepChild<RollAnnouncement>(this.gameObject, "Announcement");

        setBtnGo = GameUtility.FindDeepChild(this.gameObject, "Button-Set").gameObject;
        cardBtnGo = GameUtility.FindDeepChild(this.gameObject, "Button-Card").gameObject;
        storeBtnGo = GameUtility.FindDeepChild(this.gameObject, "Button-Store").gameObject;
        friendsBtnGo = GameUtility.FindDeepChild(this.gameObject, "Button-Friends").gameObject;
        achieveBtnGo = GameUtility.FindDeepChild(this.gameObject, "Button-Achieve").gameObject;
        announcementBtnGo = GameUtility.FindDeepChild(this.gameObject, "Button-Announcement").gameObject;
        adviseBtnGo = GameUtility.FindDeepChild(this.gameObject, "Button-Advise").gameObject;
        rankBtnGo = GameUtility.FindDeepChild(this.gameObject, "Button-Rank").gameObject;
        supplyBtnGo = GameUtility.FindDeepChild(this.gameObject, "Button-Supply").gameObject;
        gameBtnGo = GameUtility.FindDeepChild(this.gameObject, "Button-Game").gameObject;
        game2BtnGo = GameUtility.FindDeepChild(this.gameObject, "Button-Game2").gameObject;
        playerBtnGo = GameUtility.FindDeepChild(this.gameObject, "Button-Player").gameObject;
        raceBtnGo= GameUtility.FindDeepChild(this.gameObject, "Button-Race").gameObject;
        exploreBtnGo = GameUtility.FindDeepChild(this.gameObject, "Button-Explore").gameObject;
        grdBtn= GameUtility.FindDeepChild(this.gameObject, "Button-Grd").gameObject;
        giftBag= GameUtility.FindDeepChild(this.gameObject, "GiftBag").gameObject;

        EventTriggerListener.OnClickAdd(setBtnGo, OnSetClick);
        EventTriggerListener.OnClickAdd(cardBtnGo, OnCardClick);
        EventTriggerListener.OnClickAdd(storeBtnGo, OnStoreClick);
        EventTriggerListener.OnClickAdd(friendsBtnGo, OnFriendsClick);
        EventTriggerListener.OnClickAdd(achieveBtnGo, OnAchieveClick);
        EventTriggerListener.OnClickAdd(announcementBtnGo, OnAnnouncementClick);
        EventTriggerListener.OnClickAdd(adviseBtnGo, OnAdviseClick);
        EventTriggerListener.OnClickAdd(rankBtnGo, OnRankClick);
        EventTriggerListener.OnClickAdd(supplyBtnGo, OnSupplyClick);
        EventTriggerListener.OnClickAdd(gameBtnGo, OnGameClick);
        EventTriggerListener.OnClickAdd(game2BtnGo, OnGame2Click);
        EventTriggerListener.OnClickAdd(playerBtnGo, OnPlayerClick);
        EventTriggerListener.OnClickAdd(raceBtnGo, OnRaceClick);
        EventTriggerListener.OnClickAdd(exploreBtnGo, OnExploreClick);
        EventTriggerListener.OnClickAdd(grdBtn, OnGradeLvClick);
        // The gift bag assigns onClick directly with a (GameObject, int) handler instead of using
        // OnClickAdd, so this replaces any handler already on that listener.
        EventTriggerListener.Get(giftBag).onClick = OnGiftBagClick;

        cardUpgTipText = GameUtility.FindDeepChild<Text>(this.gameObject, "Text-CardUpgTip");
        cardNewTipText = GameUtility.FindDeepChild<Text>(this.gameObject, "Text-CardNewTip");
        supplyTipText = GameUtility.FindDeepChild<Text>(this.gameObject, "Text-SupplyTip");
        friendsTipText = GameUtility.FindDeepChild<Text>(this.gameObject, "Text-FriendsTip");
        grdText= GameUtility.FindDeepChild<Text>(this.gameObject, "gradeText");
        outClickImage = GameUtility.FindDeepChild<Image>(this.gameObject, "outClickTarget");
        // Applies the connection-type layout once at creation; OnEnable repeats it each time the
        // window is shown.
        onlineParm();
        // The string passed here matches testParm's name, so renaming one without the other breaks
        // the update callback; update() then requests the current values.
        DCConfigParams.setUpdateCallBack(name, "testParm");
        DCConfigParams.update();
    }
    /// <summary>
    /// Logs the click with the analytics helper and pushes the gift bag panel whatever the
    /// probability used in showGiftBag.
    /// </summary>
    void OnGiftBagClick(GameObject go, int index) {
        //显示礼物界面
        DataAnalysisHelper.intoScene("礼包点击");
        UIMainController.GetInstance().Push(UIType.GiftBagPanelGo);
    }
    /// <summary>
    /// Reads the remote "ShowGitfbag" value with "0.5" as fallback and parses it with the invariant
    /// culture, so "0.5" means one half even on locales with a decimal comma; a non-numeric value
    /// makes Convert.ToSingle throw.
    /// </summary>
    public void testParm(string msg)
    {
        //响应动态配置参数更新消息.配置参数更新后返回数据
        string probability = DCConfigParams.getParameterString("ShowGitfbag", "0.5");
        giftbagProbability = Convert.ToSingle(probability, CultureInfo.InvariantCulture);
    }
    /// <summary>
    /// With "TCP" it hides the rank and second game buttons and moves achievement, advise and
    /// announcement to fixed positions 80 units apart to close the gap; with "UDP" it only shows
    /// the second game button; any other value leaves the layout unchanged.
    /// </summary>
    void onlineParm() {
        switch (GamePlayData.GetInstance().getPhoton_c())
        {
            case ("TCP"):
                rankBtnGo.SetActive(false);
                achieveBtnGo.GetComponent<RectTransform>().anchoredPosition=new Vector2(-286,47);
                adviseBtnGo.GetComponent<RectTransform>().anchoredPosition = new Vector2(-206, 47);
                announcementBtnGo.GetComponent<RectTransform>().anchoredPosition = new Vector2(-126, 47);
                game2BtnGo.SetActive(false);
                break;
            case ("UDP"):
                game2BtnGo.SetActive(true);
                break;
            default:
                break;
        }
    }
    void OnEnable()
    {
        RegisterEvent();
        onlineParm();
        // Waits half a second before the gift bag check; Invoke finds the method by its string
        // name, so the name must stay in step with showGiftBag.
        Invoke("showGiftBag", 0.5f);
    }

    /// <summary>
    /// All three conditions must hold: the roll beats the threshold, JalnoBexManager's game-end
    /// jump flag is set, and no novice guide is pending. Example: threshold 0.5, roll 0.73, flag
    /// set, no guide, and the panel is pushed; a roll of 0.31 pushes nothing.
    /// </summary>
    void showGiftBag() {
        float random= UnityEngine.Random.Range(0f, 1f);
        if (random > giftbagProbability && JalnoBexManager.defaultManager.isGameEndJump && !GamePlayData.GetInstance().IsNeedGuide()) {
            UIMainController.GetInstance().Push(UIType.GiftBagPanelGo);
        }
    }
    /// <summary>
    /// Paired with RegisterEvent in OnEnable so a hidden window stops reacting to friend list
    /// updates.
    /// </summary>
    void OnDisable()
    {
        UnRegisterEvent();
    }
    #endregion

    #region Window Method
    /// <summary>
    /// Called from OnWindowEnable; hides the click overlay first, which GuideManag may show again
    /// afterwards.
    /// </summary>
    private void Init()
    {
        outClickImage.gameObject.SetActive(false);
        //===================================================
        //本地玩家数据
        psScript.Init();

        //等级段位控制
        GamePlayData.GetInstance().CheckUpDateGrade();

        //控制段位按键图标刷新
        grdBtn.GetComponent<Image>().sprite = UIResourceManager.GetInstance().
            GetPlayerGrdLvSpriteByGrdLv(GamePlayData.GetInstance().GetPlayerGrdLv());

        //控制段位按键文字刷新
        grdText.text = GamePlayData.GetInstance().GetGradeLvDisByLevel(GamePlayData.GetInstance().GetPlayerGrdLv());
        //===================================================
        //公告数据
        acmScript.SetAnnouncement(GamePlayData.GetInstance().GetAnnouncementData());
        // Start is called directly after SetAnnouncement, so the rolling text restarts with the
        // latest data each time the window is enabled.
        acmScript.Start();
        //===================================================
        //不同功能模块提示信息
        UpdateCardUpgNum();
        // Order matters: UpdateCardNewNum hides the upgrade badge whenever new cards exist, so
        // running it second lets the new-card badge win; e.g. 2 upgradable and 1 new shows only
        // the "1" new badge.
        UpdateCardNewNum();
        UpdateSupplyNum();
        UpdateFriendsNum();
        //===================================================
        AudioManager.defaultManager.PlayBackgroudMusic(MusicType.UI);
    }

    //聊天接口 必须实现

    public void OnGetMessages(string channelName, string[] senders, object[] messages)
    {
        // Pairs senders[i] with messages[i] in one log line, so messages must have at least as
        // many entries as senders; senders {a,b} with messages {x,y} give "a=x, b=y, ".
        string msgs = string.Empty;
        for (int i = 0; i < senders.Length; i++)
        {
            msgs = msgs + senders[i] + "=" + messages[i] + ", ";
        }
        Debug.Log("OnGetMessages: " + channelName + "(" + senders.Length + ") > " + msgs);
    }
    public void OnPrivateMessage(string sender, object message, string channelName)
    {
        // Looks up the private channel by the given name and logs every message it holds, not only
        // the one just received.
        ChatChannel channel = this.chatClient.PrivateChannels[channelName];
        foreach (object m in channel.Messages)
        {
            Debug.Log(m);
        }
    }

    public void OnStatusUpdate(string user, int status, bool gotMessage, object message)
    {
        Debug.Log("Status change for: " + user + " to: " + status);

    }

    /// <summary>
    /// Subscribes to channelA and channelB and calls Service once; OnSubscribed then publishes a
    /// fixed text to channelA.
    /// </summary>
    public  void OnConnected()
    {
        Debug.Log("Status OnConnected");
        this.chatClient.Subscribe(new string[] {"channelA", "channelB"});
        this.chatClient.Service();
    }

    public void OnDisconnected()
    {

    }

    public void DebugReturn(DebugLevel level, string message)
    {
        Debug.Log("Status change for: " + level + " to: " + message);
    }

    public void OnUnsubscribed(string[] channels)
    {

    }

    public   void OnSubscribed(string[] channels, bool[] results)
    {
        Debug.Log("sendmessageeee");
        // Publishes each time a subscription result arrives, whatever the results array reports.
        this.chatClient.PublishMessage("channelA", "So Long, and Thanks for All the Fish!");
    }

    public void OnChatStateChange(ChatState state)
    {
    }

    /// <summary>
    /// Every badge updater follows one rule: a count of zero hides the badge's parent object, and
    /// any other count shows it with the number.
    /// </summary>
    private void UpdateCardUpgNum()
    {
        int num = GamePlayData.GetInstance().GetCardCanUpgNum();
        if (num == 0)
        {
            cardUpgTipText.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            cardUpgTipText.transform.parent.gameObject.SetActive(true);
            cardUpgTipText.text = num.ToString();
        }
    }
    private void UpdateCardNewNum()
    {
        int num = GamePlayData.GetInstance().GetCardNewNum();
        if (num == 0)
        {
            cardNewTipText.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            cardNewTipText.transform.parent.gameObject.SetActive(true);
            cardNewTipText.text = num.ToString();
            // New cards take priority: when any exist, the upgrade badge is hidden even if
            // upgrades are available.
            cardUpgTipText.transform.parent.gameObject.SetActive(false);
        }
    }
    private void UpdateSupplyNum()
    {
        int num = GamePlayData.GetInstance().GetHaveSupplyNum();
        if (num == 0)
        {
            supplyTipText.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            supplyTipText.transform.parent.gameObject.SetActive(true);
            supplyTipText.text = num.ToString();
        }
    }
    private void UpdateFriendsNum()
    {
        // The friend request count comes from FriendsManager rather than GamePlayData; this
        // updater also runs on the friends-list update event.
        int num = FriendsManager.defaultManager.GetFriendsRequestNum();
        if (num == 0)
        {
            friendsTipText.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            friendsTipText.transform.parent.gameObject.SetActive(true);
            friendsTipText.text = num.ToString();
        }
    }

    private void UpdateUnlockTip()
    {
    }

    /// <summary>
    /// Shop opens at once; Friends first fetches the friend list and opens only when the callback
    /// reports code 500; any other type is ignored.
    /// </summary>
    public void LevelLimitTips(UIType type)
    {
        switch (type)
        {
            case UIType.Shop:
                UIMainController.GetInstance().Push(type);
                break;
            case UIType.Friends:
                FriendsManager.defaultManager.GetFriends((r_data) =>
                {
                    if (r_data.code == 500)
                    {
                        UIMainController.GetInstance().Push(type);
                    }
                }, true);
                break;
        }
    }
    #endregion

    #region Button Method
    /// <summary>
    /// After pushing Settings, calls ShowBanner with true for "TCP" and with false for "UDP" or any
    /// other value.
    /// </summary>
    public void OnSetClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        UIMainController.GetInstance().Push(UIType.Set);
        switch (GamePlayData.GetInstance().getPhoton_c()) {
            case ("TCP"):
                MDAdsManager._instance.ShowBanner(true);
                break;
            case ("UDP"):
                MDAdsManager._instance.ShowBanner(false);
                break;
            default:
                MDAdsManager._instance.ShowBanner(false);
                break;
        }

    }
    /// <summary>
    /// The card bag opens only after the login check returns code 507, and any other code leaves
    /// the menu as it is; the supply, player and race buttons follow the same pattern.
    /// </summary>
    public void OnCardClick()
    {
        DataAnalysisHelper.intoScene("我的收藏");
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        BrareRa.HttpHelper.QueryLoginIsValid((r_data) =>
        {
            if (r_data.code == 507)
            {
                UIMainController.GetInstance().Push(UIType.CardBag);
            }
        });
    }
    public void OnStoreClick()
    {
        DataAnalysisHelper.intoScene("商店");
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        UIMainController.GetInstance().Push(UIType.Shop);
        // During guide steps 1 and 4 the Shop window, fetched from the window manager after the
        // push, is filtered to cards.
        if(GamePlayData.GetInstance().IsNeedGuide())
        {
            if(GamePlayData.GetInstance().GetNoviceGuideId() == 1 || GamePlayData.GetInstance().GetNoviceGuideId() == 4)
            {
                UIWindowManager.GetInstance().GetWindow(UIType.Shop).GetComponent<Shop>().SetFilter(ShopItemType.Card);
            }
        }
    }
    public void OnFriendsClick()
    {
        DataAnalysisHelper.intoScene("好友");
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        LevelLimitTips(UIType.Friends);
    }
    public void OnAchieveClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        // Achievements are refreshed from the server first and shown only on code 500.
        BrareRa.HttpHelper.AchievementItemUpdate((r_data) =>
        {
            if (r_data.code == 500)
            {
                UIMainController.GetInstance().Push(UIType.Achievement);
            }
        });
        
    }
    public void OnRankClick()
    {
        DataAnalysisHelper.intoScene("排行");
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        UIMainController.GetInstance().Push(UIType.Rank);
    }
    public void OnSupplyClick()
    {
        DataAnalysisHelper.intoScene("战利品");
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        BrareRa.HttpHelper.QueryLoginIsValid((r_data) =>
        {
            if (r_data.code == 507)
            {
                UIMainController.GetInstance().Push(UIType.Supply);
            }
        });
    }
    public void OnGameClick()
    {
        DataAnalysisHelper.intoScene("连线对战");
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        UIMainController.GetInstance().Push(UIType.GameModeReady);
    }
    /// <summary>
    /// Shows a tip window whose callback pops it again; unlike the other buttons it plays no click
    /// sound.
    /// </summary>
    public void OnGame2Click() {
        UIMainController.GetInstance().Push(UIType.Tip);
        UIWindowManager.GetInstance().GetWindow(UIType.Tip).GetComponent<Tip>().Init("暂未开放", () => {
            UIMainController.GetInstance().Pop();
        });
    }

    public void OnPlayerClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        BrareRa.HttpHelper.QueryLoginIsValid((r_data) =>
        {
            if (r_data.code == 507)
            {
                UIMainController.GetInstance().Push(UIType.PlayerPanel);
            }
        });
    }

    public void OnRaceClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        BrareRa.HttpHelper.QueryLoginIsValid((r_data) =>
        {
            if (r_data.code == 507)
            {
                UIMainController.GetInstance().Push(UIType.RaceReady);
            }
        });
    }

    private void OnAnnouncementClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        UIMainController.GetInstance().Push(UIType.Announcement);
    }

    private void OnAdviseClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        UIMainController.GetInstance().Push(UIType.Advise);
    }
    private void OnGradeLvClick() {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        UIMainController.GetInstance().Push(UIType.GradeLvImg);
    }
    /// <summary>
    /// Sets explore mode, then gathers the ids of stars that GamePlayData marks for refresh.
    /// Example: five stars with two flagged sends those two ids to ReloadGalaxyData and pushes
    /// Explore only on code 301; with none flagged, Explore opens at once without a request.
    /// </summary>
    private void OnExploreClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        GamePlayData.GetInstance().SetSelecGameMode(GameMode.Explore);
        List<int> idNeedUpdateList = new List<int>();
        GalaxyData galaxyData = GamePlayData.GetInstance().GetPlayerGalaxyData();
        for (int i = 0; i < galaxyData.starDataList.Count; ++i)
        {
            StarData starData = galaxyData.starDataList[i];
            if (GamePlayData.GetInstance().GetUpdateStarDataEnable(starData)) {
                idNeedUpdateList.Add(starData.id);
            }
        }
        if (idNeedUpdateList.Count > 0)
        {
            BrareRa.HttpHelper.ReloadGalaxyData(idNeedUpdateList, (r_data) =>
            {
                if (r_data.code == 301)
                {
                    UIMainController.GetInstance().Push(UIType.Explore);
                }
            });
        }
        else
        {
            UIMainController.GetInstance().Push(UIType.Explore);
        }
    }
    #endregion

    /// <summary>
    /// Full refresh through Init, then UpdateUnlockTip after 0.5 s; the guide is checked here only
    /// when LoadingOnce.IsCreateGuide is set, whereas OnWindowEnter always checks it.
    /// </summary>
    public override void OnWindowEnable()
    {
        Init();

        Debug.Log("OnWindowEnalbe");
        GameUtility.GetInstance().DelayTime(0.5f, UpdateUnlockTip);
        if (LoadingOnce.IsCreateGuide)
        {
            IsNeedGuide();
            GuideManag();
        }
    }

    public override void OnWindowDisable()
    {

    }
    
    /// <summary>
    /// Lighter refresh than OnWindowEnable: recounts the badges, re-checks the guide, resumes the
    /// announcement paused in OnWindowExit and restarts the UI music.
    /// </summary>
    public override void OnWindowEnter()
    {
        UpdateCardUpgNum();
        UpdateCardNewNum();
        UpdateSupplyNum();
        UpdateFriendsNum();
        IsNeedGuide();
        GuideManag();
        acmScript.Resume();
        AudioManager.defaultManager.PlayBackgroudMusic(MusicType.UI);
        
    }
    /// <summary>
    /// The outer test passes when no guide exists and one is needed, or when career wins are
    /// exactly 4. Guide id 9 turns on SpecialGuide, which alone is enough to create the guide.
    /// Example: 4 wins, no guide needed, id 9, so SpecialGuide is set and a guide is instantiated;
    /// the same with id 3 creates nothing unless SpecialGuide was already true.
    /// </summary>
    void IsNeedGuide() {
        if ((!NoviceGuide.isCreate && GamePlayData.GetInstance().IsNeedGuide())
            || (GamePlayData.GetInstance().GetPlayerCareerWin() == 4))
        {
            if (GamePlayData.GetInstance().GetNoviceGuideId() == 9)
            {
                GamePlayData.GetInstance().SpecialGuide = true;
            }
            // Both branches check NoviceGuide.isCreate, so calling this again while a guide
            // exists creates no second guide object.
            if (!NoviceGuide.isCreate && (GamePlayData.GetInstance().SpecialGuide || GamePlayData.GetInstance().IsNeedGuide()))
            {

                GameObject guide = GameObject.Instantiate(UIResourceManager.GetInstance().GetNoviceGuide()) as GameObject;
                guide.SetActive(true);

            }
        }
    }
    /// <summary>
    /// Shows the outClickTarget overlay, then after 0.01 s points a guide panel at the button for
    /// the current step: 0 or 3 the game button, 1 or 4 the store, 2 or 5 the card button, 6 the
    /// game button again; any other id creates no panel. The overlay is hidden again in every case
    /// once the delayed callback runs. The window's grandparent transform is passed as the first
    /// argument.
    /// </summary>
    void GuideManag() {
        if (GamePlayData.GetInstance().IsNeedGuide())
        {
            outClickImage.gameObject.SetActive(true);
            GameUtility.GetInstance().DelayTime(0.01f, () =>
            {
                if (GamePlayData.GetInstance().GetNoviceGuideId() == 0
                   || GamePlayData.GetInstance().GetNoviceGuideId() == 3)
                {
                    NoviceGuide.instance.CreateGuidePanel(this.transform.parent.parent,
                         this.transform, this.gameBtnGo, null, false, true, true);
                }
                else if (GamePlayData.GetInstance().GetNoviceGuideId() == 1
                        || GamePlayData.GetInstance().GetNoviceGuideId() == 4)
                {
                    NoviceGuide.instance.CreateGuidePanel(this.transform.parent.parent,
                         this.transform, this.storeBtnGo, null, false, true, true);
                }
                else if (GamePlayData.GetInstance().GetNoviceGuideId() == 5
                        || GamePlayData.GetInstance().GetNoviceGuideId() == 2)
                {
                    NoviceGuide.instance.CreateGuidePanel(this.transform.parent.parent,
                        this.transform, this.cardBtnGo, null, false, true, true);
                }
                else if (GamePlayData.GetInstance().GetNoviceGuideId() == 6)
                {
                    NoviceGuide.instance.CreateGuidePanel(this.transform.parent.parent,
                        this.transform, this.gameBtnGo, null, false, true, true);
                    // For step 6 the guide panel image stops catching raycasts, so clicks reach
                    // what lies beneath it.
                    NoviceGuide.instance.guidePanelImage.raycastTarget = false;
                }
                outClickImage.gameObject.SetActive(false);
            });
        }
    }
    /// <summary>
    /// Pauses the rolling announcement and, while a guide is pending, clears the guide state with
    /// ClearGuideBackAll.
    /// </summary>
    public override void OnWindowExit()
    {
        acmScript.Pause();
        if (GamePlayData.GetInstance().IsNeedGuide())
        {
            GamePlayData.GetInstance().ClearGuideBackAll();
        }
    }
    #region Event
    /// <summary>
    /// UnRegisterEvent removes the same handler for the same event name, and OnEnable and OnDisable
    /// keep the two calls paired.
    /// </summary>
    public void RegisterEvent()
    {
        EventDispatcher.GetInstance().MainEventManager.AddEventListener(
            "event_friendslist_update", OnFriendsListUpdate);
    }
    public void UnRegisterEvent()
    {
        EventDispatcher.GetInstance().MainEventManager.RemoveEventListener(
            "event_friendslist_update", OnFriendsListUpdate);
    }
    public void OnFriendsListUpdate()
    {
        UpdateFriendsNum();
    }
    #endregion
    /// <summary>
    /// On Android only, the back key (Escape) opens the quit dialog, and only when UIMainController
    /// reports MainInterface as the current UI.
    /// </summary>
    void Update()
    {
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            if (UIMainController.GetInstance().GetCurrentUI() == UIType.MainInterface)
            {
                UIMainController.GetInstance().Push(UIType.QuitGame);
            }
        }
    }
}
