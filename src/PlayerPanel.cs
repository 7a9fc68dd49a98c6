/*
 * Displays the local player's own profile across two tabbed panels, reading every value from the
 * GamePlayData singleton rather than from a passed object. Awake caches the widgets and hooks up
 * the toggles and buttons. OnWindowEnable, the base class hook, runs Init to fill the panels and
 * to decide which binding buttons are visible. While the panel is enabled, it listens on the main
 * event manager for binding and nickname events and updates the buttons or name in place. It
 * removes those listeners on disable, so repeated enable cycles do not stack them, and the same
 * enable and disable pair turns camera blur on and off.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class PlayerPanel : UIBaseWindow, IEventListener
{

    private GameObject nicknameBtnGo;
    private GameObject bindingphoneBtnGo;
    private GameObject bindingaccountBtnGo;
    private GameObject closeBtnGo;
    private GameObject cameraFrontGo;

    private GameObject infoPanel;
    private GameObject dataPanel;

    private Image imageWinSlider;
    private Image iamgeSliderFill;
    private Text gradeWinAllTips;

    private Toggle infoToggle;
    private Toggle dataToggle;

    private Image gradeLvSp;
    private Text gradeLvText;
    private Text nameText;
    private Text levelText;
    private Text levelExpText;
    private Text ladderText;
    private Text ladderExpText;
    private Text ladderRecord;
    private Text winTotalText;
    private Text allAttackTimes;//总战斗场数
    private Text PlayerIdTxt;
    private Text ladderTitle;//天梯积分/传说排名标题
    private Slider levelSlider;

    private GrdLvStrut grdLvStruct;

    public Color idColor = Color.white;

    private void Awake()
    {
        nicknameBtnGo = GameUtility.FindDeepChild(gameObject, "Button-Nickname").gameObject;
        bindingphoneBtnGo = GameUtility.FindDeepChild(gameObject, "Button-BindingPhone").gameObject;
        bindingaccountBtnGo = GameUtility.FindDeepChild(gameObject, "Button-BindingAccount").gameObject;
        closeBtnGo = GameUtility.FindDeepChild(gameObject, "Button-Close").gameObject;
        // Found by an absolute scene path rather than under this panel; OnEnter uses it without a
        // null check.
        cameraFrontGo = GameObject.Find("UI/CameraFront");

        nameText = GameUtility.FindDeepChild<Text>(gameObject, "Text-Nickname");
        levelText = GameUtility.FindDeepChild<Text>(gameObject, "Text-Level");
        levelExpText = GameUtility.FindDeepChild<Text>(gameObject, "Text-LevelExp");
        ladderText = GameUtility.FindDeepChild<Text>(gameObject, "Text-LadderLevel");
        ladderExpText = GameUtility.FindDeepChild<Text>(gameObject, "Text-LadderExp");
        ladderRecord = GameUtility.FindDeepChild<Text>(gameObject, "Text-LadderRecord");
        winTotalText = GameUtility.FindDeepChild<Text>(gameObject, "Text-WinTotal");
        ladderTitle = GameUtility.FindDeepChild<Text>(gameObject, "Text-LadderTitle");
        PlayerIdTxt = GameUtility.FindDeepChild<Text>(gameObject, "PlayerID-Text");
        allAttackTimes = GameUtility.FindDeepChild<Text>(gameObject, "AttackTimes-Text");

        infoToggle = GameUtility.FindDeepChild<Toggle>(gameObject, "Toggle_Playerinfo");
        dataToggle = GameUtility.FindDeepChild<Toggle>(gameObject, "Toggle_Gameinfo");

        infoPanel = GameUtility.FindDeepChild(gameObject, "PlayerInfo").gameObject;
        dataPanel = GameUtility.FindDeepChild(gameObject, "GameData").gameObject;

        gradeLvSp = GameUtility.FindDeepChild<Image>(gameObject, "Gradeicon");
        gradeLvText = GameUtility.FindDeepChild<Text>(gameObject, "GradeName");

        // Each toggle controls only its own panel, and nothing here makes the two exclusive, so
        // Init sets both values explicitly.
        infoToggle.onValueChanged.AddListener(OnChooseInfoToggle);
        dataToggle.onValueChanged.AddListener(OnChooseDataToggle);

        imageWinSlider = GameUtility.FindDeepChild<Image>(gameObject, "imageWinSlider");
        // The fill image is searched for under the slider image rather than under the whole panel.
        iamgeSliderFill = GameUtility.FindDeepChild<Image>(imageWinSlider.gameObject, "iamgeSliderFill");

        gradeWinAllTips = GameUtility.FindDeepChild<Text>(gameObject, "gradeWinAllTips");
        levelSlider = GameUtility.FindDeepChild<Slider>(gameObject, "Slider-Level");

        EventTriggerListener.OnClickAdd(bindingphoneBtnGo, OnBindingPhoneClick);
        EventTriggerListener.OnClickAdd(nicknameBtnGo, OnNicknameClick);
        EventTriggerListener.OnClickAdd(bindingaccountBtnGo, OnBindingAccoutClick);
        EventTriggerListener.OnClickAdd(closeBtnGo, OnCloseClick);
    }

    //这两个函数绑定玩家界面两个toggle ，执行toggle切换功能
    private void OnChooseInfoToggle(bool isOn)
    {
        if (isOn)
        {
            // Child 0 of the toggle is hidden while the toggle is on and shown while it is off,
            // the opposite of its panel.
            infoToggle.transform.GetChild(0).gameObject.SetActive(false);
            infoPanel.gameObject.SetActive(true);
        }
        else
        {
            infoToggle.transform.GetChild(0).gameObject.SetActive(true);
            infoPanel.gameObject.SetActive(false);
        }
    }
    private void OnChooseDataToggle(bool isOn)
    {
        if (isOn)
        {
            dataToggle.transform.GetChild(0).gameObject.SetActive(false);
            dataPanel.gameObject.SetActive(true);
        }
        else
        {
            dataToggle.transform.GetChild(0).gameObject.SetActive(true);
            dataPanel.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 界面初始化 把数据显示到界面上
    /// </summary>
    private void Init()
    {
        // Setting isOn raises onValueChanged only when the value actually changes, so panel
        // visibility follows the callbacks above only on a change.
        infoToggle.isOn = true;
        dataToggle.isOn = false;

        int ladder = GamePlayData.GetInstance().GetPlayerLadder();
        int grdLv = GamePlayData.GetInstance().GetPlayerGrdLv();
        // The grade data is fetched here, and its levelDis supplies the grade name shown beside
        // the icon.
        grdLvStruct = GamePlayData.GetInstance().GetGradeLvStrutByLevel(grdLv);//根据当前军阶获取升级军阶所需的数据
        gradeLvSp.sprite = UIResourceManager.GetInstance().GetPlayerGrdLvSpriteByGrdLv(grdLv);
        gradeLvText.text = grdLvStruct.levelDis;//玩家的当前军阶

        nameText.text = GamePlayData.GetInstance().GetPlayerNickname();
        // Called after the text is set, so the label width and the edit button position match the
        // new name.
        RegexCheck(nameText.text);
        levelText.text = GamePlayData.GetInstance().GetPlayerLevel().ToString();//玩家的等级
        levelExpText.text = GamePlayData.GetInstance().GetPlayerLevelExp() + " / " + GamePlayData.GetInstance().GetPlayerLevelExpFull();
        // Multiplying by 1.0f makes this a float division: 150 of 600 gives 0.25, where integer
        // division would give 0.
        levelSlider.value = GamePlayData.GetInstance().GetPlayerLevelExp() * 1.0f / GamePlayData.GetInstance().GetPlayerLevelExpFull();
        // Level 30 overrides the ratio and text computed above with a full bar and a fixed label,
        // so this check must come after them.
        if (GamePlayData.GetInstance().GetPlayerLevel() == 30)
        {
            levelSlider.value = 1.0f;
            levelExpText.text = "已满级";
        }
        PlayerIdTxt.text = GamePlayData.GetInstance().GetPlayerID().ToString();

        // Ladder 0 is a special tier: its label is fixed text, its title changes, and the value
        // shown is the top rank instead of ladder points.
        if (ladder == 0)
        {
            ladderText.text = "传说";
        }
        else
        {
            ladderText.text = ladder.ToString();
        }
        if (ladder == 0)
        {
            ladderTitle.text = "传说排名";
            ladderExpText.text = GamePlayData.GetInstance().GetPlayerLadderTopRank().ToString();//传说 名次
        }
        else
        {
            ladderTitle.text = "天梯积分：";
            ladderExpText.text = GamePlayData.GetInstance().GetPlayerLadderExp().ToString();//天梯等级积分
        }
        // A best-ever ladder record of 0 uses the same fixed label as a current ladder of 0.
        if (GamePlayData.GetInstance().GetPlayerLadderRecord() == 0)
        {
            ladderRecord.text = "传说";//最高段位
        }
        else
        {
            ladderRecord.text = GamePlayData.GetInstance().GetPlayerLadderRecord().ToString();//最高段位
        }
        allAttackTimes.text = GamePlayData.GetInstance().GetPlayerCareerTotal().ToString();//总战斗场

        // At grade 15 the win progress bar is hidden and only the total wins with a fixed suffix
        // are shown; winTotalText is left untouched in that branch.
        if (GamePlayData.GetInstance().GetPlayerGrdLv() == 15)
        {
            gradeWinAllTips.gameObject.SetActive(true);
            imageWinSlider.gameObject.SetActive(false);
            gradeWinAllTips.text = GamePlayData.GetInstance().GetPlayerCareerWin().ToString() + " (军阶已满)";
        }
        else
        {
            imageWinSlider.gameObject.SetActive(true);
            gradeWinAllTips.gameObject.SetActive(false);
            // The cast makes this a float division, so 12 wins against a 40-win requirement fills
            // 0.3 of the image.
            iamgeSliderFill.fillAmount = GamePlayData.GetInstance().GetPlayerCareerWin() / (float)GamePlayData.GetInstance().GetGrdLvWinTime();
            winTotalText.text = GamePlayData.GetInstance().GetPlayerCareerWin().ToString() + "/" + GamePlayData.GetInstance().GetGrdLvWinTime().ToString();

        }

        // Both buttons are shown again first because the panel is reused. After that, a bound
        // phone hides the phone button, a bound account hides the account button, and an unbound
        // account also hides the phone button. The phone button therefore shows only when the
        // account is bound and the phone is not; with neither bound, only the account button
        // remains.
        bindingaccountBtnGo.SetActive(true);
        bindingphoneBtnGo.SetActive(true);
        if (GamePlayData.GetInstance().GetPlayerBindingPhone())
        {
            bindingphoneBtnGo.SetActive(false);
        }
        if (GamePlayData.GetInstance().GetPlayerBindingAccount())
        {
            bindingaccountBtnGo.SetActive(false);
        }
        else
        {
            bindingphoneBtnGo.SetActive(false);
        }


    }

    void OnEnable()
    {
        // Registering in OnEnable and removing in OnDisable keeps one set of listeners for each
        // enabled period.
        RegisterEvent();
        OnEnter();
    }

    void OnDisable()
    {
        UnRegisterEvent();
        OnExit();
    }

    //开启摄像机模糊效果
    private void OnEnter()
    {
        cameraFrontGo.GetComponent<BlurBehind>().enabled = true;
    }

    //关闭摄像机模糊效果
    private void OnExit()
    {
        if (cameraFrontGo != null)
            cameraFrontGo.GetComponent<BlurBehind>().enabled = false;
    }

    //点击用户名修改按钮
    private void OnNicknameClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        UIMainController.GetInstance().Push(UIType.NickName);
        UIWindowManager.GetInstance().GetWindow(UIType.NickName).GetComponent<NickName>().SetPopEnable(true);
    }

    //点击绑定手机按钮
    private void OnBindingPhoneClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        UIMainController.GetInstance().Push(UIType.BindingPhone);
    }

    //点击绑定邮箱按钮
    private void OnBindingEmailClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        UIMainController.GetInstance().Push(UIType.BindingEmail);
    }

    //点击绑定账号按钮
    private void OnBindingAccoutClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        UIMainController.GetInstance().Push(UIType.BindingAccount);
    }


    //点选用户界面的返回按钮
    private void OnCloseClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        UIMainController.GetInstance().Pop();
    }

    /// <summary>
    /// 实现基类抽象方法
    /// </summary>
    public override void OnWindowEnable()
    {
        Init();
    }

    /// <summary>
    /// 实现接口检测事件
    /// </summary>
    public void RegisterEvent()
    {
        EventDispatcher.GetInstance().MainEventManager.AddEventListener("event_email_binding", OnEmailBinding);
        EventDispatcher.GetInstance().MainEventManager.AddEventListener("event_account_binding", OnAccountBinding);
        EventDispatcher.GetInstance().MainEventManager.AddEventListener("event_phone_binding", OnPhoneBinding);
        EventDispatcher.GetInstance().MainEventManager.AddEventListener("event_nickname_change", OnNickNameChange);
    }

    /// <summary>
    /// 实现接口检测事件
    /// </summary>
    public void UnRegisterEvent()
    {
        EventDispatcher.GetInstance().MainEventManager.RemoveEventListener("event_email_binding", OnEmailBinding);
        EventDispatcher.GetInstance().MainEventManager.RemoveEventListener("event_account_binding", OnAccountBinding);
        EventDispatcher.GetInstance().MainEventManager.RemoveEventListener("event_phone_binding", OnPhoneBinding);
        EventDispatcher.GetInstance().MainEventManager.RemoveEventListener("event_nickname_change", OnNickNameChange);
    }

    /// <summary>
    /// 邮箱绑定
    /// </summary>
    public void OnEmailBinding()
    {

    }

    /// <summary>
    /// 账号绑定处理事件
    /// </summary>
    public void OnAccountBinding()
    {
        // Follows the same rule as Init: once the account is bound its button goes away, and the
        // phone button appears unless the phone is already bound.
        bindingaccountBtnGo.SetActive(false);
        if (!GamePlayData.GetInstance().GetPlayerBindingPhone())
        {
            bindingphoneBtnGo.SetActive(true);
        }
    }

    /// <summary>
    /// 手机绑定 处理事件
    /// </summary>
    public void OnPhoneBinding()
    {
        bindingphoneBtnGo.SetActive(false);
    }

    /// <summary>
    /// 用户更改名字
    /// </summary>
    public void OnNickNameChange()
    {
        // Reads the name again from GamePlayData rather than from the event, then resizes the
        // label.
        nameText.text = GamePlayData.GetInstance().GetPlayerNickname();
        RegexCheck(nameText.text);
    }


    private void RegexCheck(string name)
    {

        // Counts characters in the Unicode range U+4E00 to U+9FA5, the common CJK ideographs;
        // every other character is treated as narrow below.
        int len = System.Text.RegularExpressions.Regex.Matches(name, "[\\u4e00-\\u9fa5]").Count;

        // The width is 26 for each matched character plus 16.5 for each other character, so 2
        // ideographs and 4 digits give 2*26 + 4*16.5 = 118; the height is kept.
        nameText.GetComponent<RectTransform>().sizeDelta = new Vector2(len * 26 + (name.Length - len) * 16.5f, nameText.GetComponent<RectTransform>().sizeDelta.y);
        // The nickname button's x becomes the label's local x plus its new width plus 5, so the
        // button follows the resized name; its y is kept.
        nicknameBtnGo.GetComponent<RectTransform>().transform.localPosition = new Vector3(nameText.GetComponent<RectTransform>().sizeDelta.x + nameText.GetComponent<RectTransform>().localPosition.x + 5, nicknameBtnGo.GetComponent<RectTransform>().transform.localPosition.y, 0);

        Debug.Log("汉字的长度是：\t" + len + " 数字或字母的长度是：\t" + (name.Length - len));


    }
}
