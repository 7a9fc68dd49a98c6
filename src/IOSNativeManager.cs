/*
 * Registers a fixed set of in-app product ids with the iOS purchase manager singleton, loads the
 * store, and handles the store's callbacks. init must run first: it subscribes the two static
 * handlers and starts LoadStore. A successful init callback publishes the product list in products
 * and advances Loading.currentStep, while a failed one only logs. Each purchased receipt is
 * appended to the OrderReceipt PlayerPrefs string and then sent to
 * BrareRa.HttpHelper.iosNativeVerify, and reissueProp later sends every stored receipt again.
 */
using UnityEngine;
using System.Collections.Generic;
//  IN APP PURCHASING HANDLING AND VALIDATION
public class IOSNativeManager  {
	/// <summary>
	/// Guards init: the first call sets it, so product registration and store loading happen once,
	/// and any call made while it is true only advances Loading.currentStep.
	/// </summary>
	public bool isLoading = false;

	/// <summary>
	/// Store product identifiers, each of which is registered through AddProductId in init.
	/// </summary>
	public const string d60 = "iap.dallero.game.kf.60d";
	public const string d300 = "iap.dallero.game.kf.300d";
	public const string d980 = "iap.dallero.game.kf.980d";
	public const string d1980 = "iap.dallero.game.kf.1980d";
	public const string d3280 = "iap.dallero.game.kf.3280d";
	public const string d6480 = "iap.dallero.game.kf.6480d";
	public const string jingyinglianmeng = "iap.dallero.game.kf.jingying1";
	public const string kongjuxianfeng = "iap.dallero.game.kf.kongju1";
	public const string ziranshouhu = "iap.dallero.game.kf.ziran1";
	public const string tongqiangtiebi = "iap.dallero.game.kf.tongqiang1";
	public const string chelungungun = "iap.dallero.game.kf.chelun1";
	public const string kuanghonglanzha = "iap.dallero.game.kf.kuanghong1";
	public const string fashukuangchao = "iap.dallero.game.kf.fashu1";
	public const string sanzudingli = "iap.dallero.game.kf.sanzu1";
	public const string quanjiafu = "iap.dallero.game.kf.quanjiafu1";
	public const string yiyuanmidsizetreasure = "iap.dallero.game.kf.1yuanmidsizetreasure";

	/// <summary>
	/// Integer values named after the first six product ids; for example, d980Num is 980 for d980.
	/// </summary>
	public const int d60Num = 60;
	public const int d300Num = 300;
	public const int d980Num = 980;
	public const int d1980Num = 1980;
	public const int d3280Num = 3280;
	public const int d6480Num = 6480;
	
	/// <summary>
	/// Shared instance, created lazily by getInstance.
	/// </summary>
	public static IOSNativeManager iOSNativeManager;
	
	/// <summary>
	/// Product list from the store; it stays null until a successful StoreKit init callback assigns
	/// it.
	/// </summary>
	public static List<IOSProductTemplate> products = null;
	/// <summary>
	/// Creates the instance on the first call and returns that same object on every later call.
	/// </summary>
	public static IOSNativeManager getInstance(){
		if (iOSNativeManager == null) {
			iOSNativeManager = new IOSNativeManager();
		}
		return iOSNativeManager;
	}
	public void init () {
		if (!isLoading) {
			isLoading = true;
			//		Please, paste your apple id ID here;
			IOSNativeSettings.Instance.AppleId = "YOUR_APPLE_ID"; 

			// Both handlers are subscribed before LoadStore is called, so a result raised during
			// loading still reaches them.
			IOSInAppPurchaseManager.OnStoreKitInitComplete += OnStoreKitInitComplete;
			IOSInAppPurchaseManager.OnTransactionComplete  += OnTransactionComplete;
			//List of your product ids, which you will be using to buy from the store
			SA.Common.Pattern.Singleton<IOSInAppPurchaseManager>.instance.AddProductId (d60);
			SA.Common.Pattern.Singleton<IOSInAppPurchaseManager>.instance.AddProductId (d300);
			SA.Common.Pattern.Singleton<IOSInAppPurchaseManager>.instance.AddProductId (d980);
			SA.Common.Pattern.Singleton<IOSInAppPurchaseManager>.instance.AddProductId (d1980);
			SA.Common.Pattern.Singleton<IOSInAppPurchaseManager>.instance.AddProductId (d3280);
			SA.Common.Pattern.Singleton<IOSInAppPurchaseManager>.instance.AddProductId (d6480);
			SA.Common.Pattern.Singleton<IOSInAppPurchaseManager>.instance.AddProductId (yiyuanmidsizetreasure);

			SA.Common.Pattern.Singleton<IOSInAppPurchaseManager>.instance.AddProductId (jingyinglianmeng);
			SA.Common.Pattern.Singleton<IOSInAppPurchaseManager>.instance.AddProductId (kongjuxianfeng);
			SA.Common.Pattern.Singleton<IOSInAppPurchaseManager>.instance.AddProductId (ziranshouhu);
			SA.Common.Pattern.Singleton<IOSInAppPurchaseManager>.instance.AddProductId (tongqiangtiebi);
			SA.Common.Pattern.Singleton<IOSInAppPurchaseManager>.instance.AddProductId (chelungungun);
			SA.Common.Pattern.Singleton<IOSInAppPurchaseManager>.instance.AddProductId (kuanghonglanzha);
			SA.Common.Pattern.Singleton<IOSInAppPurchaseManager>.instance.AddProductId (fashukuangchao);
			SA.Common.Pattern.Singleton<IOSInAppPurchaseManager>.instance.AddProductId (sanzudingli);
			SA.Common.Pattern.Singleton<IOSInAppPurchaseManager>.instance.AddProductId (quanjiafu);
			

			SA.Common.Pattern.Singleton<IOSInAppPurchaseManager>.instance.LoadStore (false);
		} else {
			// A repeat call does no store work but still advances Loading.currentStep by one.
			Loading.currentStep++;
		}

	}

