/*
 * Shows the player's pocket of cards in a vertical grid whose height is calculated in rows of
 * three. UpdateCardList wraps each card object in a newly created CardPanel holder under the grid,
 * marks it as in the pocket and resizes the grid, and RemoveCardPanel shrinks the grid again when
 * a card leaves. Init must run first because it supplies the CardBag used for recycling and
 * creates cardPanelList. cardOldPocketList remembers the list shown last so that its cards can be
 * returned to their own panels when a different list arrives, and it is cleared on disable.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using DG.Tweening;

public class CardPocketPanel : MonoBehaviour, IEventListener
{
	private float pageWidth;
	private float blockWidth;
	private int pageCardNum;
	private int pageNum;
	/// <summary>
	/// length变化的Content Grid
	/// </summary>
	public Transform contentGridTF;
	private List<GameObject> cardList;
	private CardBag cbScript;
    private ScrollViewPage svpScript;
    private PagePreview ppScript;

    private GameObject leftBtnGo;
    private GameObject rightBtnGo;
    private List<GameObject> cardPanelList;

    /// <summary>
    /// Tween for the current grid scroll, created by GridDoMoveAnimation and paused by
    /// OnPauseGridAnimation.
    /// </summary>
    private Tweener moveTweener;
    public static CardPocketPanel instance;


    //检测是否在内存的卡片数据是否发生改变
    private List<GameObject> cardOldPocketList;
    /// <summary>
    /// pageWidth is the adaptive screen width plus this panel's sizeDelta.x, and each of the 6
    /// blocks gets a sixth of it; for example, width 1080 and sizeDelta.x -60 give 1020 and 170.
    /// </summary>
    private void Awake()
	{
		pageCardNum = 6;
		pageWidth = UIAdaptation.Width + transform.GetComponent<RectTransform>().sizeDelta.x;
		blockWidth = pageWidth / pageCardNum;
		contentGridTF = GameUtility.FindDeepChild(gameObject, "CardGridPanel");
        // The static instance always refers to the panel that woke most recently.
        instance = this;
	}

	private void OnEnable()
	{
		RegisterEvent();
        // The check runs 0.05 s after enabling instead of at once, and it needs cbScript from
        // Init. During the novice guide, outside clicks on the bag are first switched on, and
        // CheckWhichCanBeUsed may switch them off again when it shows a guide step.
        GameUtility.GetInstance().DelayTime(0.05f, () =>
        {
            if (GamePlayData.GetInstance().IsNeedGuide() == true)
            {
                cbScript.OutClickControl(true);
            }
            CheckWhichCanBeUsed();
        });
	}

	private void OnDisable()
	{
		UnRegisterEvent();
        // With the remembered list gone, the next UpdateCardList will not try to send the old
        // cards back to their panels.
        cardOldPocketList = null;
	}

    //卡牌栏初始化
    public void Init(CardBag cb)
    {
        // On a repeat call, the holders from the previous UpdateCardList are destroyed, and any
        // card still parented under a holder is destroyed with it.
        cbScript = cb;
        if (null == cardPanelList)
        {
            cardPanelList = new List<GameObject>();
        }
        else
        {
            foreach (var obj in cardPanelList)
            {
                GameObject.Destroy(obj);
            }
        }
        cardPanelList.Clear();
    }

    /// <summary>
    /// The check below compares list references, not contents. Old holders have their card marked
    /// out of the pocket and handed to the bag before the holder is destroyed, and then a new
    /// holder is built for each incoming card.
    /// </summary>
    public void UpdateCardList(List<GameObject> cardPocketList)
    {
        //判断与内存中目前的数组是否一致
        if (cardOldPocketList != cardPocketList && null != cardOldPocketList)
        {
            BackAllCardToCardPanel(cardOldPocketList);
        }

        foreach (var obj in cardPanelList)
        {
            var card = obj.transform.Find("Card").gameObject;
            card.GetComponent<Card>().isInthePocket = false;
            cbScript.CardRecycle(card);
            GameObject.Destroy(obj);
        }
        cardPanelList.Clear();
        int n=0;
        foreach (var itemCard in cardPocketList)
        {
            var cardPanel = new GameObject("CardPanel");
            cardPanel.AddComponent<RectTransform>();
            cardPanel.transform.SetParent(contentGridTF, false);
            // The card sits at its holder's origin, and it keeps a reference to the holder in
            // cardPanel so it can be returned there later.
            itemCard.transform.SetParent(cardPanel.transform, false);
            itemCard.GetComponent<Card>().ResetWithEquipEnable(false);
            itemCard.GetComponent<Card>().cardPanel = cardPanel;
            itemCard.GetComponent<Card>().isInthePocket = true;
            itemCard.transform.localPosition = Vector3.zero;
            // Only the first three cards, the top row, get isChangeParent, which
            // GridDoMoveAnimation checks before it notifies CardController at the end of a scroll.
            if (n < 3)
            {
                itemCard.GetComponent<Card>().isChangeParent = true;
            }
            cardPanelList.Add(cardPanel);
            n++;
        }

        // Holder positions are read 0.1 s later instead of now, and cards that left the pocket in
        // the meantime are skipped.
        GameUtility.GetInstance().DelayTime(0.1f, () =>
        {
            foreach (var item in cardPocketList)
            {
                if(item.GetComponent<Card>().isInthePocket == true)
                {
                    item.GetComponent<Card>().cardLocalPosition = item.transform.parent.localPosition;
                }
            }
        });
        //重算长度
        ChangeLengthOfGrid(cardPanelList.Count);
        // The grid is found by name and pushed down to y = -2 × screen height, for example -3840
        // on a screen 1920 pixels tall.
        var rect = GameObject.Find("CardGridPanel").GetComponent<RectTransform>();
        rect.localPosition = new Vector3(rect.localPosition.x, -Screen.height * 2, 0);
        // The caller's list object is stored, so later removals in RemoveCardPanel change that
        // same list.
        cardOldPocketList = cardPocketList;
    }
    
    /// <summary>
    /// Needs UpdateCardList to have run since the last disable, because cardOldPocketList is null
    /// until then.
    /// </summary>
    public void UpdateCardPositionMessage()
    {
        foreach (var item in cardOldPocketList)
        {
            if (item.GetComponent<Card>().isInthePocket == true)
            {
                item.GetComponent<Card>().cardLocalPosition = item.transform.parent.localPosition;
            }
        }
    }

    /// <summary>
    /// Acts only during the novice guide and looks only at the first child of the grid before
    /// returning. If the player owns at least one of that card and the guide is at step 2, the
    /// guide is reset. After 0.3 s a guide panel is then built over that card under
    /// UIRootFront/UIRootMain, and outside clicks on the bag are switched off.
    /// </summary>
    private void CheckWhichCanBeUsed()
    {
        foreach (Transform item in contentGridTF)
        {
            if (GamePlayData.GetInstance().IsNeedGuide() == true)
            {
                if (GamePlayData.GetInstance().GetPlayerCardNum(item.GetChild(0).GetComponent<Card>().cardData.genericData.id) > 0 && GamePlayData.GetInstance().GetNoviceGuideId() == 2)
                {
                    GamePlayData.GetInstance().ClearGuideBackAll();
                    var guide = GameObject.Find("UIRootFront/UIRootMain");
                    GameUtility.GetInstance().DelayTime(0.3f, () =>
                    {
                        cbScript.OutClickControl(false);
                        NoviceGuide.instance.CreateGuidePanel(guide.transform, transform.GetChild(0), item.GetChild(0).gameObject);
                    });
                }
                return;
            }
        }
    }

    /// <summary>
    /// Returns only cards that have a cardPanel. Both pocket flags are cleared and the card is
    /// reparented to the origin of its own panel, since a local position of zero is kept when
    /// worldPositionStays is false.
    /// </summary>
    public void BackAllCardToCardPanel(List<GameObject> cardPocketList)
    {
        foreach (var item in cardPocketList)
        {
            if (item.GetComponent<Card>().cardPanel != null)
            {
                item.GetComponent<Card>().isInthePocket = false;
                item.GetComponent<Card>().isChangeParent = false;
                item.transform.localPosition = Vector3.zero;
                item.transform.SetParent(item.GetComponent<Card>().cardPanel.transform, false);
            }
        }
    }

    /// <summary>
    /// Tweens the grid's local y to -position over 0.2 s with a linear ease. A position above -120
    /// is treated as the top: if the grid is already below y 230, nothing moves and CardController
    /// is told at once, otherwise the grid goes to y 226. Deeper targets are capped at grid height
    /// minus 226; for example, height 1045 and position -900 give y 819.
    /// </summary>
    public void GridDoMoveAnimation(float position, Card cardScript)
    {
        float fold = 0.2f;
        if (position > -120)
        {
            if (contentGridTF.transform.localPosition.y < 230)
            {
                CardController.instance.OnGridAnimationEnd();
                return;
            }
            position = -226;
            fold = 0.2f;
        }
        else if (contentGridTF.GetComponent<RectTransform>().sizeDelta.y - 226 < -position)
        {
            position = -(contentGridTF.GetComponent<RectTransform>().sizeDelta.y - 226);
        }
        moveTweener = contentGridTF.GetComponent<RectTransform>().DOLocalMoveY(-position, fold);
        moveTweener.SetEase(Ease.Linear);
        moveTweener.PlayForward();
        // The end-of-scroll notification is attached only for top-row cards.
        if (cardScript.isChangeParent)
        {
            moveTweener.OnComplete(() =>
            {
                CardController.instance.OnGridAnimationEnd();
            });
        }
    }
    
    /// <summary>
    /// Requires GridDoMoveAnimation to have run, since moveTweener is set only there.
    /// </summary>
    public void OnPauseGridAnimation()
    {
        moveTweener.Pause();
    }

    /// <summary>
    /// cardpanel是由card内部删除
    /// </summary>
    /// <param name="cardPanel"></param>
    public void RemoveCardPanel(GameObject cardPanel,GameObject card)
    {
        // Removes the holder and the card from the tracked lists (the card list is the caller's
        // list), marks the new first three cards for isChangeParent, destroys the holder after
        // 0.01 s and resizes the grid.
        cardPanelList.Remove(cardPanel);
        cardOldPocketList.Remove(card);
        int n = 0;
        foreach (var item in cardOldPocketList)
        {
            if (n < 3)
            {
                item.GetComponent<Card>().isChangeParent = true;
            }
            n++;
        }
        GameObject.Destroy(cardPanel, 0.01f);
        ChangeLengthOfGrid(cardPanelList.Count);
    }

    /// <summary>
    /// Height is 209 for each full row of three, plus another 209 for a partial row: 7 cards give
    /// 209 × 2 + 209 = 627, and 6 cards give 418. length decides only whether a partial row exists;
    /// the full-row count comes from cardPanelList.
    /// </summary>
    private void ChangeLengthOfGrid(int length)
    {
        int n = 0;
        if(length%3 != 0)
        {
            n = 209;
        }
        GameObject.Find("CardGridPanel").GetComponent<RectTransform>().sizeDelta = new Vector2(GameObject.Find("CardGridPanel").GetComponent<RectTransform>().sizeDelta.x, 209 * (cardPanelList.Count / 3) + n);
    }

    public void OnLeftClick()
    {
    }

    public void OnRightClick()
    {
    }

    private void UpdatePageNum(bool reset = false)
    {
    }

    public void OnUpdateCurrentPageCount()
    {
    }

    public void OnUpdateTotalPageCount()
    {
    }

    /// <summary>
    /// Paired with UnRegisterEvent in OnEnable and OnDisable, so the page-count events reach only
    /// an enabled panel.
    /// </summary>
    public void RegisterEvent()
    {
        EventDispatcher.GetInstance().MainEventManager.AddEventListener("event_cardpage_current", OnUpdateCurrentPageCount);
        EventDispatcher.GetInstance().MainEventManager.AddEventListener("event_cardpage_total", OnUpdateTotalPageCount);
    }

    public void UnRegisterEvent()
    {
        EventDispatcher.GetInstance().MainEventManager.RemoveEventListener("event_cardpage_current", OnUpdateCurrentPageCount);
        EventDispatcher.GetInstance().MainEventManager.RemoveEventListener("event_cardpage_total", OnUpdateTotalPageCount);
    }
}
