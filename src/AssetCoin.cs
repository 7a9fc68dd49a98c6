/*
 * Shows the player's coin count in a label and opens the shop filtered to coins when its add
 * button is clicked. While enabled it listens for "event_coin_change" and copies each new count
 * into the label.
 */
using UnityEngine;
using UnityEngine.UI;
public class AssetCoin : MonoBehaviour , IEventListener
{
    GameObject     addBtnGo;
    Text           coinText;

	// Use this for initialization
	void Awake () {
        addBtnGo        = GameUtility.FindDeepChild(gameObject , "Button-AddCoin").gameObject;
        coinText        = GameUtility.FindDeepChild<Text>(gameObject , "Text-Coin");
        
       EventTriggerListener.OnClickAdd(addBtnGo , OnAddClick);
	}
    void OnEnable()
    {
        RegisterEvent();
        // Unity runs Awake before OnEnable, so coinText is already found here. Reading the stored
        // count covers any changes that fired while the listener was removed.
        coinText.text = GamePlayData.GetInstance().GetPlayerCoin().ToString();
    }
    void OnDisable()
    {
        UnRegisterEvent();
    }

    void OnAddClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
		UIMainController.GetInstance().Push(UIType.Shop);
        // The filter is set after Push, on the Shop component of the window UIWindowManager
        // returns for UIType.Shop.
        UIWindowManager.GetInstance().GetWindow(UIType.Shop).GetComponent<Shop>().SetFilter(ShopItemType.Coin);
    }
    

    public void RegisterEvent()
    {
        EventDispatcher.GetInstance().MainEventManager.AddEventListener<int>("event_coin_change",OnCoinChange);
    }
    public void UnRegisterEvent()
    {
        EventDispatcher.GetInstance().MainEventManager.RemoveEventListener<int>("event_coin_change",OnCoinChange);
    }

    public void OnCoinChange(int num)
    {
        coinText.text = num.ToString();
    }
}