	/// <summary>
	/// Runs once per subscription because it unsubscribes itself first. On success it stores the
	/// product list in products, advances Loading.currentStep by one, and logs each product's
	/// fields. On failure it logs the error code and message and leaves the step unchanged.
	/// </summary>
	private static void OnStoreKitInitComplete(SA.Common.Models.Result result) {

		IOSInAppPurchaseManager.OnStoreKitInitComplete -= OnStoreKitInitComplete;
		
		if(result.IsSucceeded) {

			Debug.Log("Inited successfully, Available products count: " + SA.Common.Pattern.Singleton<IOSInAppPurchaseManager>.Instance.Products.Count);
			IOSNativeManager.products = SA.Common.Pattern.Singleton<IOSInAppPurchaseManager>.Instance.Products;
			Loading.currentStep++;
			foreach(var product in SA.Common.Pattern.Singleton<IOSInAppPurchaseManager>.Instance.Products) {
				Debug.Log("id" + product.Id);
				Debug.Log("title" + product.DisplayName);
				Debug.Log("description" + product.Description);
				Debug.Log("price" + product.Price);
				Debug.Log("localizedPrice" + product.LocalizedPrice);
				Debug.Log("currencySymbol" + product.CurrencySymbol);
				Debug.Log("currencyCode" + product.CurrencyCode);
				Debug.Log("-------------");




			}
		} else {
			Debug.Log("StoreKit Init Failed.  Error code: " + result.Error.Code + "\n" + "Error description:" + result.Error.Message);
		}
	}

	/// <summary>
	/// Stays subscribed, so it handles every transaction result. A purchased receipt is saved
	/// before it is verified, so reissueProp can send it again. Restored only hides the preloader,
	/// and any other state is logged and then ignored.
	/// </summary>
	private static void OnTransactionComplete(IOSStoreKitResult result) {
		Debug.Log("OnTransactionComplete: " + result.ProductIdentifier);
		Debug.Log("OnTransactionComplete: state: " + result.State);
		Debug.Log ("OnTransactionComplete:rece" + result.Receipt);

		switch(result.State) {
		case InAppPurchaseState.Purchased:
			// The "null" default means no receipt has been stored yet. The first receipt is saved
			// as it is, and later ones are appended after a ten-comma separator; for example, "A"
			// followed by "B" gives "A,,,,,,,,,,B".
			if(PlayerPrefs.GetString("OrderReceipt", "null").Equals("null")){
				PlayerPrefs.SetString("OrderReceipt", result.Receipt);
			}else{
				PlayerPrefs.SetString("OrderReceipt", PlayerPrefs.GetString("OrderReceipt") + ",,,,,,,,,," + result.Receipt);
			}
			// The receipt is sent with false as the second argument, which is the same call
			// reissueProp makes.
			BrareRa.HttpHelper.iosNativeVerify(result.Receipt, false);
			break;
		case InAppPurchaseState.Restored:
			IOSNativeUtility.HidePreloader ();
			break;
		}
		
	}

	//--------------------------------------
	//  PUBLIC METHODS
	//--------------------------------------
	public delegate void DelegateBuyCallBack();
	public static DelegateBuyCallBack buyCallBack;
	public static string currentBuyKey;
	public static void buyProduct(string key, DelegateBuyCallBack back) {
	}

	/// <summary>
	/// Sends every receipt kept in OrderReceipt for verification again, and does nothing while only
	/// the "null" default is present.
	/// </summary>
	public static void reissueProp(){
		string orderReceipts = PlayerPrefs.GetString("OrderReceipt", "null");
		if(!orderReceipts.Equals("null")){
			// RemoveEmptyEntries drops any empty pieces left by the separator, and a receipt that
			// was stored twice is sent twice.
			string[] orderReceiptArr = orderReceipts.Split(new string[] { ",,,,,,,,,," }, System.StringSplitOptions.RemoveEmptyEntries);
			Debug.Log(orderReceiptArr.Length + "orderReceiptsorderReceipts");
			foreach(string orderReceipt in orderReceiptArr){
				BrareRa.HttpHelper.iosNativeVerify(orderReceipt, false);
			}
		}
	}
}
