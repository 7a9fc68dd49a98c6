/*
 * Shows one card's detail window. Awake creates eight info rows and caches the widgets. An Init
 * overload fills them from a CardData, and button handlers equip, upgrade or unlock the card.
 * Upgrading sends a server request whose second callback zooms the front camera and fires the
 * onClickUpGrade delegate. While the object is enabled, an "event_card_level" listener reloads the
 * card's level data and refreshes the level text, cost, slider, upgrade button and visible rows.
 * Novice guide step 5 is checked on Init and window enter, and guide state is cleared when the
 * window exits or is disabled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class CardDetail : UIBaseWindow, IEventListener
{

    private Image cardIconImage;
    private Image cardFrameImage;
    private Image crystalImage;
    private Text crystalNumText;
    private Text levelText;
    private Text qualityText;
    private Text nameText;
    private Text descriptionText;
    private Text canUnLockGradeTxt;

    private Text upgCostText;
    private Text lockEnableGradeTip;

    private GameObject closeBtnGo;
    private GameObject equipBtnGo;
    private GameObject upgBtnGo;
    private GameObject unlockBtnGo;

    /// <summary>
    /// Captured once in Awake from the scene layout. When the upgrade button is hidden, the equip
    /// button moves to rightBtnPoint to take its slot, and Init puts both buttons back first.
    /// </summary>
    private Vector3 leftBtnPoint;
    private Vector3 rightBtnPoint;

    private CardExpSlider sliderSpt;

    private CardData cardData;
    private List<InfoItem> infoItemList;

    private Camera cameraFront;

    /// <summary>
    /// Set by CardFuncTypeNumber just before an upgrade request, from the level the card is
    /// leaving.
    /// </summary>
    private float beforeHpNumber;
    private float beforeAttackNumber;
    /// <summary>
    /// Owned copies and copies required for the upgrade, captured when the upgrade is clicked.
    /// </summary>
    private int num1;
    private int num2;
    private Card card;

    /// <summary>
    /// Reassigned in every Awake, so it refers to the most recently awoken detail window.
    /// </summary>
    public static CardDetail instance;

    public UnityEngine.ParticleSystem upGradeParticle;

    private void Awake()
    {
        instance = this;


        infoItemList = new List<InfoItem>();

        GameObject infoItemPrefab = UIResourceManager.GetInstance().GetCardDetailInfoItemPrefab();

        // Init indexes this list by description entry, so a card may have at most eight
        // description items.
        for (int i = 0; i < 8; i++) {
            GameObject go = UnityEngine.Object.Instantiate(infoItemPrefab);
            // Passing false keeps the prefab's local position, rotation and scale relative to the
            // InfoItemPos anchor instead of its world placement.
            go.transform.SetParent(GameUtility.FindDeepChild(gameObject, "InfoItemPos" + i), false);
            infoItemList.Add(go.transform.GetComponent<InfoItem>());
        }

        cardIconImage = GameUtility.FindDeepChild<Image>(gameObject, "CardInDetail");
        cardFrameImage = GameUtility.FindDeepChild<Image>(gameObject, "Image-Frame");
        crystalImage = GameUtility.FindDeepChild<Image>(gameObject, "Image-Crystal");
        crystalNumText = GameUtility.FindDeepChild<Text>(gameObject, "Text-Crystal");
        levelText = GameUtility.FindDeepChild<Text>(gameObject, "Text-Level");
        qualityText = GameUtility.FindDeepChild<Text>(gameObject, "Text-Quality");
        nameText = GameUtility.FindDeepChild<Text>(gameObject, "Text-Name");
        descriptionText = GameUtility.FindDeepChild<Text>(gameObject, "Text-Description");
        upgCostText = GameUtility.FindDeepChild<Text>(gameObject, "Text-UpgNum");

        closeBtnGo = GameUtility.FindDeepChild(gameObject, "Button-Close").gameObject;
        equipBtnGo = GameUtility.FindDeepChild(gameObject, "Button-Equip").gameObject;
        upgBtnGo = GameUtility.FindDeepChild(gameObject, "OtherButton-Upg").gameObject;
        unlockBtnGo = GameUtility.FindDeepChild(gameObject, "Button-unLock").gameObject;

        canUnLockGradeTxt = GameUtility.FindDeepChild<Text>(gameObject, "Text-UnLock");
        lockEnableGradeTip = GameUtility.FindDeepChild<Text>(gameObject, "LockEnableGradeTip");

        upGradeParticle = GameUtility.FindDeepChild<UnityEngine.ParticleSystem> (gameObject, "2D_Buff_03");

        sliderSpt = GameUtility.FindDeepChild<CardExpSlider>(gameObject, "CardExpSlider");

        // Read before any Init moves the buttons, so these are the layout positions.
        leftBtnPoint = equipBtnGo.transform.localPosition;
        rightBtnPoint = upgBtnGo.transform.localPosition;

        EventTriggerListener.OnClickAdd(closeBtnGo, OnCloseClick);
        EventTriggerListener.OnClickAdd(equipBtnGo, OnEquipClick);
        EventTriggerListener.OnClickAdd(upgBtnGo, OnUpgBtnClick);
        EventTriggerListener.OnClickAdd(unlockBtnGo, OnClickUnLockBtn);

        // 效果数值初始化为0
        beforeHpNumber = 0;
        beforeAttackNumber = 0;
        // Equip, upgrade completion and OnDisable change this camera's orthographic size between
        // 100 and 8.
        cameraFront = GameObject.Find("UI/CameraFront").GetComponent<Camera>();
    }

    private void OnEnable()
    {
        this.canUnLockGradeTxt.text = string.Empty;
        RegisterEvent();
    }

    private void OnDisable()
    {
        this.canUnLockGradeTxt.text = string.Empty;
        UnRegisterEvent();
        // Undoes the zoom to 8 set after an upgrade, so the camera is back at 100 once the window
        // is disabled.
        cameraFront.orthographicSize = 100;

        RemoveAllOnClickUpGradeDelegate();
    }


    private void Init()
    {
        // Needs cardData to be set, which both public Init overloads do before calling this.
        cardIconImage.sprite = UIResourceManager.GetInstance().GetCardIconSprite(cardData.genericData.name2);
        cardFrameImage.sprite = UIResourceManager.GetInstance().GetCardFrameSprite(cardData.genericData.raceType, cardData.genericData.cardQuality);
        crystalImage.sprite = UIResourceManager.GetInstance().GetCardCrystalSprite(cardData.genericData.raceType);
        crystalNumText.text = cardData.genericData.crystalPrice.ToString();

        qualityText.text = KFConvert.ToString(cardData.genericData.cardQuality);
        qualityText.color = KFConvert.ToColor(cardData.genericData.cardQuality);

        nameText.text = cardData.genericData.name;
        descriptionText.text = cardData.genericData.description;

        levelText.text = cardData.currentLevelData.level + "级";
        upgCostText.text = cardData.currentLevelData.upgCoin.ToString();

        equipBtnGo.transform.localPosition = leftBtnPoint;
        upgBtnGo.transform.localPosition = rightBtnPoint;

        // A next level of -1 marks max level, and the slider shows full instead of progress toward
        // upgCard.
        if (cardData.nextLevelData.level == -1)
        {
            sliderSpt.UpdateFullLevel();
        }
        else
        {
            // For example, owning 3 copies with upgCard 10 passes (3, 10) to the slider.
            sliderSpt.UpdateSlider(GamePlayData.GetInstance().GetPlayerCardNum(cardData.genericData.id), cardData.currentLevelData.upgCard);
        }

        // Upgrade permission decides visibility, while coins only decide color: 500 coins against
        // an upgCoin of 800 grays the button but leaves it clickable, and OnUpgBtnClick handles
        // the shortage.
        if (GamePlayData.GetInstance().GetCardUpgEnable(cardData))
        {
            upgBtnGo.SetActive(true);

            if (GamePlayData.GetInstance().GetPlayerCoin() >= cardData.currentLevelData.upgCoin)
            {
                GameUtility.SetColorNormal(upgBtnGo);
            }
            else
            {
                GameUtility.SetColorGray(upgBtnGo);
            }
        }
        else
        {
            upgBtnGo.SetActive(false);
            equipBtnGo.transform.localPosition = rightBtnPoint;
        }

        //卡牌介绍表
        foreach (InfoItem spt in infoItemList)
        {
            spt.gameObject.SetActive(false);
        }
        for (int i = 0; i < cardData.genericData.cardDescriptionItemList.Count; i++)
        {
            // The third argument tells each row whether the upgrade button is showing.
            infoItemList[i].Init(cardData.genericData.cardDescriptionItemList[i], cardData, upgBtnGo.GetActive());
            infoItemList[i].gameObject.SetActive(true);
        }

        //新手引导专属
        GuideControl();

        this.canUnLockGradeTxt.text = string.Empty;
    }

    //新手引导专属
    private void GuideControl()
    {
        // Only guide step 5 applies here: the guide is cleared and a guide panel is built under
        // UIRootFront/UIRootMain pointing at the upgrade button.
        if (GamePlayData.GetInstance().IsNeedGuide())
        {
            if (GamePlayData.GetInstance().GetNoviceGuideId() == 5)
            {
                GamePlayData.GetInstance().ClearGuideBackAll();//清空指引，重新开始
                GameObject parentGo = GameObject.Find("UIRootFront/UIRootMain");
                NoviceGuide.instance.CreateGuidePanel(parentGo.transform, this.transform, upgBtnGo, null, false);
            }
        }
    }

    /// <summary>
    /// Opens the window for a known card object, which later receives position and upgrade-button
    /// refresh calls. The unlock controls are hidden, and the equip button's Button and color are
    /// reset each time.
    /// </summary>
    public void Init(CardData data, bool isEquiped, Card card)
    {
        cardData = data;
        this.card = card;

        Init();

        lockEnableGradeTip.gameObject.SetActive(false);
        unlockBtnGo.gameObject.SetActive(false);
        // Equip is offered only when the card is not equipped and the player's level for it is not
        // 0, so an unowned card at level 0 shows no equip button.
        equipBtnGo.SetActive(!isEquiped && (GamePlayData.GetInstance().GetPlayerCardLevel(cardData.genericData.id) != 0));

        equipBtnGo.GetComponent<Button>().enabled = true;
        equipBtnGo.GetComponent<Image>().color = Color.white;
    }

    /// <summary>
    /// Builds the data from the player's current level for this id. Clearing card makes later
    /// callbacks skip card calls, and equip is always hidden.
    /// </summary>
    public void Init(int cardID)
    {
        int cardLevel = GamePlayData.GetInstance().GetPlayerCardLevel(cardID);
        cardData = GamePlayData.GetInstance().GetCardData(cardID, cardLevel);
        this.card = null;
        Init();
        equipBtnGo.SetActive(false);
    }

    public void OnCloseClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        UIMainController.GetInstance().Pop();
    }

    /// <summary>
    /// 解锁卡片按钮的点击事件
    /// </summary>
    public void OnClickUnLockBtn()
    {
        // The Tip window is pushed first, then fetched from the window manager to receive its
        // message and callback.
        UIMainController.GetInstance().Push(UIType.Tip);

        string displyUnlockCostText = "你是否花费" + 99 + "钻石购买\n" + "这张卡片";

        UIWindowManager.GetInstance().GetWindow(UIType.Tip).GetComponent<Tip>().Init
        (
            displyUnlockCostText, //< "你是否花费 个 购买\n这张卡片"
            true,
            delegate()
            {
            }
        );
	}

	public void OnEquipClick()
	{
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        // Resets the zoom, then waits 0.08 seconds before popping this window and letting CardBag
        // equip the card.
        cameraFront.orthographicSize = 100;
        GameUtility.GetInstance().DelayTime(0.08f, delegate()
        {
            UIMainController.GetInstance().Pop();
            UIWindowManager.GetInstance().GetWindow(UIType.CardBag).transform.GetComponent<CardBag>().OnEquipCard();
        });
    }

	void OnClickSureTips(){
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
		UIMainController.GetInstance().Pop();
	}

    public void OnUpgBtnClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        // With too few coins, no request is sent: a tip appears and the shop opens filtered to
        // coin items.
        if (GamePlayData.GetInstance().GetPlayerCoin() < cardData.currentLevelData.upgCoin)
        {
            LoadingOnce.instacne.CreateDoMoveTips("金币不足");

            UIMainController.GetInstance().Push(global::UIType.Shop);
            global::UIWindowManager.GetInstance().GetWindow(global::UIType.Shop).GetComponent<Shop>().SetFilter(ShopItemType.Coin);
            return;

        }
        else
        {
            // Captured before the request so they describe the level being left.
            num1 = GamePlayData.GetInstance().GetPlayerCardNum(cardData.genericData.id);
            num2 = cardData.currentLevelData.upgCard;
            CardFuncTypeNumber(cardData.genericData.funcType);

            int oldLevel = cardData.currentLevelData.level;
            // The first callback receives the response and plays the level-up sound. The second
            // handles guide step 5, then zooms the front camera to 8 and fires onClickUpGrade.
            BrareRa.HttpHelper.UpgradeCard(cardData.genericData.id, (BrareRa.ResponseData r_data) =>
            {
                AudioManager.defaultManager.PlayEffect(EffectType.Card_level_up);
            },
            () =>
            {
                //新手引导
                if (GamePlayData.GetInstance().IsNeedGuide() &&
                    GamePlayData.GetInstance().GetNoviceGuideId() == 5)
                {
                    GamePlayData.GetInstance().ClearGuideBackAll();//清空指引，重新开始
                    BrareRa.HttpHelper.UpdateGuideData(() =>
                    {
                        // Once the guide data update reports step 6, the guide panel image stops
                        // catching raycasts.
                        if (GamePlayData.GetInstance().GetNoviceGuideId() == 6)
                            NoviceGuide.instance.guidePanelImage.raycastTarget = false;
                    });
                    if (card != null)
                        card.CarPositionControl(); //重置小车位置
                }

                this.cameraFront.orthographicSize = 8;
                OnClickUpGrade();
            });
        }
    }

    /// <summary>
    /// Magic cards fill beforeHpNumber with whichever of magicNum and buffDuration is positive,
    /// preferring magicNum. beforeAttackNumber is set to buffDuration only when both are positive
    /// and is otherwise -1. For example, buffDuration 3 with magicNum 0 gives 3 and -1. Other types
    /// leave both values unchanged.
    /// </summary>
    void CardFuncTypeNumber(CardFuncType type)
    {
        switch (type)
        {
            case CardFuncType.Soldier:
                //士兵升级前图标要显示的数字
                beforeHpNumber = cardData.currentLevelData.hp;
                beforeAttackNumber = cardData.currentLevelData.atk;
                break;
            case CardFuncType.Magic:
                beforeAttackNumber = -1;
                if (cardData.currentLevelData.buffDuration > 0 && cardData.currentLevelData.magicNum > 0)
                {
                    beforeHpNumber = cardData.currentLevelData.magicNum;
                    beforeAttackNumber = cardData.currentLevelData.buffDuration;
                }
                else if (cardData.currentLevelData.buffDuration > 0 && cardData.currentLevelData.magicNum <= 0)
                {
                    beforeHpNumber = cardData.currentLevelData.buffDuration;
                }
                else if (cardData.currentLevelData.buffDuration <= 0 && cardData.currentLevelData.magicNum > 0)
                {
                    beforeHpNumber = cardData.currentLevelData.magicNum;
                }
                break;
        }
    }

    /// <summary>
    /// Refreshes the upgrade button when the window is entered again; unlike Init, it never hides
    /// the button when upgrading is not allowed.
    /// </summary>
    public override void OnWindowEnter()
    {
        //新手引导
        GuideControl();

        if (GamePlayData.GetInstance().GetCardUpgEnable(cardData))
        {
            upgBtnGo.SetActive(true);

            if (GamePlayData.GetInstance().GetPlayerCoin() >= cardData.currentLevelData.upgCoin)
            {
                GameUtility.SetColorNormal(upgBtnGo);
            }
            else
            {
                GameUtility.SetColorGray(upgBtnGo);
            }

            if (card != null)
                card.UpdateUpGradeBtn();
        }
    }

    public override void OnWindowExit()
    {
        // Guide state is cleared on exit and on disable so a half-finished step does not carry
        // over.
        if (GamePlayData.GetInstance().IsNeedGuide())
        {
            GamePlayData.GetInstance().ClearGuideBackAll();
        }
    }

    public override void OnWindowDisable()
    {
        if (GamePlayData.GetInstance().IsNeedGuide())
        {
            GamePlayData.GetInstance().ClearGuideBackAll();
        }
    }

    public void RegisterEvent()
    {
        // Paired with UnRegisterEvent through OnEnable and OnDisable, using the same method so
        // removal matches the added listener.
        EventDispatcher.GetInstance().MainEventManager.AddEventListener<int, int>("event_card_level", OnCardLevelUpdate);
    }

    public void UnRegisterEvent()
    {
        EventDispatcher.GetInstance().MainEventManager.RemoveEventListener<int, int>("event_card_level", OnCardLevelUpdate);
    }

    /// <summary>
    /// Events for other cards are ignored. Otherwise the data is rebuilt at the new level: level 4
    /// of this card reloads cost, slider and rows for level 4.
    /// </summary>
    public void OnCardLevelUpdate(int cardID, int cardLevel)
    {
        if (cardID != cardData.genericData.id)
            return;

        cardData = GamePlayData.GetInstance().GetCardData(cardData.genericData.id, cardLevel);
        levelText.text = cardData.currentLevelData.level + "级";
        upgCostText.text = cardData.currentLevelData.upgCoin.ToString();

        if (cardData.nextLevelData.level == -1)
        {
            sliderSpt.UpdateFullLevel();
        }
        else
        {
            sliderSpt.UpdateSlider(GamePlayData.GetInstance().GetPlayerCardNum(cardData.genericData.id), cardData.currentLevelData.upgCard);
        }

        if (GamePlayData.GetInstance().GetCardUpgEnable(cardData))
        {
            upgBtnGo.SetActive(true);

            if (GamePlayData.GetInstance().GetPlayerCoin() >= cardData.currentLevelData.upgCoin)
            {
                GameUtility.SetColorNormal(upgBtnGo);
            }
            else
            {
                GameUtility.SetColorGray(upgBtnGo);
            }
        }
        else
        {
            upgBtnGo.SetActive(false);
            equipBtnGo.transform.localPosition = rightBtnPoint;
        }

        // Rows hidden by Init are skipped, so only the current card's description entries are
        // updated.
        foreach (InfoItem spt in infoItemList)
        {
            if (spt.gameObject.GetActive())
            {
                spt.UpdateAdd(cardData, upgBtnGo.GetActive(), false);
            }
        }
    }

    public delegate void OnClickUpGradeBtn();
    //升级点击的委托点击事件 (方便NoviceGuideControl调用)
    public OnClickUpGradeBtn onClickUpGrade;

    public void OnClickUpGrade()
    {
        Debug.Log("      THIS ");
        if (onClickUpGrade != null)
            onClickUpGrade();
    }

    public void RemoveAllOnClickUpGradeDelegate()
    {
    }
}
