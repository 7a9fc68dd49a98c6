/*
 * Runs the card deck window. On each enable, Init binds every pooled card object to the
 * CardController, restores the saved race and deck slot from GamePlayData, wires the race, slot
 * and function filter panels to the On…Change callbacks, and calls UpdateCardList. UpdateCardList
 * splits the filtered cards into equipped and pocket lists for CardEquipPanel and CardPocketPanel.
 * Every filter change first writes the equip panel's current card ids back to GamePlayData under
 * the old race and slot, because UpdateCardList rebuilds both panels from that stored data. The
 * back button saves the same way and uploads every deck to the server.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CardBag : UIBaseWindow
{
    /// <summary>
    /// Filter panels and card panels, found by child name in Awake; the handlers and UpdateCardList
    /// use them without null checks.
    /// </summary>
    private CardRacePanel crpScript = null;
    private CardIndexPanel cipScript = null;
    private CardFuncPanel cfpScript = null;
    private CardPocketPanel cppScript = null;
    private GameObject cameraFrontGo;
    private CardEquipPanel cepScript = null;
    private CardController ccScript = null;
    /// <summary>
    /// Currently shown race, deck slot and function filter; together they pick which stored equip
    /// list and card list UpdateCardList reads.
    /// </summary>
    private CardRaceType crtCurrent;
    private CardIndexType citCurrent;
    private CardFuncType cftCurrent;
    private GameObject backBtnGo = null;
    private GameObject defaultBtnGo = null;
    private GameObject cardPrefab = null;
    /// <summary>
    /// Ids of every owned card across all races and functions; GetFirstCanUpGradeCard scans it in
    /// this order.
    /// </summary>
    private List<int> cardHaveIDList;
    /// <summary>
    /// Card objects keyed by card id, from UIResourceManager; Init re-initialises each one on every
    /// enable.
    /// </summary>
    private Dictionary<int, GameObject> cardGoDic;
    private Image outClick = null;
    /// <summary>
    /// Pocket card objects from the last UpdateCardList, kept so OnBackClick can hand them back to
    /// the pocket panel; null until the first rebuild.
    /// </summary>
    private List<GameObject> cardPocketList;

    /// <summary>
    /// Lookups here run once per object lifetime, while Init runs on every enable through
    /// OnWindowEnable.
    /// </summary>
    private void Awake()
    {
        crpScript = GameUtility.FindDeepChild<CardRacePanel>(gameObject, "CardRacePanel");
        cipScript = GameUtility.FindDeepChild<CardIndexPanel>(gameObject, "CardIndexPanel");
        cfpScript = GameUtility.FindDeepChild<CardFuncPanel>(gameObject, "CardFuncPanel");
        cppScript = GameUtility.FindDeepChild<CardPocketPanel>(gameObject, "CardPocketPanel");
        cameraFrontGo = GameObject.Find("UI/CameraFront");
        cepScript = GameUtility.FindDeepChild<CardEquipPanel>(gameObject, "CardEquipPanel");
        ccScript = GameUtility.FindDeepChild<CardController>(gameObject, "CardController");

        backBtnGo = GameUtility.FindDeepChild(gameObject, "Button-Back").gameObject;
        defaultBtnGo = GameUtility.FindDeepChild(gameObject, "Button-Default").gameObject;
        outClick = GameUtility.FindDeepChild<Image>(gameObject, "outClick");
        cardPrefab = UIResourceManager.GetInstance().GetCardPrefab();

        EventTriggerListener.OnClickAdd(backBtnGo, OnBackClick);
        EventTriggerListener.OnClickAdd(defaultBtnGo, OnDefaultClick);
    }

    private void Init()
    {
        // Each card gets the controller before its id-based Init, so its click handling can reach
        // CardController.
        cardGoDic = UIResourceManager.GetInstance().GetAllCardGo();
        cardHaveIDList = GamePlayData.GetInstance().GetPlayerCardHaveIDList(CardRaceType.All, CardFuncType.All);
        foreach (var itemTemp in cardGoDic)
        {
            itemTemp.Value.GetComponent<Card>().InitController(ccScript);
            itemTemp.Value.GetComponent<Card>().Init(itemTemp.Key);
        }
        crtCurrent = GamePlayData.GetInstance().GetSelectCardRaceType();
        crpScript.SetCurrentRaceType(crtCurrent);
        citCurrent = GamePlayData.GetInstance().GetPlayerCardEquipIndex(crtCurrent);
        cftCurrent = CardFuncType.All;
        // When CheckRaceIsLocked returns false for the saved race, the filter falls back to
        // Science. crpScript was already given the saved race above, and Init now passes Science.
        if (!GamePlayData.GetInstance().CheckRaceIsLocked(crtCurrent))
        {
            crtCurrent = CardRaceType.Science;
        }
        crpScript.Init(crtCurrent, OnCardRaceChange);
        cipScript.Init(citCurrent, OnCardIndexChange);
        cfpScript.Init(cftCurrent, OnCardFuncChange);
        // Both card panels are initialised before ccScript.Init receives them, and all panels are
        // ready before UpdateCardList fills them.
        cppScript.Init(this);
        cepScript.Init(this);
        ccScript.Init(cepScript, cppScript);
        UpdateCardList();
    }

    private void OnDestroy()
    {
        UIResourceManager.GetInstance().RecycleAllCard();
    }

    /// <summary>
    /// Saves the current race and the equipped card ids for the current race and slot, then uploads
    /// every deck. The window is recycled and popped only inside the response callback, and only
    /// when the code is 500.
    /// </summary>
    public void OnBackClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        if (cardPocketList != null)
        {
            // Returns the pocket cards to the card panel before the window closes; skipped if
            // UpdateCardList never ran.
            cppScript.BackAllCardToCardPanel(cardPocketList);
        }
        GamePlayData.GetInstance().SetSelectCardRaceType(crtCurrent);
        GamePlayData.GetInstance().SetPlayerCardEquipIDList(crtCurrent, citCurrent, cepScript.GetCardEquipIDList());
        //添加上传卡牌   
        Hashtable deckTable = new Hashtable();
        // Walks every race from Science to Market and every slot from One to Three, so the table
        // holds one entry per race and slot pair, keyed by GetCardEquipIndexKey and holding the id
        // list as a string. It relies on the enum values being consecutive.
        for (CardRaceType t = CardRaceType.Science; t <= CardRaceType.Market; t++)
        {
            for (CardIndexType index = CardIndexType.One; index <= CardIndexType.Three; index++)
            {
                string tempKey = GamePlayData.GetInstance().GetCardEquipIndexKey(t, index);
                string tempValue = KFConvert.ToString(GamePlayData.GetInstance().GetPlayerCardEquipIDList(t, index));
                deckTable.Add(tempKey, tempValue);
            }
        }
        BrareRa.HttpHelper.UpdateDeck(deckTable, (r_data) =>
        {
            if (r_data.code == 500)
            {
                UIResourceManager.GetInstance().RecycleAllCard();
                UIMainController.GetInstance().Pop();
            }
        });
        if (GamePlayData.GetInstance().IsNeedGuide())
        {
        }
    }

    private static BrareRa.ResponseCallback acc;

    private static BrareRa.ResponseCallback acd;

    /// <summary>
    /// Static form of the upload in OnBackClick. It builds the same race by slot deck table from
    /// GamePlayData without touching any window, and it only logs when the code is 500.
    /// </summary>
    public static void UpdateCardMessage()
    {
        Hashtable deckTable = new Hashtable();
        for (CardRaceType t = CardRaceType.Science; t <= CardRaceType.Market; t++)
        {
            for (CardIndexType index = CardIndexType.One; index <= CardIndexType.Three; index++)
            {
                string tempKey = GamePlayData.GetInstance().GetCardEquipIndexKey(t, index);
                string tempValue = KFConvert.ToString(GamePlayData.GetInstance().GetPlayerCardEquipIDList(t, index));
                deckTable.Add(tempKey, tempValue);
            }
        }

        BrareRa.HttpHelper.UpdateDeck(deckTable, (r_data) =>
        {
            if (r_data.code == 500)
            {
                Debug.Log("更新成功");
            }
        });
    }

    ///检测引导状态, 获取第一个可以升级的卡
    private void GetFirstCanUpGradeCard()
    {
        // Stays -1 when no owned card passes GetCardUpgEnable, and then the method returns with no
        // guide.
        int tempCardId = -1;
        foreach (var cardId in cardHaveIDList)
        {
            // Looks each owned id up in cardGoDic, so every id in cardHaveIDList must have a
            // pooled card object.
            if (GamePlayData.GetInstance().GetCardUpgEnable(cardGoDic[cardId].GetComponent<Card>().CardData))
            {
                //卡牌ID有值说明该卡可以升级
                tempCardId = cardId;
                break;
            }
        }
        if (tempCardId < 0)
        {
            return;
        }

        GameObject go = UIResourceManager.GetInstance().GetCardGo(tempCardId);
        // Opens the guide only while a guide is needed and its step id is 5. The 0.4 s delay runs
        // the panel creation after the window has been set up.
        if (GamePlayData.GetInstance().IsNeedGuide() && GamePlayData.GetInstance().GetNoviceGuideId() == 5)
        {
            GameUtility.GetInstance().DelayTime(0.4f, () =>
            {
                GamePlayData.GetInstance().ClearGuideBackAll();
                GameObject gobj = GameObject.Find("UIRootFront/UIRootMain");//UIRootMain的transfor全屏，所以暂时这么找了
                // Hides the full-screen click blocker that OnWindowEnable showed, so the guide
                // panel can take the touches.
                outClick.gameObject.SetActive(false);
                NoviceGuide.instance.CreateGuidePanel(gobj.transform, go.transform.parent, go.transform.gameObject, null, false, true, true);
            });
        }
    }

    /// <summary>
    /// The default button shows only when the slot being viewed differs from the race's stored
    /// default slot.
    /// </summary>
    private void UpdateDefaultShow()
    {
        defaultBtnGo.SetActive(GamePlayData.GetInstance().GetPlayerCardEquipIndex(crtCurrent) != citCurrent);
    }

    public void OnDefaultClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        // The button is re-evaluated only after the server answers with code 500.
        BrareRa.HttpHelper.SetDefaultdeck(crtCurrent, citCurrent, (r_data) =>
        {
            if (r_data.code == 500)
            {
                UpdateDefaultShow();
            }
        });
    }

    public void OnCardRaceChange(CardRaceType crt)
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        // Clicking the race already shown still plays the sound but changes nothing.
        if (crtCurrent == crt)
        {
            return;
        }
        // Stores the equip panel's ids under the old race and slot before crtCurrent changes.
        // Otherwise the arrangement is lost when UpdateCardList reloads from GamePlayData.
        GamePlayData.GetInstance().SetPlayerCardEquipIDList(crtCurrent, citCurrent, cepScript.GetCardEquipIDList());
        crtCurrent = crt;
        crpScript.SetCurrentRaceType(crtCurrent);
        // Keeps the shared race in CardRacePanel in step, because CardController.OnCardEquipClick
        // rejects cards whose race differs from it.
        CardRacePanel.instance.currentCRT = crt;
        // A race change jumps to that race's stored default slot and resets the function filter to
        // All.
        citCurrent = GamePlayData.GetInstance().GetPlayerCardEquipIndex(crtCurrent);
        cipScript.SetToggleSelect(citCurrent);
        cftCurrent = CardFuncType.All;
        cfpScript.SetToggleSelect(cftCurrent);
        UpdateCardList();
    }
    
    public void OnCardIndexChange(CardIndexType cit)
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        if (citCurrent == cit)
        {
            return;
        }
        // Same save-before-switch rule as in OnCardRaceChange, under the slot being left.
        GamePlayData.GetInstance().SetPlayerCardEquipIDList(crtCurrent, citCurrent, cepScript.GetCardEquipIDList());
        citCurrent = cit;
        cftCurrent = CardFuncType.All;
        cfpScript.SetToggleSelect(cftCurrent);
        UpdateCardList();
    }

    public void OnCardFuncChange(CardFuncType cft)
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        if (cftCurrent == cft)
        {
            return;
        }
        // Saves before filtering, because the rebuilt pocket list depends on the function filter.
        GamePlayData.GetInstance().SetPlayerCardEquipIDList(crtCurrent, citCurrent, cepScript.GetCardEquipIDList());
        cftCurrent = cft;
        UpdateCardList();
    }

    /// <summary>
    /// Clears the pocket and parent-change flags before pooling, so a reused card does not carry
    /// pocket state.
    /// </summary>
    public void CardRecycle(GameObject card)
    {
        card.GetComponent<Card>().isInthePocket = false;
        card.GetComponent<Card>().isChangeParent = false;
        UIResourceManager.GetInstance().RecycleCard(card);
    }

    //排序卡牌
    public static int CardCompare(GameObject card1, GameObject card2)
    {
        Card cs1 = card1.GetComponent<Card>();
        Card cs2 = card2.GetComponent<Card>();
        if (cs1 == null)
        {
            if (cs2 == null)
            {
                return 0;
            }
            return 1;
        }
        else
        {
            if (cs2 == null)
            {
                return -1;
            }
        }

        if (cs1.LockEnable)
        {
            if (cs2.LockEnable)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }
        else if (cs2.LockEnable)
        {
            return -1;
        }

        int compare;

        CardData cd1 = cs1.CardData;
        CardData cd2 = cs2.CardData;
        compare = cd1.genericData.id.CompareTo(cd2.genericData.id);
        return compare;
    }

    public void UpdateCardList()
    {
        // The card list depends on race and function filter, but the equip list depends on race
        // and slot only. Except removes the equipped ids from the pocket and also drops duplicate
        // ids.
        List<int> allCardList = GamePlayData.GetInstance().GetAllCardIDList(crtCurrent, cftCurrent);
        List<int> equipCardList = GamePlayData.GetInstance().GetPlayerCardEquipIDList(crtCurrent, citCurrent);
        List<int> pocketCardList = allCardList.Except(equipCardList).ToList();

        List<GameObject> cardEquipList = new List<GameObject>();
        cardPocketList = new List<GameObject>();
        foreach (var card in equipCardList)
        {
            cardEquipList.Add(UIResourceManager.GetInstance().GetCardGo(card));
        }
        foreach (var card in pocketCardList)
        {
            cardPocketList.Add(UIResourceManager.GetInstance().GetCardGo(card));
        }
        // Only the pocket is sorted; equipped cards keep the stored slot order, which
        // CardEquipPanel maps to slots 1, 2, 3 and onward.
        cardPocketList.Sort(CardCompare);
        foreach (var item in cardPocketList)
        {
            CardData tempdata = item.GetComponent<Card>().CardData;
            int id = tempdata.genericData.id;
        }
        // Clears the controller's selection before the panels re-parent cards, so no stale
        // selected object survives the rebuild.
        ccScript.UpdateCardList();
        cppScript.UpdateCardList(cardPocketList);
        cepScript.UpdateCardList(cardEquipList);
        UpdateDefaultShow();
    }

    public void OnEquipCard()
    {
        ccScript.OnEquipCard();
    }

    /// <summary>
    /// Init, then the guide blocker, then the upgrade guide, because GetFirstCanUpGradeCard reads
    /// the cardHaveIDList and cardGoDic filled by Init.
    /// </summary>
    public override void OnWindowEnable()
    {
        Init();
        if (GamePlayData.GetInstance().IsNeedGuide())
            outClick.gameObject.SetActive(true);
        GetFirstCanUpGradeCard();
    }

    public override void OnWindowEnter()
    {
        crpScript.UpdateToggleTips();
    }

    private void OnEnable()
    {
        OnEnter();
    }

    /// <summary>
    /// Turns off the blur and blocker, and resets the guide back state while a guide is running.
    /// </summary>
    private void OnDisable()
    {
        OnExit();
        if (GamePlayData.GetInstance().IsNeedGuide())
        {
            GamePlayData.GetInstance().ClearGuideBackAll();
        }
    }

    private void OnEnter()
    {
        cameraFrontGo.GetComponent<BlurBehind>().enabled = true;
    }

    private void OnExit()
    {
        outClick.gameObject.SetActive(false);
        // Null-checked here but not in OnEnter, which runs on enable and needs the camera object
        // to exist.
        if (cameraFrontGo != null)
        {
            cameraFrontGo.GetComponent<BlurBehind>().enabled = false;
        }
    }

    public void OutClickControl(bool state)
    {
        outClick.gameObject.SetActive(state);
    }
}
