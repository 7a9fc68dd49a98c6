/*
 * Purchase dialog for a card gated by a grade level. Init fills in the card art, the player's
 * grade, the grade needed to use the card and the diamond price. The buy button sends the card id
 * to HttpHelper.UpdateBuyCardResults, with BuyCallBack as the handler. On success, local diamonds
 * and the bought flag are updated and the dialog closes. On failure, a Tip window offers a diamond
 * pack whose confirmation starts an Android payment behind the global shield; a successful payment
 * closes the Tip and retries the purchase.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using BrareRa;

public class BuyEquipPanel : UIBaseWindow
{
    private GameObject closeBtn;
    private GameObject buyBtn;

    private Image cardIcon;
    private Image cardFrame;
    private Image playerGrdLvImg;
    private Image canUsedGrdLvImg;

    private Text costDiamondTxt;
    private Text playerGrdLvTxt;
    private Text canUsedGrdLvTxt;
    private Text cardNameTxt;


    private CardData cardData;
    private Card card;
    private int needDiamondNumber;
    private ShopItemData shopItemData;
    /// <summary>
    /// Set when the dialog was opened from the card detail window, so a successful buy also pops
    /// that window.
    /// </summary>
    private bool isBeBoughtFromCardDetail;
    private List<string> buyList;

    void Awake()
    {
        closeBtn = GameUtility.FindDeepChild(this.gameObject, "closeBtn").gameObject;
        buyBtn = GameUtility.FindDeepChild(this.gameObject, "buyBtn").gameObject;

        cardIcon = GameUtility.FindDeepChild<Image>(this.gameObject, "cardIcon");
        cardFrame = GameUtility.FindDeepChild<Image>(this.gameObject, "cardFrame");
        playerGrdLvImg = GameUtility.FindDeepChild<Image>(this.gameObject, "playerGrdLvImg");
        canUsedGrdLvImg = GameUtility.FindDeepChild<Image>(this.gameObject, "canUsedGrdLvImg");

        costDiamondTxt = GameUtility.FindDeepChild<Text>(this.gameObject, "costDiamondTxt");
        playerGrdLvTxt = GameUtility.FindDeepChild<Text>(this.gameObject, "playerGrdLvTxt");
        canUsedGrdLvTxt = GameUtility.FindDeepChild<Text>(this.gameObject, "canUsedGrdLvTxt");
        cardNameTxt = GameUtility.FindDeepChild<Text>(this.gameObject, "cardNameTxt");

        EventTriggerListener.OnClickAdd(closeBtn, OnClickCloseBtn);
        EventTriggerListener.OnClickAdd(buyBtn, OnClickBuyBtn);
    }

    /// <summary>
    /// Must run before the dialog is used. It computes needDiamondNumber, which BuyCallBack and the
    /// shop-item lookup depend on, and creates buyList.
    /// </summary>
    public void Init(int cardId, CardData cardData, Card card, bool isBeBoughtFromCardDetail=false)
    {
        this.card = card;
        this.cardData = cardData;
        this.isBeBoughtFromCardDetail = isBeBoughtFromCardDetail;


        cardFrame.sprite = UIResourceManager.GetInstance().GetCardFrameSprite(cardData.genericData.raceType, cardData.genericData.cardQuality);
        Sprite cardIconSprite = UIResourceManager.GetInstance().GetCardIconSprite(cardData.genericData.name2);
        // When no icon sprite is found, the Image keeps whatever sprite it showed before.
        if(cardIconSprite!=null)
        {
            cardIcon.sprite = cardIconSprite;
        }
        cardNameTxt.text = cardData.genericData.name;

        int grdLv = GamePlayData.GetInstance().GetPlayerGrdLv();
        playerGrdLvImg.sprite = UIResourceManager.GetInstance().GetPlayerGrdLvSpriteByGrdLv(grdLv);

        playerGrdLvTxt.text = "当前军阶：" + GamePlayData.GetInstance().GetGradeLvDisByLevel(grdLv);

        canUsedGrdLvImg.sprite = UIResourceManager.GetInstance().GetPlayerGrdLvSpriteByGrdLv(cardData.genericData.unLockGradeLevel);

        canUsedGrdLvTxt.text = "使用军阶：" + GamePlayData.GetInstance().GetGradeLvDisByLevel(cardData.genericData.unLockGradeLevel);

        // "f0" formats the price with no decimal places inside a rich-text colour tag.
        costDiamondTxt.text = "<color=#00ECE2>" + GamePlayData.GetInstance().GetGradeLvUnLockCradCost(cardData.genericData.unLockGradeLevel).ToString("f0") + "</color> 立即使用";

        needDiamondNumber = GamePlayData.GetInstance().GetGradeLvUnLockCradCost(cardData.genericData.unLockGradeLevel);

        CheckBuy();
    }

    private void OnClickCloseBtn()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        UIMainController.GetInstance().Pop();
    }


    private void OnClickBuyBtn()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        BrareRa.HttpHelper.UpdateBuyCardResults(cardData.genericData.id, BuyCallBack);
    }

    //购买回调
    private void BuyCallBack(bool buySuccess)
    {

        if (buySuccess)
        {
            // The deduction is local: for example, 500 diamonds and a cost of 300 leave 200
            // stored.
            GamePlayData.GetInstance().SetPlayerDiamond(GamePlayData.GetInstance().GetPlayerDiamond() - needDiamondNumber);
            GamePlayData.GetInstance().SetPlayerCardBeBought(cardData.genericData.id, 1);
            // The first Pop removes this dialog. The card is refreshed only after the window stack
            // has been unwound.
            UIMainController.GetInstance().Pop();
            if (isBeBoughtFromCardDetail)
            {
                UIMainController.GetInstance().Pop();
                isBeBoughtFromCardDetail = false;
            }
            card.UpDateCardInfo();

            LoadingOnce.instacne.CreateDoMoveTips("购买成功");
            Debug.Log("购买成功");
        }
        else
        {
            GamePlayData.GetInstance().SetPlayerCardBeBought(cardData.genericData.id, 0);

            // Picks the shop item from the card's full diamond price; its price and diamond count
            // fill the prompt text.
            shopItemData = GamePlayData.GetInstance().GetDiamondCostShopItemData(needDiamondNumber);

            LoadingOnce.instacne.CreateDoMoveTips("钻石不足");

            // The Tip window is pushed first and then fetched from the window manager to receive
            // the message and the confirm action.
            UIMainController.GetInstance().Push(UIType.Tip);

            string msg = "你是否花费" + shopItemData.assetNum + "元购买\n" + shopItemData.num + "钻石？";

            //弹出点击购买界面
            UIWindowManager.GetInstance().GetWindow(UIType.Tip).GetComponent<Tip>().Init(msg, true, () =>
            {              

                int buyId = AndroidPayClass.GetAndroidPayPoint(shopItemData.num);
                // A negative pay point stops here, before the shield starts, so no payment is
                // launched.
                if(buyId < 0)
                    return;
                
                // The shield stays up until BuyExit, BuyFalied or androidBuySuccess ends it.
                GlobalHttpUIShield.GetInstance().ShieldStart(false);

                AndroidPayClass.OnAndroidPayClick(buyId);

            }, false);


            Debug.Log("钻石不足");
        }
    }



    //检查是否可以购买
    private void CheckBuy()
    {
        // Rebuilds the product id list from scratch. GetBuy calls this again after OnWindowExit
        // has cleared the list.
        buyList = new List<string>();
        buyList.Add("iap.dallero.game.kf.60d");
        buyList.Add("iap.dallero.game.kf.300d");
        buyList.Add("iap.dallero.game.kf.980d");
        buyList.Add("iap.dallero.game.kf.1980d");
        buyList.Add("iap.dallero.game.kf.3280d");
        buyList.Add("iap.dallero.game.kf.6480d");
    }

    //购买钻石商品
    private string GetBuy()
    {
        string productID = string.Empty;

        if (buyList.Count == 0)
        {
            CheckBuy();
        }

        // Returns the first id that contains the shop item's diamond count as text, or an empty
        // string when none does.
        foreach (string item in buyList)
        {
            if (item.Contains(shopItemData.num.ToString()))
            {
                productID = item;

                return productID;
            }
        }
        return productID;
    }



    public override void OnWindowEnable()
    {
    }

    public override void OnWindowEnter()
    {
    }

    public override void OnWindowExit()
    {
        isBeBoughtFromCardDetail = false;
        buyList.Clear();
    }


    void OnEnable()
    {
        // These handlers are added on enable and removed on disable in matching pairs. A disabled
        // dialog therefore ignores payment events, and re-enabling does not add the handlers
        // twice.
        AndroidPayClass.instance.buySuccessCallBack += androidBuySuccess;
        AndroidPayClass.instance.buyExitCallBack += BuyExit;
        AndroidPayClass.instance.buyFaliedCallBack += BuyFalied;
    }

    void OnDisable()
    {
        AndroidPayClass.instance.buySuccessCallBack -= androidBuySuccess;
        AndroidPayClass.instance.buyExitCallBack -= BuyExit;
        AndroidPayClass.instance.buyFaliedCallBack -= BuyFalied;
    }

    private void BuyExit()
    { 
        Debug.Log("BuyExit");
        GlobalHttpUIShield.GetInstance().ShieldEndWithOutStatusCode();
    }
    private void BuyFalied()
    {
        Debug.Log("BuyFalied");
        GlobalHttpUIShield.GetInstance().ShieldEndWithOutStatusCode();
    }

    private void androidBuySuccess()
    {
        Debug.Log("BuyFalied");
        GlobalHttpUIShield.GetInstance().ShieldEndWithOutStatusCode();
        // Pop removes the window on top, the Tip pushed by BuyCallBack, and the purchase is then
        // sent again. If it fails again, BuyCallBack opens a new prompt.
        UIMainController.GetInstance().Pop();
        BrareRa.HttpHelper.UpdateBuyCardResults(cardData.genericData.id, BuyCallBack);
    }
}
