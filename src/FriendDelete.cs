/*
 * Confirmation dialog for removing one friend. Init stores the friend's id and name and shows the
 * name in green in the title through a rich-text colour tag. Yes sends a removal event through the
 * socket manager, and No only closes the dialog. Init must run before Yes is clicked, because Yes
 * reads friendID.
 */
using UnityEngine;
using UnityEngine.UI;
using BrareRa;

public class FriendDelete : UIBaseWindow
{
	private GameObject yesBtnGo;
	private GameObject noBtnGo;
	private Text titleText;
	
	int friendID;
	string friendName;
	private void Awake ()
	{
		yesBtnGo = GameUtility.FindDeepChild (gameObject, "Button-Yes").gameObject;
		noBtnGo = GameUtility.FindDeepChild (gameObject, "Button-No").gameObject;
		
		EventTriggerListener.OnClickAdd (yesBtnGo, OnYesClick);
		EventTriggerListener.OnClickAdd (noBtnGo, OnNoClick);
		
		titleText = GameUtility.FindDeepChild<Text> (gameObject, "Text-Title");
	}
	public void Init(int id,string name)
	{
		friendID = id;
		friendName = name;
		
		titleText.text = "是否删除好友<color=#00ff41ff>" + friendName + "</color>？";
	}
	private void OnYesClick ()
	{
		AudioManager.defaultManager.PlayEffect (EffectType.Button);
		KFSocketIOManager.getInstance ().sendRemoveFriendEvent (GamePlayData.GetInstance ().GetPlayerID (), friendID);
		// Pop is called twice, so Yes removes two windows from the controller's stack, not just
		// this dialog.
		UIMainController.GetInstance ().Pop ();
		UIMainController.GetInstance().Pop();
	}
	private void OnNoClick ()
	{
		AudioManager.defaultManager.PlayEffect (EffectType.Button);
		UIMainController.GetInstance ().Pop ();
	}
}
