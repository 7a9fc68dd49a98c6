/*
 * Shows one supply box type as a card-like panel, in one of two modes chosen at Init: a recommend
 * mode with a buy button and a coin or diamond price, or an owned mode with the player's count and
 * an open button. Awake finds the child widgets by name and wires both buttons, and Init must run
 * before any click or count event because every handler reads data. While enabled, the panel
 * follows count changes through an event. Opening asks the server for cards, copies the normal and
 * extra card maps into shared GamePlayData dictionaries, then pushes and initializes the
 * SupplyOpen window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BrareRa;
using UnityEngine.UI;

public class SupplyBox : MonoBehaviour,IEventListener
{
	private Image bgImage;
	private Image boxImage;
	private Image assetCoinImage;
	private Image assetDiamondImage;
	private Text nameText;
	private Text numText;
	private Text descriptionText;
	private Text assetNumText;

	private GameObject buyBtnGo;
	private GameObject openBtnGo;

	private Supply supply;

	public SupplyData data;

	public bool recommend;

	/// <summary>
	/// Every widget is found by child name, so renaming an object in the prefab breaks the matching
	/// reference.
	/// </summary>
	void Awake ()
	{
		bgImage = GameUtility.FindDeepChild<Image> (this.gameObject, "Image-Bg");
		boxImage = GameUtility.FindDeepChild<Image> (this.gameObject, "Image-Box");
		assetCoinImage = GameUtility.FindDeepChild<Image> (this.gameObject, "Image-AssetCoin");
		assetDiamondImage = GameUtility.FindDeepChild<Image> (this.gameObject, "Image-AssetDiamond");
		nameText = GameUtility.FindDeepChild<Text> (this.gameObject, "Text-Title");
		numText = GameUtility.FindDeepChild<Text> (this.gameObject, "Text-Num");
		descriptionText = GameUtility.FindDeepChild<Text> (this.gameObject, "Text-Description");
		assetNumText = GameUtility.FindDeepChild<Text> (this.gameObject, "Text-AssetNum");

		buyBtnGo = GameUtility.FindDeepChild (this.gameObject, "Button-Buy").gameObject;
		openBtnGo = GameUtility.FindDeepChild (this.gameObject, "Button-Open").gameObject;
		EventTriggerListener.OnClickAdd (buyBtnGo, OnBuyClick);
		EventTriggerListener.OnClickAdd (openBtnGo, OnOpenClick);
	}

	void OnEnable ()
	{
		// Registering here and unregistering in OnDisable keeps a hidden or destroyed box from
		// receiving count updates; both calls must use the same event name and signature.
		RegisterEvent ();
	}

	void OnDisable ()
	{
		UnRegisterEvent ();
	}

	public void Init (SupplyData sd, Supply sp,bool rec)
	{
		supply = sp;
		data = sd;
		recommend = rec;

		bgImage.sprite = UIResourceManager.GetInstance ().GetSupplyBoxBg (data.quality);
		boxImage.sprite = UIResourceManager.GetInstance ().GetSupplyBox (data.type);
		boxImage.SetNativeSize ();

		// White maps to white text, Purple to purple, and any other quality falls through to
		// orange.
		if (data.quality == SupplyQuality.White) {
			nameText.color = KFConvert.ColorWhite;
		} else if (data.quality == SupplyQuality.Purple) {
			nameText.color = KFConvert.ColorPurple;
		} else {
			nameText.color = KFConvert.ColorOrange;
		}

		nameText.text = data.name.ToString ();
		descriptionText.text = data.description;
		 

		// The count is read only once here; later changes arrive through OnSupplyNumChange. For
		// example, 3 owned shows "x3".
		int num = GamePlayData.GetInstance ().GetPlayerSupply (data.type);
		numText.text = "x" + num;
		// The recommend flag makes the two buttons exclusive: true shows only Buy, false shows
		// only Open and the count.
		numText.gameObject.SetActive (!recommend);
		openBtnGo.SetActive (!recommend);
		buyBtnGo.SetActive (recommend);


		// Price and currency icon are set only in recommend mode; if the asset is neither coin nor
		// diamond, both icons stay hidden.
		if (recommend) {
			assetNumText.text = data.assetNum.ToString ();
			assetCoinImage.gameObject.SetActive (data.buyAsset == AssetType.Coin);
			assetDiamondImage.gameObject.SetActive (data.buyAsset == AssetType.Diamond);
		}


		if (GamePlayData.GetInstance ().IsNeedGuide ()) {
		}

		if (GamePlayData.GetInstance().SpecialGuide) {
		}
	}

	void OnBuyClick ()
	{
		AudioManager.defaultManager.PlayEffect (EffectType.Button);
		BrareRa.HttpHelper.BuySupplyType (data.type, r_data => {
		}, r_data => {
		},true);
	}

	void OnOpenClick ()
	{
		AudioManager.defaultManager.PlayEffect (EffectType.Button);
		AudioManager.defaultManager.PlayEffect (EffectType.Open_treasure);
		if (!GamePlayData.GetInstance ().IsNeedGuide () && GamePlayData.GetInstance ().SpecialGuide) {
		}
		BrareRa.HttpHelper.OpenSupply (data.type,0, r_data => {
			if (r_data.code == 500) {
				Dictionary<int,int> norCardDic = GamePlayData.GetInstance ().SupplyCardNorDic;
				Dictionary<int,int> extCardDic = GamePlayData.GetInstance ().SupplyCardExtDic;
				// Both shared maps are emptied first so they hold only this opening's cards; Add
				// would throw on a card ID left over from an earlier opening.
				norCardDic.Clear ();
				extCardDic.Clear ();
				Hashtable cardHash = (Hashtable)r_data.data ["cards"];
				foreach (DictionaryEntry card in ((Hashtable)cardHash ["nor"])) {
					// Keys arrive as strings and are parsed into card IDs, while values are
					// unboxed straight to int, so the payload must hold integer counts; a key
					// "1001" becomes 1001.
					norCardDic.Add (int.Parse ((string)card.Key), (int)card.Value);
				}
				foreach (DictionaryEntry card in ((Hashtable)cardHash ["ext"])) {
					extCardDic.Add (int.Parse ((string)card.Key), (int)card.Value);
				}
				if (!GamePlayData.GetInstance ().IsNeedGuide () && GamePlayData.GetInstance ().SpecialGuide) {
				}
				// The window is pushed first and then fetched from the window manager to be
				// initialized with this box's data.
				UIMainController.GetInstance ().Push (UIType.SupplyOpen);
				((SupplyOpen)UIWindowManager.GetInstance ().GetWindow (UIType.SupplyOpen)).GetComponent<SupplyOpen> ().Init (data);

			}
		});
	}

	public void RegisterEvent ()
	{
		EventDispatcher.GetInstance ().MainEventManager.AddEventListener<SupplyType, int> ("event_supply_num", OnSupplyNumChange);
	}

	public void UnRegisterEvent ()
	{
		EventDispatcher.GetInstance ().MainEventManager.RemoveEventListener<SupplyType, int> ("event_supply_num", OnSupplyNumChange);
	}

	public void OnSupplyNumChange (SupplyType type, int num)
	{
		// Events for other supply types are dropped, and recommend boxes never show a count.
		if (type != data.type) {
			return;
		}

		// A negative count is ignored, so the text keeps its last valid value.
		if (!recommend && num >= 0) {
			numText.text = "x" + num;
		}
	}
}
