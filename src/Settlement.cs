/*
 * Runs the end-of-match settlement window. Each enable loads the settlement data, prepares the
 * title, slider and cards, and queues the cards to show. After the title animates, Test2 moves
 * cards one at a time from cardList1 into cardList2, waits for each card's animation, slides the
 * shown ones to make room and repeats. When the queue is empty the close button appears. Closing
 * opens the extra bonus window or leaves the network room and reloads the UI scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using System;

/// <summary>
/// 结算窗口
/// </summary>
public class Settlement : UIBaseWindow
{
    private GameObject closeBtnGo;
    private GameObject friendAddBtnGo;
    private Text friendAddText;

    private SettlementData data;

    private SettlementTitle title;

    private LadderCard ladderCard;
    private CoinCard coinCard;
    private DiamondCard diamondLvCard;
    private DiamondLadderCard diamondLadderCard;
    private DiamondWinCard diamondWinCard;
    private Transform cardParent;
    private Vector3 contentPosition;
    private LevelSlider levelSlider;
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so cards can read scaleTime while they animate.
    /// </summary>
    public static Settlement defaultInstance;
    ScrollRect scrollect;
    Image content;
    /// <summary>
    /// Starts the level slider once, with the first card that is not the ladder card.
    /// </summary>
    bool expShow;
    public float moveTime = 0.3f;
    public float scaleTime = 0.15f;
    /// <summary>
    /// Slot counter for layouts of more than four cards. Init resets it to 4, and each such
    /// GetCardPosition call decrements it.
    /// </summary>
    private int limitIndex = 4;

    /// <summary>
    /// cardList1 holds the cards still to show, in order; cardList2 holds those already shown.
    /// </summary>
    public List<BaseCard> cardList1 = new List<BaseCard>();
    private List<BaseCard> cardList2 = new List<BaseCard>();

    private void Awake()
    {
        closeBtnGo = GameUtility.FindDeepChild(gameObject, "Button-Close").gameObject;
        friendAddBtnGo = GameUtility.FindDeepChild(gameObject, "Button-FriendAdd").gameObject;

        EventTriggerListener.OnClickAdd(closeBtnGo, OnCloseClick);
        EventTriggerListener.OnClickAdd(friendAddBtnGo, OnFriendAddClick);

        friendAddText = GameUtility.FindDeepChild<Text>(gameObject, "Text-FriendAdd");

        title = GameUtility.FindDeepChild<SettlementTitle>(gameObject, "Title");

        ladderCard = GameUtility.FindDeepChild<LadderCard>(gameObject, "LadderCard");
        coinCard = GameUtility.FindDeepChild<CoinCard>(gameObject, "CoinCard");
        diamondLvCard = GameUtility.FindDeepChild<DiamondCard>(gameObject, "DiamondLvCard");
        diamondLadderCard = GameUtility.FindDeepChild<DiamondLadderCard>(gameObject, "DiamondLadderCard");
        diamondWinCard = GameUtility.FindDeepChild<DiamondWinCard>(gameObject, "DiamondWinCard");
        levelSlider = GameUtility.FindDeepChild<LevelSlider>(gameObject, "LevelSlider");
        scrollect = GameUtility.FindDeepChild<ScrollRect>(gameObject, "settleScroll");
        content = GameUtility.FindDeepChild<Image>(gameObject, "content");
        contentPosition = content.transform.localPosition;
        // Supply cards are created under this parent, and quit returns the fixed cards to it.
        cardParent = diamondLvCard.transform.parent;
        defaultInstance = this;
    }

    void OnDestroy()
    {
        defaultInstance = null;
    }

    private void Init()
    {
        data = GamePlayData.GetInstance().GameSettlementData;
        data.UpdateDisplay();
        friendAddBtnGo.gameObject.transform.parent.gameObject.SetActive(true);
        // Reset on each enable, so scrolling stays off until ChangeParent.
        limitIndex = 4;
        scrollect.enabled = false;

        title.Init(data);

        ladderCard.Init(data);
        coinCard.Init(data);
        diamondLvCard.Init(data);
        diamondLadderCard.Init(data);
        diamondWinCard.Init(data);
        levelSlider.Init(data);

        PlayerMatch pm = JalnoBexManager.defaultManager.enemyPlayerMatch;
        friendAddText.text = "本轮对手：" + pm.nickname;
        friendAddBtnGo.SetActive(true);
        // The friend prompt is cleared in Explore mode or when a human opponent is already a
        // friend. It stays for AI opponents.
        if (GamePlayData.GetInstance().GetSelectGameMode() == GameMode.Explore)
        {
            friendAddBtnGo.SetActive(false);
            friendAddText.text = string.Empty;
        }
        else
        {
            if (!JalnoBexManager.defaultManager.isAI && FriendsManager.defaultManager.GetIsFriend(pm.id))
            {
                friendAddBtnGo.SetActive(false);
                friendAddText.text = string.Empty;
            }
        }

        if (GamePlayData.GetInstance().IsNeedGuide())
        {
            friendAddBtnGo.gameObject.transform.parent.gameObject.SetActive(false);
        }

        Test();
    }

    private Vector3 GetCardPosition(int index, int total) 
    {
        // Up to four cards are centred: width = 420 - 40 * total and x = -total * width / 2 +
        // (index + 0.5) * width. With two cards x is -170 and 170; with three it is -300, 0 and
        // 300. Above four, the index is ignored and each call takes x = 420 - 280 * limitIndex:
        // -700, -420, -140, and so on.
        float width = 420 - total * 40;
        float x = -total * width * 0.5f + (index + 0.5f) * width;
        if (total > 4)
        {
            x = 420 - 280 * limitIndex;
            limitIndex -= 1;
        }
        return new Vector3(x, -8.5f, 0);
    }

    private void Test() 
    {
        expShow = false;
        closeBtnGo.SetActive(false);
        cardList1.Clear();
        cardList2.Clear();
        //------------显示卡片规则-----------
        if (data.mode == GameMode.Ladder) 
        {
            cardList1.Add(ladderCard);
        }
        if (data.dd_lv != 0) 
        {
            cardList1.Add(diamondLvCard);
        }
        if (data.dd_win != 0) 
        {
            cardList1.Add(diamondWinCard);
        }
        if (data.dd_ladder != 0) 
        {
            cardList1.Add(diamondLadderCard);
        }
        cardList1.Add(coinCard);
        if (data.mode != GameMode.Friend)
        {
            GradeCard gradeCard = GameUtility.FindDeepChild<GradeCard>(gameObject, "GradeCard");
            gradeCard.Init(data);
            cardList1.Add(gradeCard);
        }

        // The shop card joins only when countFaildPopShop returns true, but faildCount grows on
        // every such loss.
        if (data.result == GameResult.Lose && GamePlayData.GetInstance().GetNoviceGuideId() >= 10)
        {
            if (GameResultData.countFaildPopShop()) {
                ShopCard shopCard = GameUtility.FindDeepChild<ShopCard>(gameObject, "ShopCard");
                shopCard.Init(data);
                cardList1.Add(shopCard);
            }
            GameResultData.faildCount++;
        }
       
        foreach (KeyValuePair<SupplyType, int> keyValue in data.normalSupplyDic)
        {
            SettleSupplyCard supplyCard = Instantiate(UIResourceManager.GetInstance().GetSettleSupplyCardPrefab()).GetComponent<SettleSupplyCard>();
            supplyCard.transform.SetParent(cardParent, false);
            supplyCard.Init(keyValue.Key, keyValue.Value, data.result);
            cardList1.Add(supplyCard);
        }

        title.DoAnimation(() => {
            Test2();
        });
    }
    private void Test2()
    {
        if (cardList1.Count == 0)
            return;
        // The head of the queue takes the last slot of a layout sized to the shown count.
        BaseCard temp = cardList1[0];
        cardList1.Remove(temp);
        cardList2.Add(temp);
        if (temp != ladderCard && !expShow)
        {
            expShow = true;
            levelSlider.DoAnimation();
        }
        temp.transform.localPosition = GetCardPosition(cardList2.Count - 1, cardList2.Count);
        temp.DoAnimation(() => {
            // Every shown card, the new one included, moves to a layout one larger and scales to
            // 0.8 over moveTime. The next card starts after the same delay.
            if (cardList1.Count != 0)
            {
                for (int i = 0; i < cardList2.Count; i++)
                {
                    cardList2[i].transform.DOLocalMove(GetCardPosition(i, cardList2.Count + 1), moveTime, false);
                    cardList2[i].transform.DOScale(Vector3.one * 0.8f, moveTime);
                }
                GameUtility.GetInstance().DelayTime(moveTime, () => {
                    Test2();
                });
            }
            else
            {
                // The counter only runs out once a layout of more than four cards was computed.
                // Scrolling then takes over the fixed cards.
                if (limitIndex <= 0) {
                    ChangeParent();
                }
                closeBtnGo.SetActive(true);
            }
        });
    }
    private void ChangeParent() {
        // Reparenting keeps world positions, so the cards stay where they were laid out. Only the
        // five fixed cards move.
        scrollect.enabled = true;
        diamondLvCard.transform.SetParent(content.transform, true);
        diamondLadderCard.transform.SetParent(content.transform, true);
        diamondWinCard.transform.SetParent(content.transform, true);
        coinCard.transform.SetParent(content.transform, true);
        ladderCard.transform.SetParent(content.transform, true);
    }

    private void quit() 
    {
        diamondLvCard.transform.SetParent(cardParent.transform, true);
        diamondLadderCard.transform.SetParent(cardParent.transform, true);
        diamondWinCard.transform.SetParent(cardParent.transform, true);
        coinCard.transform.SetParent(cardParent.transform, true);
        ladderCard.transform.SetParent(cardParent.transform, true);
    }

    private void OnCloseClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        quit();
        // With explore supplies, only the first entry's type is passed to the bonus window.
        if (data.exploreSupplyDic.Count > 0)
        {
            UIGameController.GetInstance().Replace(UIType.GameEndExtraBonus);
            foreach (KeyValuePair<SupplyType, int> keyValue in data.exploreSupplyDic)
            {
                GameEndExtBonus.instance.Init(keyValue.Key);
                break;
            }
        }
        else
        {
            GameEndControl();
        }
    }

    private void GameEndControl()
    {
        // Resets the match manager's flags and wave, closes and leaves the Photon room, and
        // disconnects. It then loads the UI scene with the main interface as the target window.
        JalnoBexManager.defaultManager.isDisTedam = false;
        JalnoBexManager.defaultManager.UnMasterIsReady = false;
        JalnoBexManager.defaultManager.isAI = false;
        JalnoBexManager.defaultManager.isSwitchMaster = false;
        JalnoBexManager.defaultManager.wave = 0;
        JalnoBexManager.defaultManager.isGameEndJump = true;
        PhotonNetwork.room.open = false;
        PhotonNetwork.LeaveRoom();
        PhotonNetwork.Disconnect();

        GamePlayData.GetInstance().SetUIJumpTo(UIType.MainInterface);
        bl_SceneLoaderUtils.GetLoader.LoadLevel("UI");
    }

    private void OnFriendAddClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        PlayerMatch pm = JalnoBexManager.defaultManager.enemyPlayerMatch;
        // The request is sent only for a human opponent, but the prompt is hidden either way.
        if (JalnoBexManager.defaultManager.isAI == false)
        {
            KFSocketIOManager.getInstance().sendAddFriendEvent(GamePlayData.GetInstance().GetPlayerID(), GamePlayData.GetInstance().GetPlayerNickname(), pm.id);
        }
        friendAddText.text = string.Empty;
        friendAddBtnGo.SetActive(false);
    }

    public override void OnWindowEnable()
    {
        Init();
    }
}
