/*
 * Add-friend window: the player types a nickname, and Sure checks it locally before asking
 * FriendsManager to look the player up. The checks run in this order: nickname format, not the
 * player's own nickname, not already a friend. The first check that fails writes its message to
 * the tip text and stops. When the player is found, it sends an add-friend socket event and swaps
 * the Add panel for the AddSuccess panel. Init swaps the panels back and clears the inputs each
 * time the window is enabled.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

using BrareRa;

public class FriendsAdd : UIBaseWindow
{
	private GameObject addGo;
	private GameObject addSuccessGo;
	
	private InputField nameIF;
	private GameObject closeBtnGo;
	private GameObject sureBtnGo;
	private Text tipText;
	
	private void Awake ()
	{
		addGo = GameUtility.FindDeepChild (gameObject, "Add").gameObject;
		addSuccessGo = GameUtility.FindDeepChild (gameObject, "AddSuccess").gameObject;
		
		closeBtnGo = GameUtility.FindDeepChild (gameObject, "Button-Close").gameObject;
		sureBtnGo = GameUtility.FindDeepChild (gameObject, "Button-Sure").gameObject;
		
		nameIF = GameUtility.FindDeepChild<InputField> (gameObject, "InputField-Name");
		tipText = GameUtility.FindDeepChild<Text> (gameObject, "Text-Tip");
		
		EventTriggerListener.OnClickAdd (sureBtnGo, OnSureClick);
		EventTriggerListener.OnClickAdd (closeBtnGo, OnCloseClick);
	}
	
	private void Init ()
	{
		tipText.text = string.Empty;
		
		nameIF.text = string.Empty;
		
		addGo.SetActive (true);
		addSuccessGo.SetActive (false);
	}
	
	/// <summary>
	/// Both LogError overloads only set the on-screen tip text; nothing is written to the Unity
	/// log.
	/// </summary>
	private void LogError (string msg)
	{
		tipText.text = msg;
	}

	private void LogError (ResponseData data)
	{
		tipText.text = HttpHelper.LogError (data);
	}
	
	private void OnCloseClick ()
	{
		AudioManager.defaultManager.PlayEffect (EffectType.Button);
		UIMainController.GetInstance ().Pop ();
	}
	
	private void OnSureClick ()
	{
		AudioManager.defaultManager.PlayEffect (EffectType.Button);
		if (!KFConvert.IsTypeOfNickname(nameIF.text)) {
			// A response with code 907 and an empty data table is built, so the tip text for a
			// badly formed nickname comes from HttpHelper.LogError, not from a literal here.
			ResponseData responseData = new ResponseData (new Hashtable ());
			responseData.code = 907;
			LogError (responseData);
			return;
		}
		
		if (nameIF.text == GamePlayData.GetInstance ().GetPlayerNickname()) {
			LogError ("不能添加自己为好友");
			return;
		}

		if (FriendsManager.defaultManager.GetIsFriend (nameIF.text)) {
			LogError ("该玩家已在您的好友列表");
			return;
		}
		
		FriendsManager.defaultManager.LookingForFriend (nameIF.text, delegate(ResponseData r_data) {
			// Code 508 is treated as found, with the player's id in data. Code 509 is shown as not
			// found, and any other code goes through HttpHelper. The cast requires id to be stored
			// as a boxed int.
			if (r_data.code == 508) {
				Debug.Log (r_data.data ["id"]);
				int _id = (int)r_data.data ["id"];
				LogError ("好友请求发送成功");
				KFSocketIOManager.getInstance ().sendAddFriendEvent (GamePlayData.GetInstance ().GetPlayerID (), GamePlayData.GetInstance ().GetPlayerNickname (), _id);
				addGo.SetActive (false);
				addSuccessGo.SetActive (true);
			} else if (r_data.code == 509) {
				LogError ("未查询到该玩家");
			} else {
				LogError (r_data);
			} 
		});
	}

	public override void OnWindowEnable ()
	{
		Init ();
	}
}
