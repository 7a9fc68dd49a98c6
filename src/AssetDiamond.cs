/*
 * Mirrors AssetCoin for diamonds: it shows the count from GamePlayData on enable and opens the
 * shop filtered to diamonds from its button. It also rewrites the label from
 * "event_diamond_change" only while the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class AssetDiamond : MonoBehaviour , IEventListener {

    GameObject     addBtnGo;
    Text           diamondText;

	// Use this for initialization
	void Awake () {
        addBtnGo        = GameUtility.FindDeepChild(gameObject , "Button-AddDiamond").gameObject;
        diamondText    = GameUtility.FindDeepChild<Text>(gameObject , "Text-Diamond");
        
       EventTriggerListener.OnClickAdd(addBtnGo , OnAddClick);
	}
    void OnEnable()
    {
        RegisterEvent();
        // Unity runs Awake before OnEnable, so diamondText is set by the time this runs, including
        // the first time.
        diamondText.text = GamePlayData.GetInstance().GetPlayerDiamond().ToString();
    }
    void OnDisable()
    {
        UnRegisterEvent();
    }

    void OnAddClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
		UIMainController.GetInstance().Push(UIType.Shop);
        UIWindowManager.GetInstance().GetWindow(UIType.Shop).GetComponent<Shop>().SetFilter(ShopItemType.Diamond);
    }
    

    public void RegisterEvent()
    {
        EventDispatcher.GetInstance().MainEventManager.AddEventListener<int>("event_diamond_change",OnDiamondChange);
    }
    public void UnRegisterEvent()
    {
        EventDispatcher.GetInstance().MainEventManager.RemoveEventListener<int>("event_diamond_change",OnDiamondChange);
    }

    public void OnDiamondChange(int num)
    {
        // The event's int payload is treated as the new total and shown unchanged, with no
        // formatting.
        diamondText.text = num.ToString();
    }
}
