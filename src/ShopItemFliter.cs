/*
 * Turns the shop's tab toggles into a type filter: each tab's click passes its ShopItemType to a
 * callback, and Init sets which tab starts on. Awake wires All, Coin, Diamond and Card, and Init
 * must follow it to supply the callback.
 */
using UnityEngine;
using System;
using UnityEngine.EventSystems;

public class ShopItemFliter : MonoBehaviour {
	KFToggle allTgSpt;
	KFToggle coinTgScpt;
	KFToggle diamondTgSpt;
	KFToggle supplyTgSpt;
	KFToggle cardTgSpt;

	/// <summary>
	/// Set by Init; clicks before that are dropped by the null check in OnToggleSelect.
	/// </summary>
	Action<ShopItemType> callback;

	void Awake() {
		allTgSpt = GameUtility.FindDeepChild<KFToggle>(gameObject, "Toggle-All");
		coinTgScpt = GameUtility.FindDeepChild<KFToggle>(gameObject, "Toggle-Coin");
		diamondTgSpt = GameUtility.FindDeepChild<KFToggle>(gameObject, "Toggle-Diamond");
        cardTgSpt = GameUtility.FindDeepChild<KFToggle>(gameObject, "Toggle-Card");

        // The ShopItemType given here is passed back to OnToggleSelect, so each tab reports its
        // own type.
        EventTriggerListener.AddEventListener<ShopItemType> (EventTriggerType.PointerClick, allTgSpt.gameObject, OnToggleSelect, ShopItemType.All);
		EventTriggerListener.AddEventListener<ShopItemType> (EventTriggerType.PointerClick, coinTgScpt.gameObject, OnToggleSelect, ShopItemType.Coin);
		EventTriggerListener.AddEventListener<ShopItemType> (EventTriggerType.PointerClick, diamondTgSpt.gameObject, OnToggleSelect, ShopItemType.Diamond);
        EventTriggerListener.AddEventListener<ShopItemType>(EventTriggerType.PointerClick, cardTgSpt.gameObject, OnToggleSelect, ShopItemType.Card);

    }

	public void Init(ShopItemType cit, Action<ShopItemType> callback) {
		this.callback = callback;

		// Only the tab equal to cit starts on; a Supply value leaves all four off, since no Supply
		// tab is wired.
		allTgSpt.Init(ShopItemType.All == cit);
		coinTgScpt.Init(ShopItemType.Coin == cit);
		diamondTgSpt.Init(ShopItemType.Diamond == cit);
        cardTgSpt.Init(ShopItemType.Card == cit);
    }

	void OnToggleSelect(ShopItemType cit) {
		if(callback != null) {
			callback(cit);
		}
	}

	/// <summary>
	/// Turns on only the matching tab; other tabs are left as they are. supplyTgSpt is never
	/// assigned in Awake, so the Supply branch does nothing while it is null.
	/// </summary>
	public void SetToggleSelect(ShopItemType cit) {
		if(ShopItemType.All == cit) {
			allTgSpt.IsOn = true;
		}else if(cit == ShopItemType.Coin) {
			coinTgScpt.IsOn = true;
		}else if(cit == ShopItemType.Diamond) {
			diamondTgSpt.IsOn = true;
		}
		else if (cit == ShopItemType.Supply ) {
			if (supplyTgSpt != null) supplyTgSpt.IsOn = true; 
		}
        else if (cit == ShopItemType.Card)
        {
            cardTgSpt.IsOn = true;
        }
    }
}
