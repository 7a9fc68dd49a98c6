/*
 * A rules popup: Awake finds the close button and both texts among its descendants, InitGameType
 * fills the title and rule text for a game type, and closing plays a click sound and pops the
 * window.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GameRule : UIBaseWindow
{

	private GameObject closeBtnGo;
	private Text titleText;
	private Text ruleText;

	public GameRule()
	{
	}

	void Awake()
	{
		closeBtnGo = GameUtility.FindDeepChild(gameObject, "Button-Close").gameObject;
		EventTriggerListener.OnClickAdd(closeBtnGo, OnCloseClick);
		titleText = GameUtility.FindDeepChild<Text>(gameObject, "Text-Title");
		ruleText = GameUtility.FindDeepChild<Text>(gameObject, "Text-Rule");
	}

	void OnCloseClick()
	{
		AudioManager.defaultManager.PlayEffect(EffectType.Button);
		UIGameController.GetInstance().Pop();
	}

	/// <summary>
	/// Needs the text fields that Awake found, so call it only after the window has woken.
	/// </summary>
	public void InitGameType(GameType type)
	{
		titleText.text = KFConvert.ToString(type);
		ruleText.text = KFConvert.ToRule(type);
	}
}
