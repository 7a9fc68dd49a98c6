/*
 * A three-toggle filter for the card cost index (One, Two, Three) that forwards the chosen
 * CardIndexType to a callback supplied by the caller. Awake binds the toggles by child name and
 * routes their clicks through OnToggleSelect, each with a fixed value. Init sets the initial
 * selection and stores the callback, so clicks before Init are ignored.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;

/// <summary>
/// 筛选列表：1费，2费，3费
/// </summary>
public class CardIndexPanel : MonoBehaviour
{
	/// <summary>
	/// 各索引
	/// </summary>
    private KFToggle index1TgScript;
    private KFToggle index2TgScript;
    private KFToggle index3TgScript;

    /// <summary>
    /// 点击事件回调
    /// </summary>
    private Action<CardIndexType> callback;

    private void Awake()
    {
        index1TgScript = GameUtility.FindDeepChild<KFToggle>(gameObject, "Toggle-Index1");
        index2TgScript = GameUtility.FindDeepChild<KFToggle>(gameObject, "Toggle-Index2");
        index3TgScript = GameUtility.FindDeepChild<KFToggle>(gameObject, "Toggle-Index3");

        // The last argument is the value passed to OnToggleSelect when this toggle is clicked.
        EventTriggerListener.AddEventListener<CardIndexType>(EventTriggerType.PointerClick, index1TgScript.gameObject, OnToggleSelect, CardIndexType.One);
        EventTriggerListener.AddEventListener<CardIndexType>(EventTriggerType.PointerClick, index2TgScript.gameObject, OnToggleSelect, CardIndexType.Two);
        EventTriggerListener.AddEventListener<CardIndexType>(EventTriggerType.PointerClick, index3TgScript.gameObject, OnToggleSelect, CardIndexType.Three);
    }

    /// <summary>
    /// One toggle starts on if cit is One, Two or Three; any other value starts all three off. The
    /// stored callback is replaced on every call.
    /// </summary>
    public void Init(CardIndexType cit, Action<CardIndexType> callback)
    {
        index1TgScript.Init(CardIndexType.One == cit);
        index2TgScript.Init(CardIndexType.Two == cit);
        index3TgScript.Init(CardIndexType.Three == cit);
        this.callback = callback;
    }

    public void OnToggleSelect(CardIndexType cit)
    {
        if (callback != null)
        {
            callback(cit);
        }
    }

    /// <summary>
    /// Sets IsOn only on the matching toggle; values other than the three listed are ignored.
    /// </summary>
    public void SetToggleSelect(CardIndexType cit)
    {
        if (CardIndexType.One == cit)
        {
            index1TgScript.IsOn = true;
        }
        else if (CardIndexType.Two == cit)
        {
            index2TgScript.IsOn = true;
        }
        else if (CardIndexType.Three == cit)
        {
            index3TgScript.IsOn = true;
        }
    }
}
