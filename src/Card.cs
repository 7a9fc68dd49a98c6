/*
 * Drives one collectible card widget in a card-collection screen. Awake finds its child controls
 * by name, Init fills them from player and card data, and clicks are passed to a CardController,
 * the CardDetail window or the novice guide. The State setter is the one place that decides which
 * buttons and overlays show, based on the lock flag, the equip flag, whether an upgrade is
 * allowed, the player's coin and the current guide step. DOTween animations lift the card when it
 * is selected, lower it when it is deselected, or rock it in a loop, and their play and complete
 * callbacks write State so the buttons follow the motion. While enabled, the card listens for
 * level-up and new-card events and reacts only when the event's card id matches its own.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;
using BrareRa;

/// <summary>
/// Display modes of a card. Assigning one to State rebuilds the button layout, and passing one to
/// SetCardState starts the matching animation.
/// </summary>
public enum CardState
{
    Select=0,
    UnSelect =1,
    Shaking = 2
}

public class Card : MonoBehaviour,IEventListener
{
    /// <summary>
    /// Child objects found by name in Awake. The State setter and SetCardState switch them on and
    /// off.
    /// </summary>
    private GameObject equipBtnGo;
    private GameObject upgBtnGo;
    private GameObject infoBtnGo;
    private GameObject unlockBtnGo;
    private GameObject effectGo;
    private GameObject lockGo;
    private GameObject cardBtnGo;
    private GameObject newGo;

    private Text crystalNumText;
    private Text levelNumText;
    private Text nameText;
    private Text upgNumText;

    private Image frameImage;
    private Image iconImage;
    private Image crystalImage;
    private Image lockImg;

    /// <summary>
    /// Layout slots taken in Awake from where the equip and info buttons first sit. State moves
    /// whichever buttons are active onto these two slots, so one or two buttons always line up the
    /// same way.
    /// </summary>
    private Vector3 btnPoint1;
    private Vector3 btnPoint2;

    private CardExpSlider cesSpt;

    private CardController ccSpt;

    /// <summary>
    /// selectTween serves cards that are not equipped and is rebuilt on every select in
    /// MakeSureTweenerAni. selectTween2 serves equipped cards and is built once in Awake.
    /// shakeTween is the looping rocking animation.
    /// </summary>
    private Tweener selectTween;
    private Tweener selectTween2;
    private Sequence shakeTween;

    /// <summary>
    /// Home parent of the card. The pocket return path and the rewinding SetCardState overload
    /// reparent the card back here.
    /// </summary>
    public GameObject cardPanel;

    private bool equipEnable;
    private bool lockEnable;

    /// <summary>
    /// Starts as Shaking, but Init moves the card to UnSelect through the property. Writing this
    /// field directly skips the layout code in State.
    /// </summary>
    public CardState state = CardState.Shaking;

    /// <summary>
    /// Setting this to true records the current local position in cardLocalPosition before any
    /// reparenting happens.
    /// </summary>
    public bool isChangeParent
    {
        get
        {
            return ischangeParent;
        }
        set
        {
            ischangeParent = value;
            if (ischangeParent)
            {
                cardLocalPosition = transform.localPosition;
            }
        }
    }
    
    public bool isCanEquip;

    /// <summary>
    /// While true, Update copies the parent's local position into cardLocalPosition every frame.
    /// Together with isChangeParent, it also selects the pocket return path in SetCardState.
    /// </summary>
    public bool isInthePocket;

    private bool ischangeParent;

    private bool isANewCard;

    public CardData cardData;

    

    /// <summary>
    /// A next-level entry whose level is -1 marks the top level. Init and OnCardLevelUpdate test
    /// the same condition inline.
    /// </summary>
    private bool IsMaxLv
    {
        get
        {
            return cardData.nextLevelData.level == -1;
        }
    }

    /// <summary>
    /// A locked card shows the lock overlay and hides the crystal, level, name and exp slider.
    /// Unlocking brings back the crystal, level and name, but leaves the slider to State.
    /// </summary>
    public bool LockEnable
    {
        get
        {
            return lockEnable;
        }
        set
        {
            lockEnable = value;
            if(lockEnable)
            {
                lockGo.SetActive(true);
                crystalImage.gameObject.SetActive(false);
                levelNumText.transform.parent.gameObject.SetActive(false);		
                nameText.transform.parent.gameObject.SetActive(false);
                cesSpt.gameObject.SetActive(false);
            }
            else
            {
                lockGo.SetActive(false);
                crystalImage.gameObject.SetActive(true);
                levelNumText.transform.parent.gameObject.SetActive(true);
                nameText.transform.parent.gameObject.SetActive(true);
            }
        }
    }

    public CardData CardData
    {
        get
        {
            return cardData;
        }
    }

    /// <summary>
    /// Every assignment first hides all six optional parts and then turns some back on by branch.
    /// For example, an unlocked, equipped, upgradable card that is selected shows the effect plus
    /// the upgrade button at btnPoint1. The same card when not equipped shows equip at btnPoint1
    /// and upgrade at btnPoint2.
    /// </summary>
    public CardState State
    {
        get
        {
            return state;
        }
        set
        {
            state = value;
            equipBtnGo.SetActive(false);
            upgBtnGo.SetActive(false);
            infoBtnGo.SetActive(false);
            effectGo.SetActive(false);
            cesSpt.gameObject.SetActive(false);
            unlockBtnGo.SetActive(false);

            // A deselected card shows only its exp slider, and a locked one shows nothing extra.
            if (state == CardState.UnSelect)
            {
                if (lockEnable)
                {

                }
                else
                {
                    cesSpt.gameObject.SetActive(true);
                }
            }
            else if (state == CardState.Select)
            {
                // A selected locked card offers only the info button, in the first slot.
                if (lockEnable)
                {
                    infoBtnGo.SetActive(true);
                    infoBtnGo.transform.localPosition = btnPoint1;
                }
                else
                {
                    effectGo.SetActive(true);
                    // An equipped card gets one action button: upgrade when allowed, otherwise
                    // info.
                    if (equipEnable)
                    {
                        if (GamePlayData.GetInstance().GetCardUpgEnable(cardData))
                        {
                            upgBtnGo.SetActive(true);

                            // The upgrade button stays visible when the player is short of coin
                            // but is drawn gray. For example, 300 coin against an upgCoin of 500
                            // gives the gray button.
                            if (GamePlayData.GetInstance().GetPlayerCoin() >= cardData.currentLevelData.upgCoin)
                            {
                                GameUtility.SetColorNormal(upgBtnGo);
                            }
                            else
                            {
                                GameUtility.SetColorGray(upgBtnGo);
                            }

                            Debug.LogWarning("      IDID      "+ GamePlayData.GetInstance().GetNoviceGuideId());

                            // During guide step 5 the upgrade button is placed at a fixed y that
                            // depends on the parent's row. A parent at y 10 gives -8, and a parent
                            // at y -150 gives -204.
                            if (GamePlayData.GetInstance().IsNeedGuide() && GamePlayData.GetInstance().GetNoviceGuideId() == 5)
                            {
                                if (GamePlayData.GetInstance().IsNeedGuide())
                                {
                                    distance = gameObject.transform.parent.localPosition.y >= 0 ? -8 : -204;
                                    upgBtnGo.transform.localPosition = new Vector3(upgBtnGo.transform.localPosition.x, distance, 0);
                                }
                            }
                            else
                            {
                                upgBtnGo.transform.localPosition = btnPoint1;
                            }
                        }
                        else
                        {
                            infoBtnGo.SetActive(true);
                            infoBtnGo.transform.localPosition = btnPoint1;
                        }
                    }
                    else
                    {
                        // A card that is not equipped always shows the equip button, with upgrade
                        // or info in the second slot.
                        equipBtnGo.SetActive(true);
                        // While any guide is active, the equip button goes to y 80 instead of
                        // btnPoint1.
                        if (GamePlayData.GetInstance().IsNeedGuide())
                        {
                            equipBtnGo.transform.localPosition = new Vector3(equipBtnGo.transform.localPosition.x, 80.0f, 0);
                            Debug.Log("pointDown");
                        }
                        else
                        {
                            equipBtnGo.transform.localPosition = btnPoint1;
                        }

                        if (GamePlayData.GetInstance().GetCardUpgEnable(cardData))
                        {
                            upgBtnGo.transform.localPosition = btnPoint2;
                            upgBtnGo.SetActive(true);
                            Debug.Log("THIS WAY !");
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
                            infoBtnGo.SetActive(true);
                            infoBtnGo.transform.localPosition = btnPoint2;
                        }
                    }
                }
            }
        }
    }

    public bool IsEquip
    {
        get
        {
            return equipEnable;
        }
        set
        {
            equipEnable = value;
        }
    }

    public Vector3 cardLocalPosition;

    #region Init
    /// <summary>
    /// Each lookup is dereferenced at once, so every named child must exist under the card.
    /// </summary>
    private void Awake()
    {
        equipBtnGo = GameUtility.FindDeepChild(gameObject, "Button-Equip").gameObject;
        upgBtnGo = GameUtility.FindDeepChild(gameObject, "Button-Upg").gameObject;
        infoBtnGo = GameUtility.FindDeepChild(gameObject, "Button-Info").gameObject;
        effectGo = GameUtility.FindDeepChild(gameObject, "Image-Effect").gameObject;
        lockGo = GameUtility.FindDeepChild(gameObject, "Image-Lock").gameObject;
        cardBtnGo = GameUtility.FindDeepChild(gameObject, "Button-Card").gameObject;
        newGo = GameUtility.FindDeepChild(gameObject, "Image-New").gameObject;
        unlockBtnGo = GameUtility.FindDeepChild(gameObject, "Button-unLock").gameObject;
        newGo.SetActive(false);
        crystalNumText = GameUtility.FindDeepChild<Text>(gameObject, "Text-Crystal");
        levelNumText = GameUtility.FindDeepChild<Text>(gameObject, "Text-Level");
        nameText = GameUtility.FindDeepChild<Text>(gameObject, "Text-Name");
        upgNumText = GameUtility.FindDeepChild<Text>(gameObject, "Text-UpgNum");
            
        frameImage = GameUtility.FindDeepChild<Image>(gameObject, "Image-Frame");
        iconImage = GameUtility.FindDeepChild<Image>(gameObject, "Image-Icon");
        crystalImage = GameUtility.FindDeepChild<Image>(gameObject, "Image-Crystal");
        lockImg = GameUtility.FindDeepChild<Image>(gameObject, "lockImage");

        cesSpt = GameUtility.FindDeepChild<CardExpSlider>(gameObject, "CardExpSlider");
        // Read before anything moves the buttons, so these hold the buttons' starting positions.
        btnPoint1 = equipBtnGo.transform.localPosition;
        btnPoint2 = infoBtnGo.transform.localPosition;

        EventTriggerListener.OnClickAdd(cardBtnGo, OnCardClick);
        EventTriggerListener.OnClickAdd(equipBtnGo, OnEquipClick);
        EventTriggerListener.OnClickAdd(upgBtnGo, OnUpgrageClick);
        EventTriggerListener.OnClickAdd(infoBtnGo, OnInfoClick);
        EventTriggerListener.OnClickAdd(unlockBtnGo, OnClickUnLockBtn);

        // Moves the card 50 units up from wherever it is over 0.2 s. The tween is kept alive and
        // paused so SetCardState can play it forward and backward many times. OnPlay sets
        // UnSelect, which hides the buttons while the card moves, and OnComplete sets Select.
        selectTween2 = transform.DOLocalMoveY(50.0f, 0.2f);
        selectTween2.SetAutoKill(false);
        selectTween2.SetRelative(true);
        selectTween2.Pause();
        selectTween2.OnPlay(() => {
            State = CardState.UnSelect;
        });
        selectTween2.OnComplete(() => {
            State = CardState.Select;
        });

        // Rocks the card +2°, then -2°, then back to 0° over 0.04 + 0.08 + 0.04 = 0.16 s, and
        // repeats without end (-1 loops) until paused. Pausing it resets the rotation to identity
        // and sets UnSelect.
        shakeTween = DOTween.Sequence();
        Tweener twA = transform.DORotate(new Vector3(0, 0, 2.0f), 0.04f, RotateMode.Fast);
        Tweener twB = transform.DORotate(new Vector3(0, 0, -2.0f), 0.08f, RotateMode.Fast);
        Tweener twC = transform.DORotate(new Vector3(0, 0, 0), 0.04f, RotateMode.Fast);
        twA.SetEase(Ease.Linear);
        twB.SetEase(Ease.Linear);
        twC.SetEase(Ease.Linear);
        shakeTween.Append(twA);
        shakeTween.Append(twB);
        shakeTween.Append(twC);
        shakeTween.SetAutoKill(false);
        shakeTween.SetEase(Ease.Linear);
        shakeTween.SetLoops(-1,LoopType.Restart);
        shakeTween.Pause();
        shakeTween.OnPlay(() => {
            State = CardState.Shaking;
        });
        shakeTween.OnPause(() => {
            transform.GetComponent<RectTransform>().rotation = Quaternion.identity;
            State = CardState.UnSelect;
        });
    }

    /// <summary>
    /// Subscriptions follow enable and disable, so a disabled card receives no level or new-card
    /// events.
    /// </summary>
    private void OnEnable()
    {
        RegisterEvent();
    }

    private void OnDisable()
    {
        UnRegisterEvent();
    }

    /// <summary>
    /// Opens the Tip window and fills it with a confirmation message that contains the price
    /// figure.
    /// </summary>
    public void OnClickUnLockBtn()
    {
        UIMainController.GetInstance().Push(UIType.Tip);
        string content = "你是否花费" + 99 + "钻石购买\n这张卡片";
        UIWindowManager.GetInstance().GetWindow(UIType.Tip).GetComponent<Tip>().Init(content, true, () =>
        {
            
        }, false);
    }

    
    
    private static Action abn;

    private int playTimes;
    
    
    
    

    /// <summary>
    /// Y offset for the upgrade button. Only the guide-step-5 branch of State writes it.
    /// </summary>
    private float distance;
    
    /// <summary>
    /// A stored level of 0 means the player does not own the card. The card then shows level-1 data
    /// and is locked. Otherwise it shows the data for the stored level.
    /// </summary>
    public void Init(int cardID)
    {
        int levelId = GamePlayData.GetInstance().GetPlayerCardLevel(cardID);
        int num = GamePlayData.GetInstance().GetPlayerCardNum(cardID);
        lockImg.gameObject.SetActive(false);
        if (levelId==0)
        {
            cardData = GamePlayData.GetInstance().GetCardData(cardID, 1);			
            LockEnable = true;
            if (lockEnable)
            {
                lockImg.gameObject.SetActive(true);
            }
        }
        else
        {
            cardData = GamePlayData.GetInstance().GetCardData(cardID, levelId);			
            LockEnable = false;
            lockImg.gameObject.SetActive(false);
        }

        frameImage.sprite = UIResourceManager.GetInstance().GetCardFrameSprite(cardData.genericData.raceType,cardData.genericData.cardQuality);
        Sprite icon = UIResourceManager.GetInstance().GetCardIconSprite(cardData.genericData.name2);
        // If no icon is found for name2, the prefab's existing icon is kept.
        if(icon!=null)
        {
            iconImage.sprite = icon;
        }		
        nameText.text = cardData.genericData.name;
        levelNumText.text = cardData.currentLevelData.level.ToString() + "级";
        crystalImage.sprite = UIResourceManager.GetInstance().GetCardCrystalSprite(cardData.genericData.raceType);
        crystalNumText.text = cardData.genericData.crystalPrice.ToString();
        // Below the top level, the slider shows the cards owned against the cards needed, for
        // example 7 of 10, and the cost text shows the coin price. At the top level the slider is
        // shown as full.
        if (cardData.nextLevelData.level != -1)
        {
            cesSpt.UpdateSlider(num, cardData.currentLevelData.upgCard);
            upgNumText.text = cardData.currentLevelData.upgCoin.ToString();
        }
        else
        {			
            cesSpt.UpdateFullLevel();		
        }
        // Assigning State rebuilds the buttons. SetCardState then stops any shaking and plays the
        // lowering motion.
        this.State = CardState.UnSelect;
        SetCardState(CardState.UnSelect);
        GameUtility GU = GameUtility.GetInstance();
        // Applies the lock image again 0.05 s later, using LockEnable as it is at that moment.
        GU.DelayTime(0.05f, () =>
        {
            if (LockEnable)
            {
                lockImg.gameObject.SetActive(true);
            }
            else
            {
                lockImg.gameObject.SetActive(false);
            }
        });
        // Opens the click gate that OnCardClick checks.
        isWaitTime = true;
    }

    /// <summary>
    /// OnCardClick and OnEquipClick both forward to this controller, so this must be set before the
    /// card can be clicked.
    /// </summary>
    public void InitController(CardController cc)
    {
        ccSpt = cc;
    }

    /// <summary>
    /// Puts the card back at its origin and returns both select tweens to their start, paused. This
    /// relies on selectTween already having been created by an earlier MakeSureTweenerAni call. The
    /// scale depends on whether the card is equipped.
    /// </summary>
    public void ResetWithEquipEnable(bool enable)
    {
        equipEnable = enable;
        isCanEquip = enable;
        transform.localPosition = Vector3.zero;
        State = CardState.UnSelect;
        selectTween.Restart(true);
        selectTween.Pause();
        selectTween2.Restart(true);
        selectTween2.Pause();
        equipEnable = enable; 
        if (equipEnable)
        {
            transform.localScale = new Vector3(0.72f, 0.72f, 0.72f);
        }
        else
        {
            transform.localScale = new Vector3(0.72f, 0.72f, 0.93f);
        }
        GetComponent<RectTransform>().localPosition = Vector3.zero;
    }

    #endregion

    #region Button Event

    #region 防快速点击
    /// <summary>
    /// Starts false. Init sets it to true, and each accepted click clears it for 0.2 s.
    /// </summary>
    private bool isWaitTime;
    #endregion
    
    /// <summary>
    /// 点击卡片上面的信息面板交互
    /// </summary>
    public void OnCardClick()
    {
        // Clicks made while more than one finger is down are ignored.
        if (Input.touchCount > 1)
        {
            return;
        }

        if (isWaitTime)
        {
            isWaitTime = false;
            GameUtility GU = GameUtility.GetInstance();
            GU.DelayTime(0.2f, () =>
            {
                isWaitTime = true;
            });
            
            
            // A click clears the new badge. The first click after a new-card event also refreshes
            // the toggle tips on CardRacePanel.
            newGo.SetActive(false);
            if (isANewCard)
            {
                CardRacePanel.instance.UpdateToggleTips();
                isANewCard = false;
            }
            // The controller handles selection first. Then, on guide steps 5 and 2, the guide
            // backdrop is cleared and a guide panel is built under UIRootFront/UIRootMain 0.01 s
            // later. It points at the upgrade button for step 5 and the equip button for step 2.
            ccSpt.OnCardClick(gameObject);
            if (GamePlayData.GetInstance().IsNeedGuide())
            {
                if(GamePlayData.GetInstance().GetNoviceGuideId() == 5)
                {
                    GamePlayData.GetInstance().ClearGuideBackAll();
                    GU.DelayTime(0.01f, () =>
                    {
                        GameObject gameManager = GameObject.Find("UIRootFront/UIRootMain");
                        NoviceGuide.instance.CreateGuidePanel(gameManager.transform, transform, upgBtnGo);
                    });
                }else if(GamePlayData.GetInstance().GetNoviceGuideId() == 2)
                {
                    GamePlayData.GetInstance().ClearGuideBackAll();
                    GU.DelayTime(0.01f, () =>
                    {
                        GameObject gameManager = GameObject.Find("UIRootFront/UIRootMain");
                        NoviceGuide.instance.CreateGuidePanel(gameManager.transform, transform, equipBtnGo);
                    });
                }
            }
        }
    }

    /// <summary>
    /// While a guide is active, equipping reports guide progress with no callback and clears the
    /// guide backdrop before asking the controller to equip the card.
    /// </summary>
    public void OnEquipClick()
    {
        if (GamePlayData.GetInstance().IsNeedGuide())
        {
            HttpHelper.UpdateGuideData(null);
            GamePlayData.GetInstance().ClearGuideBackAll();
        }
        ccSpt.OnCardEquipClick(gameObject, true);
    }

    public void UpDateCardInfo()
    {
        
    }

    /// <summary>
    /// Plays the button sound and pops the top UI window.
    /// </summary>
    private void OnClickSureTips()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        UIMainController.GetInstance().Pop();
    }

    /// <summary>
    /// Upgrade and info both open CardDetail with this card's data, equip flag and the card itself.
    /// Upgrade also clears the guide backdrop.
    /// </summary>
    public void OnUpgrageClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);

        if (GamePlayData.GetInstance().IsNeedGuide())
        {
            GamePlayData.GetInstance().ClearGuideBackAll();
        }
        UIMainController.GetInstance().Push(UIType.CardDetail);
        UIWindowManager.GetInstance().GetWindow(UIType.CardDetail).GetComponent<CardDetail>().Init(cardData, equipEnable, this);
    }

    public void OnInfoClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        UIMainController.GetInstance().Push(UIType.CardDetail);
        UIWindowManager.GetInstance().GetWindow(UIType.CardDetail).GetComponent<CardDetail>().Init(cardData, equipEnable, this);
    }

    /// <summary>
    /// Only shows and tints the upgrade button. It never hides or moves it, so if an upgrade is not
    /// allowed the button is left as it was.
    /// </summary>
    public void UpdateUpGradeBtn()
    {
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
    }

    #endregion

    /// <summary>
    /// 1：立刻停止滑动动画之间转状态
    /// </summary>
    public void SetCardState(CardState state)
    {
        // Any shaking is stopped first, and pausing a running shake resets the rotation and State
        // before the new motion starts.
        shakeTween.Pause();
        if(state ==  CardState.Select)
        {
            // Equipped cards reuse the fixed 50-unit tween. Other cards get a fresh tween built in
            // MakeSureTweenerAni on each select.
            if (equipEnable)
            {
                selectTween2.PlayForward();
            }
            else
            {
                MakeSureTweenerAni();
            }
        } else if (state == CardState.UnSelect)
        {
            if (equipEnable)
            {
                selectTween2.PlayBackwards();
            }
            else
            {
                // Pocket return path. After 0.001 s the card moves by -(y - 74), which lands it at
                // local y 74; for example, from y 174 it moves -100. When the move completes, the
                // card is reparented to cardPanel, keeping its world position, and then set to
                // local zero.
                if (isChangeParent && isInthePocket)
                {
                    GameUtility GU = GameUtility.GetInstance();
                    GU.DelayTime(0.001f, () =>
                    {
                        Tweener selectbcak = transform.DOLocalMoveY(-(transform.localPosition.y - 74.0f),0.2f);
                        selectbcak.SetAutoKill(false);
                        selectbcak.SetRelative(true);
                        selectbcak.PlayForward();
                        selectbcak.OnPlay(() =>
                        {
                            selectTween.Pause();
                            if (isChangeParent)
                            {
                                // Stops the pocket grid's animation while the card travels back.
                                CardPocketPanel.instance.OnPauseGridAnimation();
                            }
                            State = CardState.UnSelect;
                        });
                        selectbcak.OnComplete(() =>
                        {
                            State = CardState.UnSelect;
                            transform.SetParent(cardPanel.transform, true);
                            transform.localPosition = Vector3.zero;
                        });
                    });
                }
                else
                {
                    // Moves by -y, which lands the card at local y 0; for example, from y 100 it
                    // moves -100.
                    Tweener selectbcak = transform.DOLocalMoveY(-transform.localPosition.y,0.2f);
                    selectbcak.SetAutoKill(false);
                    selectbcak.SetRelative(true);
                    selectbcak.PlayForward();
                    selectbcak.OnPlay(() =>
                    {
                        selectTween.Pause();
                        State = CardState.UnSelect;
                    });
                    selectbcak.OnComplete(() =>
                    {
                        State = CardState.UnSelect;
                    });
                }
                
            }
        }
        else
        {
            // Any other state starts the endless shake, whose OnPlay sets State to Shaking.
            shakeTween.Play();
        }
    }

    /// <summary>
    /// Instant deselect for cards that are not equipped. It reparents to cardPanel if needed and,
    /// when reWind is set, snaps selectTween back, hides the buttons and effect, and puts the card
    /// at zero with no animation. Equipped cards are left unchanged.
    /// </summary>
    public void SetCardState(CardState state, bool reWind)
    {
        if (!equipEnable)
        {
            if (transform.parent != cardPanel.transform)
            {
                transform.SetParent(cardPanel.transform, true);
            }
            if (state == CardState.UnSelect && reWind)
            {
                selectTween.Rewind(true);
                State = CardState.UnSelect;
                upgBtnGo.gameObject.SetActive(false);
                equipBtnGo.gameObject.SetActive(false);
                infoBtnGo.gameObject.SetActive(false);
                effectGo.gameObject.SetActive(false);
                if (!lockEnable)
                {
                    cesSpt.gameObject.SetActive(true);
                }
                transform.localPosition = Vector3.zero;
            }
        }
    }

    public bool IsNewCard()
    {
        // The active state of the new badge is the only record of newness that this method reads.
        if (newGo.gameObject.GetActive())
            Debug.Log("New Card = " + cardData.genericData.name);
        return newGo.gameObject.GetActive();
    }

    private void Update()
    {
        if (isInthePocket)
        {
            cardLocalPosition = transform.parent.localPosition;
        }
    }

    private float oldParentLocalY;

    /// <summary>
    /// When isChangeParent is set, the card is first reparented two levels above the pocket grid,
    /// keeping its world position. The lift distance is worked out in the delayed callback, after
    /// the reparent, so localPosition.y is measured in the new parent's space.
    /// </summary>
    private void MakeSureTweenerAni()
    {
        float moveDistance = 100.0f;
        if (isChangeParent)
        {
            gameObject.transform.SetParent(CardPocketPanel.instance.contentGridTF.parent.parent.transform, true);
        }

        GameUtility GU = GameUtility.GetInstance();
        GU.DelayTime(0.001f, () =>
        {
            // Locked cards lift 45. Unlocked pocket cards lift 174 - y and so end at local y 174;
            // for example, from y 30 they lift 144. All other cards lift 100. The move is
            // relative, and selectTween is replaced on every call.
            if (lockEnable)
            {
                moveDistance = 45.0f;
                selectTween = transform.DOLocalMoveY(moveDistance, 0.2f);
            }
            else
            {
                if (isChangeParent)
                {
                    moveDistance = 174.0f - transform.localPosition.y;
                }
                selectTween = transform.DOLocalMoveY(moveDistance,0.2f); 
            }
            
            selectTween.SetAutoKill(false);
            selectTween.SetRelative(true);
            selectTween.Pause();
            selectTween.OnPlay(()=>
            {
                State = CardState.UnSelect;
            });
            selectTween.OnComplete(() =>
            {
                State = CardState.Select;
            });
            selectTween.PlayForward();
        });

    }

    #region UIMessage
    /// <summary>
    /// Removal in UnRegisterEvent uses the same event names and handlers, so the two methods must
    /// stay paired.
    /// </summary>
    public void RegisterEvent()
    {
        EventDispatcher.GetInstance().MainEventManager.AddEventListener<int, int>("event_card_level", OnCardLevelUpdate);
        EventDispatcher.GetInstance().MainEventManager.AddEventListener<int>("event_newcard_have", OnNewCardHave);
    }

    public void UnRegisterEvent()
    {
        EventDispatcher.GetInstance().MainEventManager.RemoveEventListener<int, int>("event_card_level", OnCardLevelUpdate);
        EventDispatcher.GetInstance().MainEventManager.RemoveEventListener<int>("event_newcard_have", OnNewCardHave);
    }

    /// <summary>
    /// Other cards' events are ignored. The card reloads its data at the new level, refreshes the
    /// level text, slider and cost, and then assigns State again to itself so the buttons reflect
    /// the new upgrade and coin status.
    /// </summary>
    public void OnCardLevelUpdate(int cardID, int cardLevel)
    {
        if (cardID != cardData.genericData.id)
        {
            return;
        }
        cardData = GamePlayData.GetInstance().GetCardData(cardData.genericData.id, cardLevel);
        int num = GamePlayData.GetInstance().GetPlayerCardNum(cardData.genericData.id);
        levelNumText.text = cardLevel + "级";
        if (cardData.nextLevelData.level != -1)
        {
            cesSpt.UpdateSlider(num, cardData.currentLevelData.upgCard);
            upgNumText.text = cardData.currentLevelData.upgCoin.ToString();
        }
        else
        {
            cesSpt.UpdateFullLevel();
        }

        this.State = State;
    }
    
    /// <summary>
    /// Shows the new badge and marks the card so the next click refreshes the race panel's tips.
    /// </summary>
    public void OnNewCardHave(int cardID)
    {
        if (cardID == cardData.genericData.id)
        {
            newGo.SetActive(true);
            isANewCard = true;
        }
    }
    #endregion

    /// <summary>
    /// Puts the upgrade button back in the first slot, undoing the y offset used on guide step 5.
    /// </summary>
    public void CarPositionControl()
    {
        upgBtnGo.transform.localPosition = btnPoint1;
    }
}
