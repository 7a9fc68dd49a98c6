/*
 * Runs the reveal of cards from an opened supply box. Enabling the window rebuilds the cards from
 * GamePlayData, normal cards first and extra cards after them in allOpenCardList, each wrapped in
 * its own cloned panel and hidden. OnCardRotateAnimationEnd reveals one normal card per call: it
 * replays the box animation and moves that card's panel into the grid. ChangeCardParent then
 * starts the card's own animation, and once the normal cards are done it releases all extra cards
 * together. cardCount is the shared one-based cursor, and once it passes the total the scroll view
 * and check buttons are turned on.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class SupplyOpen : UIBaseWindow 
{   
    GameObject supplyCardPrefab;

    // Object
    GameObject norSureBtnGo;
    GameObject extSureBtnGo;
    Camera cameraFront;
    GameObject norGo;
    GameObject extGo;
    GameObject extPanelGo;
    Image supplyBoxImage;
    GameObject cardListPanel;
    ScrollRect scorllRectObj;
    GridLayoutGroup gridLayOutObj;
    GameObject cardPanel;
    GameObject cardEndParent;
    DOTweenAnimation supplyBoxImageAnimation;
    // 属性
    private List<GameObject> norCardList;
    private List<GameObject> extCardList;
    /// <summary>
    /// Normal cards come first and extra cards after them; all index arithmetic with norCardCount
    /// depends on this order.
    /// </summary>
    public List<SupplyCard> allOpenCardList;
    /// <summary>
    /// One-based position of the next card to reveal; a value above allOpenCardList.Count means
    /// every card is out.
    /// </summary>
    public int cardCount;
    /// <summary>
    /// Number of normal cards, counted only by CreateNorCards.
    /// </summary>
    public int norCardCount;
    int index = 0;
    int otherindex = 0;
    float localPositionX;

    void Awake()
    {
        supplyCardPrefab = UIResourceManager.GetInstance().GetSupplyCardPrefab();

        norGo = GameUtility.FindDeepChild(this.gameObject,"Nor").gameObject;
        extGo = GameUtility.FindDeepChild(this.gameObject,"Ext").gameObject;
        extPanelGo = GameUtility.FindDeepChild(extGo,"Image-Panel").gameObject;


        norSureBtnGo = GameUtility.FindDeepChild(this.gameObject, "Button-NorSure").gameObject;
        extSureBtnGo = GameUtility.FindDeepChild(extGo, "Button-ExtSure").gameObject;
        cardListPanel = GameUtility.FindDeepChild(this.gameObject, "cardList").gameObject;

        scorllRectObj = GameUtility.FindDeepChild<ScrollRect>(this.gameObject, "RewardCardPanel");
        gridLayOutObj = GameUtility.FindDeepChild<GridLayoutGroup>(this.gameObject, "gridPanel");
        cardPanel = GameUtility.FindDeepChild(this.gameObject, "cardPanel").gameObject;

        supplyBoxImage = GameUtility.FindDeepChild<Image>(this.gameObject, "supplyBoxImage");
        supplyBoxImageAnimation = supplyBoxImage.GetComponent<DOTweenAnimation>();

        EventTriggerListener.OnClickAdd(norSureBtnGo, OnNorSureClick);
        EventTriggerListener.OnClickAdd(extSureBtnGo, OnExtSureClick);
        // These lists last for the window's lifetime and are emptied at each opening by Init().
        norCardList = new List<GameObject>();
        extCardList = new List<GameObject>();
        allOpenCardList = new List<SupplyCard>();
    }   

    private Vector3 GetCardPosition(int index, int total, bool ext)
    {
        if (ext)
        {
            float interval = 340 - total * 30;
            float startX = -(total * interval) * 0.5f + (index + 0.5f) * interval;

            return new Vector3(startX, 15, 0);
        }
        else
        {
            float interval = 370 - total * 30;
            float startX = -(total * interval) * 0.5f + (index + 0.5f) * interval;

            return new Vector3(startX, 50, 0);
        }
    }

    /// <summary>
    /// 初始化开启箱子
    /// </summary>
    /// <param name="supplyData"></param>
    public void Init(SupplyData supplyData)
    {      
        supplyBoxImage.sprite = UIResourceManager.GetInstance().GetSupplyBox(supplyData.type);
        // cameraFront is assigned only here, so this call must come before the window is disabled,
        // when its size is set back to 100.
        cameraFront = GameObject.Find("UI/CameraFront").GetComponent<Camera>();
        cameraFront.orthographicSize = 8;
    }
    /// <summary>
    /// 初始化抽到的卡牌
    /// </summary>
    private void Init()
    {
        foreach (GameObject count in norCardList)
        {
            Destroy(count);
        }

        // Cards from a previous opening are destroyed before the lists are cleared, so reopening
        // does not stack cards.
        norCardList.Clear();

        foreach (GameObject count in extCardList)
        {
            Destroy(count);
        }

        extCardList.Clear();
        allOpenCardList.Clear();

        norSureBtnGo.SetActive(false);
        extGo.SetActive(false);
        extSureBtnGo.SetActive(false);
        norCardCount = 0;
        supplyBoxImage.gameObject.SetActive(true);
        scorllRectObj.enabled = false;
        
        CreateNorCards();
        CreateExtCards();

        // Set after the cards are built, so the first reveal takes index 0.
        cardCount = 1;
        int num = allOpenCardList.Count;
        SetGridLayOutLength(num);
        // The first reveal starts half a second after the window is enabled.
        GameUtility.GetInstance().DelayTime(0.5f, () =>
        {
            StartCoroutine(OnCardRotateAnimationEnd());
        });
    }

    /// <summary>
    /// 初始化物品数据
    /// </summary>
    private void CreateNorCards()
    {
        Dictionary<int, int> norContentDic = new Dictionary<int, int>();

        norContentDic = GamePlayData.GetInstance().SupplyCardNorDic;

        foreach (KeyValuePair<int, int> count in norContentDic)
        {
            GameObject newSupplyCard = GameObject.Instantiate(supplyCardPrefab);
            // The key and value of each entry go to the card unchanged, together with this window.
            newSupplyCard.transform.GetComponent<SupplyCard>().Init(count.Key, count.Value, this);
            newSupplyCard.gameObject.SetActive(false);

            GameObject newCardPanel = GameObject.Instantiate(cardPanel);
            // 设置UI元素缩放
            newCardPanel.transform.localScale = Vector3.one;
            newCardPanel.transform.localPosition = Vector3.zero;

            // The card sits at the origin of its own panel. The panel, not the card, is later
            // moved into the grid and handed to the card as its slot.
            newSupplyCard.transform.SetParent(newCardPanel.transform, true);
            newSupplyCard.transform.localPosition = Vector3.zero;

            // Passing false keeps the scale and position set above as local values under
            // cardListPanel.
            newCardPanel.transform.SetParent(cardListPanel.transform, false);

            norCardList.Add(newCardPanel);
            allOpenCardList.Add(newSupplyCard.GetComponent<SupplyCard>());
            norCardCount++;
        }
    }

    /// <summary>
    /// 初始化物品数据
    /// </summary>
    private void CreateExtCards()
    {
        Dictionary<int, int> extContentDic = new Dictionary<int, int>();

        extContentDic = GamePlayData.GetInstance().SupplyCardExtDic;

        foreach (KeyValuePair<int, int> count in extContentDic)
        {
            GameObject newSupplyCard = GameObject.Instantiate(supplyCardPrefab);
            newSupplyCard.transform.GetComponent<SupplyCard>().Init(count.Key, count.Value, this);
            // Only cards from this dictionary get the extra flag, and they are not counted in
            // norCardCount.
            newSupplyCard.transform.GetComponent<SupplyCard>().isExtCard = true;
            newSupplyCard.gameObject.SetActive(false);

            GameObject newCardPanel = GameObject.Instantiate(cardPanel);
            // 设置UI元素缩放
            newCardPanel.transform.localScale = Vector3.one;
            newCardPanel.transform.localPosition = Vector3.zero;

            newSupplyCard.transform.SetParent(newCardPanel.transform, true);
            newSupplyCard.transform.localPosition = Vector3.zero;

            newCardPanel.transform.SetParent(cardListPanel.transform, false);

            extCardList.Add(newCardPanel);
            allOpenCardList.Add(newSupplyCard.GetComponent<SupplyCard>());
        }

        if (GamePlayData.GetInstance().SpecialGuide)
        {
        }
    }

    /// <summary>
    /// 所有物品动画结束
    /// </summary>
    private void OnAllCardOpen()
    {
        // Scrolling stays off from Init() until every card is revealed.
        scorllRectObj.enabled = true;

        foreach (SupplyCard superCard in allOpenCardList) {
            superCard.checkBtnGo.gameObject.SetActive(true);
        }
        supplyBoxImage.gameObject.SetActive(false);
        norSureBtnGo.gameObject.SetActive(true);
    }

    private void SetGridLayOutLength(int count)
    {
        int spacing = GetGridSpacing(count);
        // The width set next is every cell plus the gaps plus 40. For example, 5 cards with
        // spacing 35 give 5 × cellSize.x + 140 + 40, and the height is fixed at 280.
        gridLayOutObj.spacing = new Vector2(spacing, 0);

        // sizeDelta: 大小转换 窗口大小修改
        gridLayOutObj.GetComponent<RectTransform>().sizeDelta = new Vector2(count * gridLayOutObj.cellSize.x + (count - 1) * spacing + 40, 280);
        if (count > 4)
        {
            // With more than four cards, x becomes half the width minus 569, so a wider grid sits
            // further right. Four or fewer stay at x 0.
            gridLayOutObj.GetComponent<RectTransform>().localPosition = new Vector3(gridLayOutObj.GetComponent<RectTransform>().sizeDelta.x / 2 -569, 45, 0);
            localPositionX = gridLayOutObj.GetComponent<RectTransform>().localPosition.x;
        }
        else
        {
            gridLayOutObj.transform.localPosition = new Vector3(0, 45, 0);
        }
    }

    public IEnumerator OnCardRotateAnimationEnd()
    {
        // Each call handles one step, and cardCount advances only in ChangeCardParent, so every
        // further card needs a new call.
        if(cardCount <= allOpenCardList.Count)
        {
            // 动画主体执行
            supplyBoxImageAnimation.DORestart();
            // 加了等待时间之后，动画会更流畅
            yield return new WaitForSeconds(supplyBoxImageAnimation.duration - supplyBoxImageAnimation.duration * 3 / 4);

            // Reached after a quarter of the box animation (duration minus three quarters of it,
            // e.g. 0.2 s of 0.8 s). The panel of the card at cardCount - 1 becomes the grid slot;
            // for cardCount 3 that is the third card's panel.
            cardEndParent = allOpenCardList[cardCount-1].gameObject.transform.parent.gameObject;
            // 从动画中出现的卡牌单体添加到卡牌列表的父物体当中
            cardEndParent.transform.SetParent(gridLayOutObj.transform, false);
            cardEndParent.gameObject.SetActive(true);

            GameUtility.GetInstance().DelayTime(0.01f, () => {
                // From the fifth normal card on, the grid slides 285 left per card. Extra cards
                // are left out here because ChangeCardParent shifts for them in one move.
                if(cardCount > 4 && cardCount < norCardCount + 1){
                    float localPosX = gridLayOutObj.GetComponent<RectTransform>().localPosition.x;
                    var tween = gridLayOutObj.transform.DOLocalMoveX(localPosX - 285, 0.1f);
                    tween.Play();
                }
                ChangeCardParent();
            });
        }
        else if(cardCount > allOpenCardList.Count )
        {
            // Waits one frame before the finished state. With an empty card list this branch runs
            // on the first call.
            yield return 0;
            OnAllCardOpen();
        }
    }

    private void ChangeCardParent()
    {
        // True once every normal card is out. With no normal cards it already holds on the first
        // step, so all cards come out together.
        if (cardCount - 1 == norCardCount)
        {
            // 更改物品层级
            for (int i = norCardCount; i < allOpenCardList.Count; i++)
            {
                cardEndParent = allOpenCardList[i].gameObject.transform.parent.gameObject;
                cardEndParent.transform.SetParent(gridLayOutObj.transform, false);
                cardEndParent.gameObject.SetActive(true);

                InitStartCardAnimation(i, cardEndParent);
                // Advances past each extra card and leaves cardCount above the total, so the next
                // call finishes the reveal.
                cardCount++;
            }

            Debug.Log("THIS");

            // With 5 normal and 2 extra cards the grid moves 570 left. With 2 normal and 4 extra
            // cards (6 in all) only the cards past the fourth count, giving 285 × 2 = 570.
            if (norCardCount >= 4) {
                GameUtility.GetInstance().DelayTime(0.01f, () => {
                    float localPosX = gridLayOutObj.GetComponent<RectTransform>().localPosition.x;
                    var tween = gridLayOutObj.transform.DOLocalMoveX(localPosX - 285 * (allOpenCardList.Count - norCardCount), 0.1f);
                    tween.Play();
                });
            } else if (norCardCount < 4 && allOpenCardList.Count > 4) {
                 float localPosX = gridLayOutObj.GetComponent<RectTransform>().localPosition.x;
                 var tween = gridLayOutObj.transform.DOLocalMoveX(localPosX - 285 * (allOpenCardList.Count - 4), 0.1f);
                 tween.Play();
            }
        }
        else
        {
            // Normal step: the card at the previous cursor position starts its animation with the
            // panel just placed in the grid.
            InitStartCardAnimation(cardCount - 1, cardEndParent);
            cardCount++;
        }
    }

    private void InitStartCardAnimation(int count, GameObject cardEndParent)
    {
        // The card leaves its panel for cardListPanel's origin and gets the panel and its index,
        // so from here on the card and its grid slot are separate objects.
        allOpenCardList[count].gameObject.transform.SetParent(cardListPanel.transform, false);
        allOpenCardList[count].gameObject.transform.localPosition = Vector3.zero;
        allOpenCardList[count].gameObject.SetActive(true);
        allOpenCardList[count].InitDoTweenerAnimation(cardEndParent,count);
    }

    private int GetGridSpacing(int count)
    {
        // Two cards get 100, three get 55, four or more get 35, and zero or one get 0.
        if (count == 2)
        {
            return 100;
        }
        else if (count == 3)
        {
            return 55;
        }
        else if (count == 4)
        {
            return 35;
        }
        else if (count >= 5)
        {
            return 35;
        }
        else
        {
            return 0;
        }

    }


    /// <summary>
    /// 点击确定按钮
    /// </summary>
    private void OnNorSureClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);

        if (GamePlayData.GetInstance().IsNeedGuide()) { }
        else if (GamePlayData.GetInstance().SpecialGuide)
        {
        }

        // Closes this window by popping the main UI stack.
        UIMainController.GetInstance().Pop();
    }

    /// <summary>
    /// 点击确定按钮
    /// </summary>
    private void OnExtSureClick()
    {
    }

    void OnDisable()
    {
        // Undoes the orthographic size of 8 set in Init(SupplyData).
        cameraFront.orthographicSize = 100;
    }

    #region 回调

    /// <summary>
    /// 窗口启用
    /// </summary>
    public override void OnWindowEnable()
    {
        // Every enable restarts the reveal from scratch.
        Init();
    }

    public void OnCardOpenEnd()
    {

    }

    #endregion
}
