/*
 * A filter strip of four toggles (soldier, magic, building, all) that reports which card function
 * category the player picked. Awake finds the toggles by child name and wires each click to
 * OnToggleSelect with a fixed CardFuncType. Init then sets the starting selection and stores the
 * callback that clicks are forwarded to. Clicks that arrive before Init, or while the callback is
 * null, do nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;

/// <summary>
/// 功能列表：生物、法术、建筑
/// </summary>
public class CardFuncPanel : MonoBehaviour
{
	/// <summary>
	/// 生物、法术、建筑
	/// </summary>
    private KFToggle soldierTgScript;
    private KFToggle magicTgScript;
    private KFToggle buildingTgScript;
    private KFToggle allTgScript;

    /// <summary>
    /// 点击事件回调
    /// </summary>
    private Action<CardFuncType> callback;


    private void Awake()
    {
        soldierTgScript = GameUtility.FindDeepChild<KFToggle>(gameObject, "Toggle-Soldier");
        magicTgScript = GameUtility.FindDeepChild<KFToggle>(gameObject, "Toggle-Magic");
        buildingTgScript = GameUtility.FindDeepChild<KFToggle>(gameObject, "Toggle-Building");
        allTgScript = GameUtility.FindDeepChild<KFToggle>(gameObject, "Toggle-All");

        // The final argument is the value handed back to OnToggleSelect for this toggle, so one
        // handler serves all four toggles.
        EventTriggerListener.AddEventListener<CardFuncType>(EventTriggerType.PointerClick, soldierTgScript.gameObject, OnToggleSelect, CardFuncType.Soldier);
        EventTriggerListener.AddEventListener<CardFuncType>(EventTriggerType.PointerClick, magicTgScript.gameObject, OnToggleSelect, CardFuncType.Magic);
        EventTriggerListener.AddEventListener<CardFuncType>(EventTriggerType.PointerClick, buildingTgScript.gameObject, OnToggleSelect, CardFuncType.Building);
        EventTriggerListener.AddEventListener<CardFuncType>(EventTriggerType.PointerClick, allTgScript.gameObject, OnToggleSelect, CardFuncType.All);
    }

    /// <summary>
    /// One toggle starts on when cft matches one of the four values and the rest start off. Each
    /// call replaces any previously stored callback.
    /// </summary>
    public void Init(CardFuncType cft, Action<CardFuncType> callback)
    {
        soldierTgScript.Init(CardFuncType.Soldier == cft);
        magicTgScript.Init(CardFuncType.Magic == cft);
        buildingTgScript.Init(CardFuncType.Building == cft);
        allTgScript.Init(CardFuncType.All == cft);
        this.callback = callback;
    }

    public void OnToggleSelect(CardFuncType cft)
    {
        if (callback != null)
        {
            callback(cft);
        }
    }

    /// <summary>
    /// Only the toggle matching cft has IsOn set here; a value outside the four listed changes
    /// nothing, and the callback is not called from this method.
    /// </summary>
    public void SetToggleSelect(CardFuncType cft)
    {
        if (CardFuncType.Building == cft)
        {
            buildingTgScript.IsOn = true;
        }
        else if (CardFuncType.Magic == cft)
        {
            magicTgScript.IsOn = true;
        }
        else if (CardFuncType.Soldier == cft)
        {
            soldierTgScript.IsOn = true;
        }
        else if (CardFuncType.All == cft)
        {
            allTgScript.IsOn = true;
        }
    }
}
