/*
 * Displays one shop entry and starts its purchase. Init fills images, titles and price labels from
 * a ShopItemData; OnEnter and the supply-count event keep the owned-count label current.
 * OnBuyClick branches on item type: coin items request an iOS store product, diamond items do
 * nothing, and supply items go either to Android payment (medium entry with sale price 1) or to a
 * server supply purchase whose failure offers the nearest diamond package. Android payment
 * callbacks are attached by AddEvent just before a payment starts and detached by whichever result
 * callback runs, which also lifts the global input shield.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using SA.Common.Pattern;

/// <summary>
/// 道具物体
/// </summary>
public class StrShopItem : MonoBehaviour {

    private ShopItemData data;

    private Image bgImage;

    private Image boxImage;

    private Image assetCoinImage;

    private Image assetDiamondImage;

    private Image assetCoinImageNew;

    private Image assetDiamondImageNew;

    private Text titleText;

    private Text numText;

    private Text descriptionText;

    private Text assetNumText;

    private Text textAssetNumNew;

    /// <summary>
    /// Diamond amount chosen in the server failure callback; GetBuy and buyCoin read it afterwards,
    /// so it is set before the prompt that uses them is shown.
    /// </summary>
    private int buyDiamNum = 0;

    /// <summary>
    /// 苹果支付的利用
    /// </summary>
    private string iosNativeKey;

    /// <summary>
    /// 购买按钮
    /// </summary>
    private GameObject buyBtnGo;

    /// <summary>
    /// 获取商店里道具物体数据
    /// </summary>
    public ShopItemData ShopItemData
    {
        get
        {
            return data;
        }
    }



    private void Awake()
    {
        bgImage = GameUtility.FindDeepChild<Image>(gameObject, "Image-Bg");
        boxImage = GameUtility.FindDeepChild<Image>(gameObject, "Image-Icon");
        assetCoinImage = GameUtility.FindDeepChild<Image>(gameObject, "Image-AssetCoin");
        assetDiamondImage = GameUtility.FindDeepChild<Image>(gameObject, "Image-AssetDiamond");
        assetCoinImageNew = GameUtility.FindDeepChild<Image>(gameObject, "Image-AssetCoinnew");
        assetDiamondImageNew = GameUtility.FindDeepChild<Image>(gameObject, "Image-AssetDiamondnew");
        titleText = GameUtility.FindDeepChild<Text>(gameObject, "Text-Title");
        numText = GameUtility.FindDeepChild<Text>(gameObject, "Text-Num");
        descriptionText = GameUtility.FindDeepChild<Text>(gameObject, "Text-Description");
        assetNumText = GameUtility.FindDeepChild<Text>(gameObject, "Text-AssetNum");
        textAssetNumNew = GameUtility.FindDeepChild<Text>(gameObject, "Text-AssetNumnew");
        buyBtnGo = GameUtility.FindDeepChild(gameObject, "Button-Buy").gameObject;


        //注册购买事件，后面根据购买类型进行调整
        EventTriggerListener.OnClickAdd(buyBtnGo, OnBuyClick);

       

    }

    public void OnEnter()
    {

        // Supply items show the player's current count as x followed by the number; other types
        // show no count.
        if (data.type == ShopItemType.Supply)
        {
            numText.text = "x"+GamePlayData.GetInstance().GetPlayerSupply(data.supplyType);
        }
        else
        {
            numText.text = string.Empty;
        }

    }

    public void Init(ShopItemData sid)
    {
        data = sid;

        bgImage.sprite = UIResourceManager.GetInstance().GetShopItemBg(data.quailty);//装载背景图片


        boxImage.sprite = UIResourceManager.GetInstance().GetShopItemIconSprite(data.key);//装载道具图片
        // SetNativeSize resizes the Image to the new sprite's own pixel size.
        boxImage.SetNativeSize();//强行转化精灵的size

        // White and purple qualities get their own title colors; every other quality falls back to
        // the orange color.
        if(data.quailty == ShopItemQuality.White)
        {
            titleText.color = KFConvert.ColorWhite;
        }else if(data.quailty == ShopItemQuality.Purple)
        {
            titleText.color = KFConvert.ColorPurple;
        }
        else
        {
            titleText.color = KFConvert.ColorOrange;
        }

        assetNumText.text = data.assetNum.ToString();//显示the正价

        textAssetNumNew.text = data.assetNumSale.ToString();//显示打折价

        if (data.type == ShopItemType.Supply)//如果类型是物资类型，显示真正的数值
        {
            numText.text = "x" + GamePlayData.GetInstance().GetPlayerSupply(data.supplyType);
            //价格换成RMB元
            if(data.buyAsset == AssetType.RMB)
            {
                // For RMB-priced supplies both price labels are prefixed with the currency symbol
                // of the entry at index 6 of IOSNativeManager.products.
                assetNumText.text = IOSNativeManager.products[6].CurrencySymbol + data.assetNum;
                textAssetNumNew.text = IOSNativeManager.products[6].CurrencySymbol + data.assetNumSale;

            }
        }
        else
        {
            numText.text = string.Empty;
        }
        
        titleText.text = data.title.ToString();
        descriptionText.text = data.description;

        // Each currency icon is shown only for its matching currency, so RMB-priced items show
        // neither icon.
        assetCoinImage.gameObject.SetActive(data.buyAsset == AssetType.Coin);//物资为金币
        assetDiamondImage.gameObject.SetActive(data.buyAsset == AssetType.Diamond);//物资为钻石

        assetCoinImageNew.gameObject.SetActive(data.buyAsset == AssetType.Coin);//物资为金币
        assetDiamondImageNew.gameObject.SetActive(data.buyAsset == AssetType.Diamond);//物资为钻石

        // A sale price of exactly 1 overrides the label set above with the text ¥1 and hides the
        // discounted diamond icon.
        if(data.assetNumSale == 1)
        {
            assetDiamondImageNew.gameObject.SetActive(false);
            textAssetNumNew.text = "¥1";

        }

    }


    /// <summary>
    /// 点购买按钮触发
    /// </summary>
    private void OnBuyClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);


        //ShopItemType类型
        if (data.type == ShopItemType.Coin)//为金币
        {
            // Coin items start an iOS in-app purchase only once the store has loaded; otherwise
            // the click does nothing beyond the sound.
            if (Singleton<IOSInAppPurchaseManager>.Instance.IsStoreLoaded
               )//商店是否可用
            {

                Singleton<IOSInAppPurchaseManager>.Instance.BuyProduct("iap.dallero.game.kf.60d");
            }

        }
        else if (data.type == ShopItemType.Diamond)//为钻石
        {
        }
        else//为物资
        {
            SupplyType st = SupplyType.Small;

            // Maps the item key to the supply type sent to the server; an unmatched key keeps the
            // Small default.
            switch (this.data.key)
            {
                case ShopItemKey.SupplySmall:
                    st = SupplyType.Small;
                    break;
                case ShopItemKey.SupplyMedium:
                    st = SupplyType.Medium;//保持中等类型即可
                    break;
                case ShopItemKey.SupplyLarge:
                    st = SupplyType.Large;
                    break;
                case ShopItemKey.SupplySuper:
                    st = SupplyType.Super;
                    break;
                default:
                    break;
            }

            // The medium entry with sale price 1, as built by StrShop, is paid through Android
            // payment point 1 instead of the server supply purchase.
            if (st == SupplyType.Medium&&data.assetNumSale==1)
            {
                //与商店的写死数值保持一致，通过SupplyType.Medium属性去寻找
                int executeTag = AndroidPayClass.GetAndroidPayPoint(1);//附加到1元购买上（历史原因不修改上面的数值）
                // A negative tag means no payment point is available, so nothing is subscribed or
                // shielded.
                if (executeTag < 0)//商店是否可用
                {
                    return;
                }

                // Callbacks are attached before the payment starts so the result reaches
                // androidBuySuccess, BuyExit or BuyFalied, each of which detaches them and ends
                // the shield.
                AddEvent();

                //遮罩锁住脚本，防止重复点击，支持购买中可点击
                GlobalHttpUIShield.GetInstance().ShieldStart(true);
                AndroidPayClass.OnAndroidPayClick(executeTag);
            }
            else
            {
                // Server purchase of the mapped supply type; success shows a tip whose action is
                // buySuccess, failure offers a diamond package instead.
                BrareRa.HttpHelper.BuySupplyStrType(
                    st,
                (BrareRa.ResponseData r_data) =>//响应HTTP正确回调
                {
                    UIGameController.GetInstance().Push(UIType.Tip);//推入一个提示tipUI

                    UIWindowManager.GetInstance().GetWindow(UIType.Tip).GetComponent<Tip>().Init("购买成功", false,buySuccess,true);//购买补给成功
                },
                (BrareRa.ResponseData r_data) =>//响应失败回调
                {

                    // Picks the package nearest to the item's price. For assetNum 500 the
                    // differences are 440 for 60 and 200 for 300, then larger, so 300 is chosen;
                    // for 640 the differences to 300 and 980 are both 340, and since only a
                    // strictly smaller current difference is kept, the tie goes to 980.
                    int[] pricePoints = new int[6] { 60, 300, 980, 1980, 3280, 6480 };

                    int player_cost_diamond = (int)data.assetNum;
                    int cost_difference=Math.Abs(player_cost_diamond - pricePoints[0]); //差值
                    int less_price = pricePoints[0];//最贴近玩家的有效额度

                    for (int i = 0; i < pricePoints.Length-1; i++)
                    {
                        if (cost_difference < Math.Abs(player_cost_diamond - pricePoints[i+1]))
                        {
                            less_price = less_price;
                            cost_difference= cost_difference;
                        }
                        else
                        {
                            less_price = pricePoints[i + 1];
                            cost_difference = Math.Abs(player_cost_diamond - pricePoints[i+1]);
                        }
                    }

                    buyDiamNum = less_price;

                    UIGameController.GetInstance().Push(UIType.Tip);//推入一个提示tipUI

                    // The prompt shows the RMB price from GetBuy for buyDiamNum; its confirm
                    // action buyCoin starts the Android payment for that amount.
                    UIWindowManager.GetInstance().GetWindow(UIType.Tip).GetComponent<Tip>().Init
                        ("花费¥" + GetBuy() + "购买" + buyDiamNum + "钻石", true,buyCoin,true); 
                },
                false);

            }

            //点击购买数据分析
            DataAnalysisHelper.BuyPointClick("提升战斗力购买战利品  " + st);
        }
    }


    /// <summary>
    /// 购买钻石
    /// </summary>
    public void buyCoin()
    {
        // The payment point is looked up by the diamond amount set in the failure callback; a
        // negative tag stops before the shield starts.
        int executeTag = AndroidPayClass.GetAndroidPayPoint(buyDiamNum);
        if (executeTag <0)//商店是否可用
        {
            return;
        }

        // The shield blocks further input until one of the Android result callbacks ends it.
        GlobalHttpUIShield.GetInstance().ShieldStart(true);//给购卡开启UI遮罩，防止点击

        AddEvent();

        AndroidPayClass.OnAndroidPayClick(executeTag);
    }

    /// <summary>
    /// 购买二级战利品
    /// </summary>
    public void buySuccessAndBuy()
    {

        OnBuyClick();

    }

    /// <summary>
    /// 弹出提示成功购买
    /// </summary>
    public void buySuccess()
    {

        // Pops two entries off the UIGameController stack.
        UIGameController.GetInstance().Pop();
        UIGameController.GetInstance().Pop();
    }

    private void OnEnable()
    {
        RegisterEvent();
    }

    private void OnDisable()
    {
        UnRegisterEvent();
    }

    public void RegisterEvent()
    {
        //只有服务器反馈购买补给成功的时候才改变补给数量
        EventDispatcher.GetInstance().MainEventManager.AddEventListener<SupplyType, int>("event_supply_num", OnSupplyNumChange);
    }

    public void UnRegisterEvent()
    {
        EventDispatcher.GetInstance().MainEventManager.RemoveEventListener<SupplyType, int>("event_supply_num", OnSupplyNumChange);
    }


    /// <summary>
    /// 服务器反馈购买补给成功
    /// </summary>
    /// <param name="type"></param>
    /// <param name="num"></param>
    public void OnSupplyNumChange(SupplyType type, int num)
    {
        // Ignores events for non-supply items and for other supply types, so each item updates
        // only its own count.
        if (data.type != ShopItemType.Supply || data.supplyType != type)
        {
            return;
        }

        numText.text = "x" + num;//改变补给品的最终数目
    }

    #region[安卓支付回调]

    /// <summary>
    /// Cancel detaches the callbacks and lifts the shield without changing any counts.
    /// </summary>
    private void BuyExit()
    {
        Debug.Log("BuyExit");
        RemoveEvent();
        GlobalHttpUIShield.GetInstance().ShieldEndWithOutStatusCode();//关闭遮罩
    }


    /// <summary>
    /// Failure is handled like cancel: callbacks detached, shield lifted, nothing else changed.
    /// </summary>
    private void BuyFalied()
    {
        Debug.Log("BuyFalied");
        RemoveEvent();
        GlobalHttpUIShield.GetInstance().ShieldEndWithOutStatusCode();//关闭遮罩
    }

    /// <summary>
    /// Detaches the callbacks first so a later payment does not run this item's handlers again,
    /// then shows the success tip with buySuccess as its action.
    /// </summary>
    private void androidBuySuccess()
    {

        Debug.Log("androidBuySuccess");
        RemoveEvent();
        GlobalHttpUIShield.GetInstance().ShieldEndWithOutStatusCode();//购买成功十关闭遮罩

        UIWindowManager.GetInstance().GetWindow(UIType.Tip).GetComponent<Tip>().Init("购买成功", false, buySuccess, true);//购买补给成功
    }

    /// <summary>
    /// These subscriptions are removed by whichever of the three result handlers runs, so each
    /// lasts for one payment attempt.
    /// </summary>
    void AddEvent()
    {
        AndroidPayClass.instance.buySuccessCallBack += androidBuySuccess;
        AndroidPayClass.instance.buyExitCallBack += BuyExit;
        AndroidPayClass.instance.buyFaliedCallBack += BuyFalied;
    }

    void RemoveEvent()
    {
        AndroidPayClass.instance.buySuccessCallBack -= androidBuySuccess;
        AndroidPayClass.instance.buyExitCallBack -= BuyExit;
        AndroidPayClass.instance.buyFaliedCallBack -= BuyFalied;
    }



    /// <summary>
    /// 根据计算出来的钻石数目给出RMB的获取
    /// </summary>
    /// <returns></returns>
    private string GetBuy()
    {
        string price = string.Empty;
       
        // Converts buyDiamNum to its RMB price through AndroidPayClass for the confirmation text.
        price = AndroidPayClass.GetRMBMoneynumber(buyDiamNum).ToString();
        

        return price;
    }

    #endregion
}
