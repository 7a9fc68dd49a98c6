/*
 * Builds and lays out the shop's item cards. Awake creates one ShopItem per static shop entry and
 * parks them all under the container. Each OnEnable requests the daily deals, replaces every
 * Card-type item with new ones built from the returned card ids, starts a once-per-second refresh
 * countdown, and then calls Init to apply the current filter. UpdateShopItemList is the shared
 * layout step: it returns every item to the container, picks those matching fliterType, sorts them
 * and lines them up on the panel. An item is parented to either containerTf or shopItemPanelTf,
 * and both the rebuild and the layout code scan both parents.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using System;

public class Shop : UIBaseWindow {
	public Vector2 shopItemBlockSize;
	private ShopItemFliter fliterSpt;
	private Transform containerTf;
	private Transform shopItemPanelTf;
	private GameObject closeBtnGo;
	private Text successText;
	private GameObject RefenceCountDown;
	private GameObject shopItemCardPrefab;
	private Text TextRefenceCountDown;
	/// <summary>
	/// Card ids from the last daily-deals response; empty until one arrives.
	/// </summary>
	private int[] cards = {};
	private GameObject giftBag;
	private ShopItemType fliterType;
	/// <summary>
	/// Seconds left until the next deal refresh, decremented once per second by UpdateCountDown.
	/// </summary>
	private int countDown;

	private Image outClick;

	/// <summary>
	/// Points at the most recently awakened Shop.
	/// </summary>
	public static Shop instance;

	private void Awake(){
		instance = this;
        fliterSpt = GameUtility.FindDeepChild<ShopItemFliter>(gameObject, "ShopItemFliter");
        containerTf = GameUtility.FindDeepChild(gameObject, "ShopItemContainer");
		shopItemPanelTf = GameUtility.FindDeepChild(gameObject, "ShopItemPanel");
        closeBtnGo = GameUtility.FindDeepChild(gameObject, "Button-Close").gameObject;
        successText = GameUtility.FindDeepChild<Text>(gameObject, "Text-Success");
		RefenceCountDown = GameUtility.FindDeepChild(gameObject, "RefenceCountDown").gameObject;
		TextRefenceCountDown = GameUtility.FindDeepChild<Text>(gameObject, "Text-RefenceCountDown");
		outClick = GameUtility.FindDeepChild<Image>(gameObject, "outClick");
		giftBag = GameUtility.FindDeepChild(gameObject, "Toggle-GiftBag").gameObject;
        EventTriggerListener.OnClickAdd(closeBtnGo, OnCloseClick);
		// The gift bag toggle pushes the gift bag panel on top of the shop.
		EventTriggerListener.Get(giftBag).onClick = (GameObject go, int index) => {
			UIMainController.GetInstance().Push(UIType.GiftBagPanelGo);
		};



        List<ShopItemData> dataLst = GamePlayData.GetInstance().GetShopDataList();
        GameObject shopItemPrefab = UIResourceManager.GetInstance().GetShopItemPrefab();
		shopItemCardPrefab = UIResourceManager.GetInstance().GetShopCardItemPrefab();

		// Static items are built once here; only Card items are rebuilt on each enable.
		foreach (ShopItemData data in dataLst)
        {
            GameObject go = Instantiate(shopItemPrefab);
            ShopItem itemSPt = go.transform.GetComponent<ShopItem>();
            itemSPt.Init(data);
            itemSPt.transform.SetParent(containerTf, false);
        }
    }

	/// <summary>
	/// Decrements before formatting, so the first tick, one second after the response, shows rtime
	/// minus one.
	/// </summary>
	private void UpdateCountDown()
	{
		TextRefenceCountDown.text = "下次刷新倒计时:" + SecondsToString(--countDown);
	}

    void Start(){
	}

    /// <summary>
    /// Runs only from the daily-deals callback, after the card items exist, so the first layout
    /// includes them.
    /// </summary>
    void Init() {
        fliterSpt.Init(fliterType,OnShopItemFliterChange);
        // Hides the purchase text at once with a zero-length fade.
        successText.DOFade(0, 0);
		UpdateShopItemList();
		outClick.gameObject.SetActive(false);
    }

	/// <summary>
	/// Unlike OnShopItemFliterChange, this always relayouts, even for the current type, moves the
	/// toggle to match and plays no sound. The countdown shows only on the Card tab, and while
	/// guidance is needed a Card selection leaves its visibility unchanged.
	/// </summary>
	public void SetFilter(ShopItemType type) {
		fliterType = type;
		fliterSpt.SetToggleSelect(type);
		if (fliterType != ShopItemType.Card)
		{
			RefenceCountDown.SetActive(false);
		}
		else
		{
			if (!GamePlayData.GetInstance().IsNeedGuide())
			{
				RefenceCountDown.SetActive(true);
			}
		}
		UpdateShopItemList();
	}

    public void OnShopItemFliterChange(ShopItemType type)
    {
		AudioManager.defaultManager.PlayEffect(EffectType.Button);
		// Reselecting the current tab only plays the click sound.
		if (type == fliterType) return;
        fliterType = type;
		if (fliterType != ShopItemType.Card)
		{
			RefenceCountDown.SetActive(false);
		}
		else
		{
			if (!GamePlayData.GetInstance().IsNeedGuide())
			{
				RefenceCountDown.SetActive(true);
			}
		}
		UpdateShopItemList();
    }

    private void OnCloseClick(){
		AudioManager.defaultManager.PlayEffect(EffectType.Button);
        UIMainController.GetInstance().Pop();
    }

    void UpdateShopItemList(){
		// Children are gathered first because reparenting them inside the index loop would shrink
		// childCount and skip items.
		List<Transform> shopItemEnterLst = new List<Transform>();
        for (int i = 0; i < shopItemPanelTf.childCount; ++i)
		{
			shopItemEnterLst.Add (shopItemPanelTf.GetChild (i));
        }

		foreach (Transform tf in shopItemEnterLst)
		{
			tf.SetParent(containerTf, false);
        }
			
        List<ShopItem> itemSptLst = new List<ShopItem>();
		for (int i = 0; i < containerTf.childCount; ++i){
			ShopItem itemSpt = containerTf.GetChild(i).GetComponent<ShopItem>();
			if (fliterType != ShopItemType.All)
			{
				if (itemSpt.ShopItemData.type != fliterType)continue;
			}
			itemSptLst.Add(itemSpt);
			itemSpt.shopScr = this;
        }
        // Items are ordered by key; on the Card tab the second sort re-sorts the whole list, so
        // cardId alone decides the order there.
        itemSptLst.Sort(delegate (ShopItem s1, ShopItem s2)
        {
            return s1.ShopItemData.key.CompareTo(s2.ShopItemData.key);
        });
        if (fliterType == ShopItemType.Card)
        {
            itemSptLst.Sort(delegate (ShopItem s1, ShopItem s2)
            {
                ShopItemData d1 = s1.ShopItemData;
                return d1.cardId.CompareTo(s2.ShopItemData.cardId);
            });
        }

        foreach (ShopItem itemSpt in itemSptLst)
        {
            itemSpt.OnEnter();
        }
        // The panel is one block wide per shown item and one block tall.
        shopItemPanelTf.GetComponent<RectTransform>().sizeDelta = new Vector2(itemSptLst.Count * shopItemBlockSize.x, shopItemBlockSize.y);

        float panelHalfWidth = shopItemPanelTf.GetComponent<RectTransform>().sizeDelta.x * 0.5f;
        for (int i = 0; i < itemSptLst.Count; ++i)
        {
            ShopItem itemSpt = itemSptLst[i];
            itemSpt.transform.SetParent(shopItemPanelTf, false);
            // Centres the row on the panel: with 3 items of width 200 the panel is 600 wide (half
            // 300), so the items sit at x = -200, 0 and 200.
            itemSpt.transform.localPosition = new Vector2(shopItemBlockSize.x * (0.5f + i) - panelHalfWidth, 0);
        }
		// Moves the panel right to 1.5 screen widths plus its half width; for example,
		// Screen.width 1080 and a 600-wide panel give x = 1620 + 300 = 1920.
		shopItemPanelTf.transform.localPosition = new Vector3(Screen.width * 1.5f + panelHalfWidth, 
			shopItemPanelTf.transform.localPosition.y, 0);
    }

	private void OnEnable()
	{
		// Cards by default; a filter the opener sets right after the push (SetFilter) is kept by
		// Init when the deals arrive.
		fliterType = ShopItemType.Card;
		// The countdown is hidden while the player still needs guidance.
		if (GamePlayData.GetInstance().IsNeedGuide())
		{
			RefenceCountDown.SetActive(false);
		}
		else
		{
			RefenceCountDown.SetActive(true);
		}
		BrareRa.HttpHelper.getDailydeals((BrareRa.ResponseData data) => {
			Hashtable table = data.data;
			cards = LitJson.JsonMapper.ToObject<int[]>((string)table ["ddc"]);
			// rtime must arrive as a boxed int for this cast; it seeds both the label and
			// countDown.
			int time = (int)table ["rtime"];
			countDown = time;
			TextRefenceCountDown.text = "下次刷新倒计时:" + SecondsToString(time);
			// Ticks start one second later and repeat each second until OnDisable cancels them.
			InvokeRepeating("UpdateCountDown", 1, 1);
			UnityEngine.Debug.Log(cards.Length);
			// Old card items are removed from both parents, walking backwards so each removal
			// doesn't shift indices not yet visited. DestroyImmediate detaches them at once, so
			// the later childCount scans in UpdateShopItemList no longer see them; a deferred
			// Destroy would leave them in place until the frame ends.
			for (int i =shopItemPanelTf.childCount-1; i>=0;i--)
			{
				if (shopItemPanelTf.GetChild(i).GetComponent<ShopItem>().ShopItemData.type == ShopItemType.Card)
				{
					DestroyImmediate(shopItemPanelTf.GetChild(i).gameObject);
				}
			}

			for (int i = containerTf.childCount - 1; i >= 0; i--)
			{
				if (containerTf.GetChild(i).GetComponent<ShopItem>().ShopItemData.type == ShopItemType.Card)
				{
					DestroyImmediate(containerTf.GetChild(i).gameObject);
				}
			}


			foreach (int data_cards in cards)
			{
				GameObject go = Instantiate(shopItemCardPrefab);
				ShopItem itemSPt = go.transform.GetComponent<ShopItem>();
				// A level of 0 is raised to 1 so the card-data lookup has a level to use.
				int level = GamePlayData.GetInstance().GetPlayerCardLevel(data_cards);
				if (level == 0) level = 1;
				CardData dataCard = GamePlayData.GetInstance().GetCardData(data_cards, level);
				ShopItemData dataNew = new ShopItemData();
				dataNew.type = ShopItemType.Card;
				dataNew.title = dataCard.genericData.name;
				dataNew.cardId = data_cards;
				dataNew.assetNum = dataCard.genericData.discount_price;
				dataNew.assetNumDiscount = 1;
				dataNew.assetNumSale = 1;

				// currency_type_num 1 pays in coins, 2 in diamonds, and 3 and 4 both in RMB; any
				// other value leaves buyAsset at ShopItemData's default.
				if (dataCard.genericData.currency_type_num == 1)
				{
					dataNew.buyAsset = AssetType.Coin;
				}
				if (dataCard.genericData.currency_type_num == 2)
				{
					dataNew.buyAsset = AssetType.Diamond;
				}
				if (dataCard.genericData.currency_type_num == 3)
				{
					dataNew.buyAsset = AssetType.RMB;
				}
				if (dataCard.genericData.currency_type_num == 4)
				{
					dataNew.buyAsset = AssetType.RMB;
				}
				dataNew.description = string.Empty;
				// Every generated card gets the same key, quality and supply type, so within the
				// Card tab they differ in order only by cardId.
				dataNew.key = ShopItemKey.SupplyLarge;
				dataNew.priority = 1;
				dataNew.quailty = ShopItemQuality.White;
				dataNew.supplyType = SupplyType.Large;
				itemSPt.Init(dataNew);
				itemSPt.transform.SetParent(containerTf, false);

			}
			Init();
		});
		// The buy listener is added right away, without waiting for the deals response.
		RegisterEvent ();
	}

	private void OnDisable()
	{
		// Stops the countdown ticks and removes the buy listener, pairing with OnEnable.
		CancelInvoke();
		UnRegisterEvent ();
	}

	public override void OnWindowEnable ()
	{

	}

	public void RegisterEvent(){
		EventDispatcher.GetInstance().MainEventManager.AddEventListener("event_shopbuy_success", OnBuySuccess);
	}

	public void UnRegisterEvent(){
		EventDispatcher.GetInstance().MainEventManager.RemoveEventListener("event_shopbuy_success", OnBuySuccess);
	}

	/// <summary>
	/// DOKill stops any running fade so a repeat purchase restarts it: the text shows at full
	/// alpha, holds for 0.5 s, then fades out over 0.5 s.
	/// </summary>
	private void OnBuySuccess(){
        successText.DOKill();
		successText.DOFade (1,0);
        successText.DOFade(0, 0.5f).SetDelay(0.5f);
    }

	/// <summary>
	/// Splits seconds into hours, minutes and seconds, each shown with two digits. Hours don't
	/// wrap, so 3725 gives "01 : 02 : 05" and 90000 gives "25 : 00 : 00".
	/// </summary>
	private string SecondsToString(int num)
	{
		int minute;
		int hour;
		int second;
		second = num % 60;
		minute = num / 60;
		hour = minute / 60;
		string H;
		string M;
		string S;
		minute = minute % 60;
		H = hour.ToString("d2");
		M = minute.ToString("d2");
		S = second.ToString("d2");
		return H + " : " + M + " : "+ S;
	}

	/// <summary>
	/// Shows or hides the outClick image; Init hides it.
	/// </summary>
	public void OutClick(bool state)
	{
		outClick.gameObject.SetActive(state);
	}
}
