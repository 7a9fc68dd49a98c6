/*
 * Shows one entry in the shop list. Init fills its labels, icons and price from a ShopItemData and
 * wires the buy button: card items go to OnBuyCardClick and every other type goes to OnBuyClick.
 * Card items also get a pair of quantity toggles that set buyCount and the shown total, plus a
 * slider of owned versus required cards that is redrawn after a successful purchase. Awake must
 * run before Init, because Init uses the child references Awake caches. Diamond items pay through
 * AndroidPayClass, whose callbacks stay attached only for one payment. While enabled, the item
 * listens for supply count changes.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Events;
using BrareRa;

public class ShopItem : MonoBehaviour {

	/// <summary>
	/// Set by Init and read by the click handlers, refence and OnSupplyNumChange.
	/// </summary>
	public ShopItemData data;
	Image bgImage;
	Image boxImage;
	Image assetCoinImage;
	Image assetDiamondImage;
    Image imageFb;
	Text titleText;
	Text numText;
	Text descriptionText;
	Text assetNumText;
	GameObject buyBtnGo;
	GameObject ImageSale;
	Text extraDiamondNum;
	/// <summary>
	/// Assigned from outside; the failure callbacks use it to switch the shop filter to the Coin or
	/// Diamond tab.
	/// </summary>
	public Shop shopScr;

	/// <summary>
	/// BuyBottom through ImageIconBg are looked up only in Init's Card branch, so they stay null
	/// for other item types, as does cardData.
	/// </summary>
	Image BuyBottom;
    Image BuyBottomBorder;
	Slider cardNumSlider;
	Text cardNumSliderText;
	Text cardNumMin;
	Text cardNumMax;
	Toggle cardNumMinToggle;
	Toggle cardNumMaxToggle;
	Image ImageIconBg;
	CardData cardData;
	/// <summary>
	/// Loaded in Awake; checkCardCanUpdata swaps them in once the owned count reaches the upgrade
	/// requirement.
	/// </summary>
	Sprite ImageCardFillMax;
	Sprite ImageCardArrowMax;
	Image sliderFillImage;
	Image ImageCardNumArrow;

	/// <summary>
	/// Cards bought per click; starts at 1 and only the quantity toggles change it.
	/// </summary>
	private int buyCount = 1;

	public ShopItemData ShopItemData{
		get { return data; }
	}

	
	/// <summary>
	/// FindDeepChild searches the whole hierarchy by name, while Text-DiamondNum is looked up only
	/// as a direct child of Image-Sale.
	/// </summary>
	void Awake() {
		bgImage = GameUtility.FindDeepChild<Image>(gameObject, "Image-Bg");
		boxImage = GameUtility.FindDeepChild<Image>(gameObject, "Image-Icon");
		assetCoinImage = GameUtility.FindDeepChild<Image>(gameObject, "Image-AssetCoin");
		assetDiamondImage = GameUtility.FindDeepChild<Image>(gameObject, "Image-AssetDiamond");
		
		titleText= GameUtility.FindDeepChild<Text>(gameObject, "Text-Title");
		numText= GameUtility.FindDeepChild<Text>(gameObject, "Text-Num");
		descriptionText= GameUtility.FindDeepChild<Text>(gameObject, "Text-Description");
		assetNumText= GameUtility.FindDeepChild<Text>(gameObject, "Text-AssetNum");
        imageFb = GameUtility.FindDeepChild<Image>(gameObject, "Image-FB");
		buyBtnGo = GameUtility.FindDeepChild(gameObject, "Button-Buy").gameObject;
		ImageSale= GameUtility.FindDeepChild(gameObject, "Image-Sale").gameObject;
		extraDiamondNum = ImageSale.transform.FindChild("Text-DiamondNum").GetComponent<Text>();

		ImageCardNumArrow = GameUtility.FindDeepChild<Image>(gameObject, "Image-CardNumArrow");
		sliderFillImage = GameUtility.FindDeepChild<Image>(gameObject, "Fill");

		// Hidden by default; Init and refence turn it on for Diamond items and when a getisb…d
		// flag is true.
		ImageSale.SetActive(false);

		// Each sprite is taken from a SpriteRenderer on a prefab under Resources/UI rather than
		// loaded as a Sprite asset.
		ImageCardFillMax = Resources.Load<GameObject>("UI/Image-CardNumFillMax").GetComponent<SpriteRenderer>().sprite;
		ImageCardArrowMax = Resources.Load<GameObject>("UI/Image-CardNumArrowMaX").GetComponent<SpriteRenderer>().sprite;
	}

	/// <summary>
	/// Applies the same count rule as Init, so callers can resync the Supply count when the shop is
	/// shown again.
	/// </summary>
	public void OnEnter() {
		if(data.type == ShopItemType.Supply) {
			numText.text = "x" + GamePlayData.GetInstance().GetPlayerSupply(data.supplyType);
		}else {
			numText.text = string.Empty;
		}
	}

	public void Init(ShopItemData sid) {
		data = sid;

		bgImage.sprite = UIResourceManager.GetInstance().GetShopItemBg(data.quailty);

		boxImage.sprite = UIResourceManager.GetInstance().GetShopItemIconSprite(data.key);

		if (sid.type == ShopItemType.Card)//卡片
		{
			// A level of 0 is treated as 1, so an unowned card still looks up level-1 card data.
			int cardLevel = GamePlayData.GetInstance().GetPlayerCardLevel(sid.cardId);
			if(cardLevel == 0) {
				cardLevel = 1;
			}

			cardData = GamePlayData.GetInstance().GetCardData(sid.cardId,cardLevel);

			// Replaces the generic shop icon set just above with the card's own icon.
			boxImage.sprite = UIResourceManager.GetInstance().GetCardIconSprite(cardData.genericData.name2);

			BuyBottom = GameUtility.FindDeepChild<Image>(gameObject,"Button-Buy");
            BuyBottomBorder = GameUtility.FindDeepChild<Image>(gameObject,"Image-Buy");
			cardNumSlider = GameUtility.FindDeepChild<Slider>(gameObject,"Slider");
			cardNumSliderText = GameUtility.FindDeepChild<Text>(gameObject,"CardNum");
			cardNumMin = GameUtility.FindDeepChild<Text>(gameObject,"Text-CardNumMin");
			cardNumMax = GameUtility.FindDeepChild<Text>(gameObject,"Text-CardNumMax");
			cardNumMinToggle = GameUtility.FindDeepChild<Toggle>(gameObject,"CardNumMin");
			cardNumMaxToggle = GameUtility.FindDeepChild<Toggle>(gameObject,"CardNumMax");
			ImageIconBg = GameUtility.FindDeepChild<Image>(gameObject,"Image-IconBg");
			ImageIconBg.sprite = UIResourceManager.GetInstance().GetCardFrameSprite(cardData.genericData.raceType,cardData.genericData.cardQuality);

			
			int cardNumPlayer = GamePlayData.GetInstance().GetPlayerCardNum(sid.cardId); 

			assetCoinImage.gameObject.SetActive(data.buyAsset == AssetType.Coin);
			assetDiamondImage.gameObject.SetActive(data.buyAsset == AssetType.Diamond);

			EventTriggerListener.OnClickAdd(buyBtnGo, OnBuyCardClick);

			cardNumMin.text = 1 + string.Empty;

            // Max purchase count by quality: Common 100, Epic 5, Rare 20; any other quality keeps
            // the prefab's label, which the max toggle then parses.
            switch (cardData.genericData.cardQuality)
            {
                case CardQuality.Common:
                    cardNumMax.text = 100 + string.Empty;
                    break;
					case CardQuality.Epic:
						cardNumMax.text = 5 + string.Empty;
						break;
					case CardQuality.Rare:
						cardNumMax.text = 20 + string.Empty;
						break;
            }



			// Progress toward the next upgrade, e.g. 7 owned with upgCard 20 gives slider 0.35 and
			// text 7/20; the Slider clamps values past its maximum.
			int cardNumRequire = cardData.currentLevelData.upgCard;
			cardNumSlider.value = (float)cardNumPlayer / (float)cardNumRequire;
			cardNumSliderText.text = cardNumPlayer + "/" + cardNumRequire;



            // The first price shown is for one card, matching buyCount's starting value of 1.
            assetNumText.text = cardData.genericData.discount_price + string.Empty;

			//选择1张卡片  
			cardNumMinToggle.onValueChanged.AddListener(isOn =>{
				if (isOn)
				{
					cardNumMaxToggle.isOn = false;

					BuyBottom.enabled = true;
                    BuyBottomBorder.enabled = true;
                    // buyCount is parsed from the label, so the label text is the source of the
                    // quantity.
                    buyCount = Convert.ToInt32(cardNumMin.text);


					assetNumText.enabled = true;
                    assetNumText.text = cardData.genericData.discount_price + "";


					assetCoinImage.gameObject.SetActive(data.buyAsset == AssetType.Coin);
					assetDiamondImage.gameObject.SetActive(data.buyAsset == AssetType.Diamond);
				}
			});



			//选择最多张卡片  
			cardNumMaxToggle.onValueChanged.AddListener(isOn =>{
				if (isOn)
				{
					cardNumMinToggle.isOn = false;

					BuyBottom.enabled = true;
                    BuyBottomBorder.enabled = true;


					assetNumText.enabled = true;
					buyCount = Convert.ToInt32(cardNumMax.text);

                    assetNumText.text = (cardData.genericData.discount_price * buyCount) + "";



					assetCoinImage.gameObject.SetActive(data.buyAsset == AssetType.Coin);
					assetDiamondImage.gameObject.SetActive(data.buyAsset == AssetType.Diamond);
				}
			});

			// Switches the slider art at once if the player already owns enough cards.
			checkCardCanUpdata();

			// During the novice guide, the shop's OutClick is called with true now, and
			// GuideControl runs 0.95 s later and calls it with false.
			if(GamePlayData.GetInstance().IsNeedGuide())
			{
				Shop.instance.OutClick(true);
				GameUtility.GetInstance().DelayTime(0.95f,delegate {
					GuideControl();
				});

			
			}

		}
		else
		{
			// Non-card items keep the shop icon at native pixel size and show the fixed assetNum
			// as the price.
			boxImage.SetNativeSize();

			EventTriggerListener.OnClickAdd(buyBtnGo, OnBuyClick);
			assetCoinImage.gameObject.SetActive(data.buyAsset == AssetType.Coin);
			assetDiamondImage.gameObject.SetActive(data.buyAsset == AssetType.Diamond);
			assetNumText.text = data.assetNum.ToString();
		
		}



		// White and Purple have their own title colours; every other quality falls through to
		// orange.
		if(data.quailty == ShopItemQuality.White) {
			titleText.color = KFConvert.ColorWhite;
		}else if(data.quailty == ShopItemQuality.Purple) {
			titleText.color = KFConvert.ColorPurple;
		}else {
			titleText.color = KFConvert.ColorOrange;
		}



		if(data.type == ShopItemType.Supply) {
			numText.text = "x" + GamePlayData.GetInstance().GetPlayerSupply(data.supplyType);
		}else {
			numText.text = string.Empty;
			// Diamond items always show ImageSale and take a ¥ sign before the price, which
			// overwrites the plain number set in the non-card branch.
			if(ShopItemType.Diamond == data.type) {
				ImageSale.SetActive(true);
				assetNumText.text = "¥" + data.assetNum.ToString();
			}

		}
		titleText.text = data.title.ToString();
		descriptionText.text = data.description;

		// imageFb shows only for Diamond items; the switch below may hide it again.
		if(data.type != ShopItemType.Diamond) {
			imageFb.enabled = false;
		}else {
			imageFb.enabled = true;
		}

		// For each listed num, the badge first shows num itself. When the matching getisb…d flag
		// is true, it shows a smaller figure instead, hides imageFb and shows ImageSale; e.g. num
		// 300 with getisb300d true shows 33. Any other num leaves the badge text unchanged.
		switch(data.num) {
		case 60:
			extraDiamondNum.text = "60";
			if(GamePlayData.GetInstance ().getisb60d()) {
				extraDiamondNum.text = "6";
				imageFb.enabled = false;
				ImageSale.SetActive (true);
			}
			break;
		case 300:
			extraDiamondNum.text = "300";
			if(GamePlayData.GetInstance ().getisb300d()) {
				imageFb.enabled = false;
				extraDiamondNum.text = "33";
				ImageSale.SetActive (true);
			}
			break;
		case 980:
			extraDiamondNum.text = "980";
			if(GamePlayData.GetInstance ().getisb980d()) {
				extraDiamondNum.text = "120";
				imageFb.enabled = false;
				ImageSale.SetActive (true);
			}
			break;
		case 1980:
			extraDiamondNum.text = "1980";
			if(GamePlayData.GetInstance ().getisb1980d()) {
				extraDiamondNum.text = "280";
				imageFb.enabled = false;
				ImageSale.SetActive (true);
			}
			break;
		case 3280:
			extraDiamondNum.text = "3280";
			if(GamePlayData.GetInstance ().getisb3280d()) {
				extraDiamondNum.text = "588";
				imageFb.enabled = false;
				ImageSale.SetActive (true);
			}
			break;
		case 6480:
			extraDiamondNum.text = "6480";
			if(GamePlayData.GetInstance ().getisb6480d()) {
				extraDiamondNum.text = "1288";
				imageFb.enabled = false;
				ImageSale.SetActive (true);
			}
			break;
		}
	}

	

	/// <summary>
	/// Swaps in the full-bar sprites once owned cards reach upgCard; nothing here restores the
	/// originals afterwards.
	/// </summary>
	void checkCardCanUpdata()
	{
        if (GamePlayData.GetInstance().GetPlayerCardNum(cardData.genericData.id) >= cardData.currentLevelData.upgCard)
		{
			ImageCardNumArrow.sprite = ImageCardArrowMax;
			sliderFillImage.sprite = ImageCardFillMax;
		}
	}
	

	/// <summary>
	/// Logs a click tagged by quality and the shown price text, then asks the server to buy
	/// buyCount copies. Local state changes only inside the success callback.
	/// </summary>
	void OnBuyCardClick()
	{

        switch (cardData.genericData.cardQuality)
        {
            case CardQuality.Common:
                DataAnalysisHelper.BuyPointClick("商店白卡购买 " + assetNumText.text +" 张");
                break;
            case CardQuality.Rare:
                DataAnalysisHelper.BuyPointClick("商店紫卡购买 " + assetNumText.text + " 张");
                break;
            case CardQuality.Epic:
                DataAnalysisHelper.BuyPointClick("商店橙卡购买 " + assetNumText.text + " 张");
                break;
        }
	


        // The callback parameter is named data and hides the field, which is why the body uses
        // this.data for the item.
        HttpHelper.buyCard(delegate(ResponseData data)
		{		


                // Steps 1 and 4 are the ones for which GuideControl locks the toggles. After the
                // server records guide progress, the toggles are unlocked; 0.05 s later, if the
                // step has moved to 2 or 5, the UI is popped and a tip shown.
                if(GamePlayData.GetInstance().IsNeedGuide()){
					if(GamePlayData.GetInstance().GetNoviceGuideId() == 1 || GamePlayData.GetInstance().GetNoviceGuideId()==4)
					{
						HttpHelper.UpdateGuideData(() =>{

							cardNumMinToggle.enabled = true;
							cardNumMaxToggle.enabled =true;
							GamePlayData.GetInstance().ClearGuideBackAll();
							GameUtility.GetInstance().DelayTime(0.05f,delegate{
							
								if(GamePlayData.GetInstance().GetNoviceGuideId() == 2 || GamePlayData.GetInstance().GetNoviceGuideId()==5)
								{
									UIMainController.GetInstance().Pop();
									LoadingOnce.instacne.CreateDoMoveTips("购买成功");
								}
							});					
				});
			}

			}

            // Currency label for analytics, chosen from buyAsset; it stays empty for any asset
            // other than Coin or Diamond.
            string datastr = string.Empty;
            if (this.data.buyAsset == AssetType.Coin)
            {
                datastr = "金币";
            }
            else if (this.data.buyAsset == AssetType.Diamond)
            { 
                datastr = "钻石"; 
            }
            else if (this.data.buyAsset == AssetType.Diamond)
            {
                datastr = "人民币";
            }
            string ordertypestr = string.Empty;
            switch (cardData.genericData.cardQuality)
            {
                
                case CardQuality.Common:
                    ordertypestr = "白卡";
                    break;
                case CardQuality.Rare:
                    ordertypestr = "紫卡";
                    break;
                case CardQuality.Epic:
                    ordertypestr = "橙卡";
                    break;
            }

            // int.Parse reads the shown price, which is the total for the chosen quantity, so
            // analytics records the same figure the player saw.
            DataAnalysisHelper.buyProp(cardData.genericData.id.ToString() + GamePlayData.GetInstance().GetCardName(cardData.genericData.id).ToString() , ordertypestr ,buyCount, int.Parse(assetNumText.text), datastr, "商店买卡");
            Debug.Log(string.Format("{0},{1},{2},{3},{4},{5}",cardData.genericData.id.ToString() + GamePlayData.GetInstance().GetCardName(cardData.genericData.id).ToString(), ordertypestr, buyCount, int.Parse(assetNumText.text), datastr, "商店买卡"));
            // The local count is raised by buyCount without re-reading the server, then the slider
            // and its text are redrawn from the new count.
            GamePlayData.GetInstance().SetPlayerCardNum(cardData.genericData.id, GamePlayData.GetInstance().GetPlayerCardNum(cardData.genericData.id) + buyCount); //卡片数量
			cardNumSliderText.text = GamePlayData.GetInstance().GetPlayerCardNum(cardData.genericData.id) + "/" + cardData.currentLevelData.upgCard;
			cardNumSlider.value = (float)GamePlayData.GetInstance().GetPlayerCardNum(cardData.genericData.id) / (float)cardData.currentLevelData.upgCard;
			checkCardCanUpdata();

			// Currency is deducted locally by type number: 1 for coins, 2 for diamonds, while 3, 4
			// and other numbers change nothing; e.g. buyCount 20 at discount_price 10 removes 200.
			switch(cardData.genericData.currency_type_num)
            {
                case 1:
                     GamePlayData.GetInstance().SetPlayerCoin(GamePlayData.GetInstance().GetPlayerCoin() - buyCount * cardData.genericData.discount_price);
                    break;
                case 2:
                    GamePlayData.GetInstance().SetPlayerDiamond(GamePlayData.GetInstance().GetPlayerDiamond() - buyCount * cardData.genericData.discount_price);
                    break;
                case 3:
                    break;
                case 4:
                    break;
            }

		}, delegate (ResponseData data)
		{
			// Error 701 shows a tip and opens the Coin tab, 702 does the same for the Diamond tab,
			// and any other code shows nothing.
			if(data.code == 701)
			{
				LoadingOnce.instacne.CreateDoMoveTips("金币不足");
				shopScr.SetFilter(ShopItemType.Coin);
			}
			else if(data.code == 702)
			{
				LoadingOnce.instacne.CreateDoMoveTips("钻石不足");
				shopScr.SetFilter(ShopItemType.Diamond);
			}
		}, cardData.genericData.id, buyCount);

	}

	/// <summary>
	/// Dispatches on type: Coin, Diamond, and everything else handled as a Supply purchase.
	/// </summary>
	void OnBuyClick() {
		AudioManager.defaultManager.PlayEffect(EffectType.Button);

		if(data.type == ShopItemType.Coin) {
			// assetNum is cast to int for the request; the one callback passed shows a tip and
			// opens the Diamond tab.
			HttpHelper.BuyCoin((int)data.assetNum, data.num, delegate(ResponseData r_data) {
				LoadingOnce.instacne.CreateDoMoveTips("钻石不足");
				shopScr.SetFilter(ShopItemType.Diamond);
			}, true);
			DataAnalysisHelper.BuyPointClick("商店 " + assetNumText.text + " 钻石购买金币");
			Debug.Log ("商店 " + assetNumText.text + " 钻石购买金币");

		}else if(data.type == ShopItemType.Diamond) {

			int point = AndroidPayClass.GetAndroidPayPoint(data.num);
			// A negative pay point returns before any listener is added or the shield is started.
			if(point < 0) {
				return;
			}
			// Listeners are attached before the pay call so the result reaches this item; BuyExit,
			// BuyFalied and buySuccess each detach them and end the shield started next.
			AddEvent ();
		
			GlobalHttpUIShield.GetInstance().ShieldStart(false);
			
			AndroidPayClass.OnAndroidPayClick(point);

			DataAnalysisHelper.BuyPointClick("商店 " + assetNumText.text + " 人民币购买钻石");	

			Debug.Log ("商店 " + assetNumText.text + " 人民币购买钻石");
		
		}else {
			// Maps the key to a supply type; any other key stays Small.
			SupplyType supplyType = SupplyType.Small;
			switch(data.key) {
			case ShopItemKey.SupplySmall:
				supplyType = SupplyType.Small;
				break;
			case ShopItemKey.SupplyMedium:
				supplyType = SupplyType.Medium;
				break;
			case ShopItemKey.SupplyLarge:
				supplyType = SupplyType.Large;
				break;
			case ShopItemKey.SupplySuper:
				supplyType = SupplyType.Super;
				break;
			}

			// This second pass only picks the analytics label: SupplySmall gets one label, and
			// Medium, Large and Super share another.
			switch(data.key) {
			case ShopItemKey.SupplySmall:
				supplyType = SupplyType.Small;
				DataAnalysisHelper.BuyPointClick("商店 " + assetNumText.text + " 金币购买战利品");	
				break;
			case ShopItemKey.SupplyMedium:
			case ShopItemKey.SupplyLarge:
			case ShopItemKey.SupplySuper:
				DataAnalysisHelper.BuyPointClick("商店 " + assetNumText.text + " 钻石购买战利品");	
				break;
			}

			// The first callback opens the Coin tab and the second opens the Diamond tab, each
			// after a tip.
			HttpHelper.BuySupplyType(supplyType,delegate(ResponseData r_data){
				LoadingOnce.instacne.CreateDoMoveTips("金币不足");
				shopScr.SetFilter(ShopItemType.Coin);

			},delegate(ResponseData r_data) {
				LoadingOnce.instacne.CreateDoMoveTips("钻石不足");
				shopScr.SetFilter(ShopItemType.Diamond);
			}, false);

		}
	}

	/// <summary>
	/// Same cleanup as BuyFalied and buySuccess: detach the pay listeners and end the shield
	/// without a status code.
	/// </summary>
	void BuyExit() {
		Debug.Log ("BuyExit");
		RemoveEvent ();

		GlobalHttpUIShield.GetInstance().ShieldEndWithOutStatusCode();
	}

	void BuyFalied() {
		Debug.Log ("BuyFalied");
		RemoveEvent();

		GlobalHttpUIShield.GetInstance().ShieldEndWithOutStatusCode();
	}

	public void buySuccess()
	{
		Debug.Log ("androidBuySuccess");

		RemoveEvent ();
		GlobalHttpUIShield.GetInstance().ShieldEndWithOutStatusCode();

        // Reruns the badge logic so a flag changed by the payment shows at once.
        refence();
    }

    /// <summary>
    /// Pairs with OnDisable, so the supply listener is attached only while the item is enabled;
    /// refence reapplies the badge from data each time.
    /// </summary>
    void OnEnable() {
		RegisterEvent ();
        refence();
	}

	/// <summary>
	/// Paired with RemoveEvent, which each of the three pay callbacks calls.
	/// </summary>
	void AddEvent() {
		AndroidPayClass.instance.buySuccessCallBack += buySuccess;
		AndroidPayClass.instance.buyExitCallBack += BuyExit;
		AndroidPayClass.instance.buyFaliedCallBack += BuyFalied;
	}

	void RemoveEvent() {
		AndroidPayClass.instance.buySuccessCallBack -= buySuccess;
		AndroidPayClass.instance.buyExitCallBack -= BuyExit;
		AndroidPayClass.instance.buyFaliedCallBack -= BuyFalied;
	}

	void OnDisable() {
		UnRegisterEvent ();
	}


    /// <summary>
    /// Recomputes imageFb and the num badge with the same rules as the end of Init; it never hides
    /// ImageSale when a flag is false.
    /// </summary>
    void refence() {
        if (data.type != ShopItemType.Diamond) {
            imageFb.enabled = false;
        } else {
            imageFb.enabled = true;
        }
        Debug.Log(data.num + "data.num");
        switch (data.num) {

            case 60:
                extraDiamondNum.text = "60";
                if (GamePlayData.GetInstance().getisb60d()) {
                    Debug.Log("6666666666");
                    extraDiamondNum.text = "6";
                    imageFb.enabled = false;
                    ImageSale.SetActive(true);
                }
                break;
            case 300:
                extraDiamondNum.text = "300";
                if (GamePlayData.GetInstance().getisb300d()) {
                    Debug.Log("300303030303030");
                    imageFb.enabled = false;
                    extraDiamondNum.text = "33";
                    ImageSale.SetActive(true);
                }
                break;
            case 980:
                extraDiamondNum.text = "980";
                if (GamePlayData.GetInstance().getisb980d())
                {
                    Debug.Log("980980980980980");
                    extraDiamondNum.text = "120";
                    imageFb.enabled = false;
                    ImageSale.SetActive(true);
                }
                break;
            case 1980:
                extraDiamondNum.text = "1980";
                if (GamePlayData.GetInstance().getisb1980d())
                {
                    Debug.Log("19801980198019801980");
                    extraDiamondNum.text = "280";
                    imageFb.enabled = false;
                    ImageSale.SetActive(true);
                }
                break;
            case 3280:
                extraDiamondNum.text = "3280";
                if (GamePlayData.GetInstance().getisb3280d())
                {
                    Debug.Log("32803280328032803280");
                    extraDiamondNum.text = "588";
                    imageFb.enabled = false;
                    ImageSale.SetActive(true);
                }
                break;
            case 6480:
                extraDiamondNum.text = "6480";
                if (GamePlayData.GetInstance().getisb6480d())
                {
                    Debug.Log("648064806480648064806480");
                    extraDiamondNum.text = "1288";
                    imageFb.enabled = false;
                    ImageSale.SetActive(true);
                }
                break;
        }

    }


    public void RegisterEvent() {
		EventDispatcher.GetInstance().MainEventManager.AddEventListener<SupplyType, int> ("event_supply_num", OnSupplyNumChange);
	}

	public void UnRegisterEvent() {
		EventDispatcher.GetInstance().MainEventManager.RemoveEventListener<SupplyType, int> ("event_supply_num", OnSupplyNumChange);
	}

	/// <summary>
	/// Ignores the event unless this is a Supply item of the same supply type, and shows num as
	/// given.
	/// </summary>
	public void OnSupplyNumChange(SupplyType type, int num) {
		if (data.type != ShopItemType.Supply || data.supplyType != type) {
			return;
		}
		numText.text = "x" + num;
	}

	/// <summary>
	/// While the guide is active, it locks both quantity toggles and calls OutClick(false). A guide
	/// panel pointing at the buy button is created only for step 1 on card 15 or step 4 on card 1.
	/// </summary>
	public void GuideControl(){

		if(GamePlayData.GetInstance().IsNeedGuide()) {
			NoviceGuide.isInTheShop=true;
			cardNumMinToggle.enabled = false;
			cardNumMaxToggle.enabled = false;
			Shop.instance.OutClick(false);

			if(GamePlayData.GetInstance().GetNoviceGuideId() == 1 
				&& cardData.genericData.id == 15) {

				GamePlayData.GetInstance().ClearGuideBackAll();
				// The panel is parented under this scene path and targets buyBtnGo.
				GameObject UIRootMain =  GameObject.Find("UIRootFront/UIRootMain");
				NoviceGuide.instance.CreateGuidePanel (UIRootMain.transform, transform, buyBtnGo, null, false, true, true);

			}
			
			if(GamePlayData.GetInstance().GetNoviceGuideId() == 4
				&& cardData.genericData.id == 1) {
				
				GamePlayData.GetInstance().ClearGuideBackAll();
				GameObject UIRootMain =  GameObject.Find("UIRootFront/UIRootMain");
				NoviceGuide.instance.CreateGuidePanel (UIRootMain.transform, transform, buyBtnGo, null, false, true, true);
				
			}
		}
	}
	
}
