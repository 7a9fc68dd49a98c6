/*
 * A three-toggle filter for card race (science, fear, nature) that forwards the picked
 * CardRaceType to a callback set in Init, and that is reachable through a static instance. Awake
 * finds the toggles, tags each KFToggle with its race and routes clicks to OnToggleSelect.
 * crtCurrent is stored separately through SetCurrentRaceType, and CallBackToggleValueChanged reads
 * it to switch a Unity Toggle back on.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;

/// <summary>
///  类型列表：科技、怪兽、自然
/// </summary>
public class CardRacePanel : MonoBehaviour
{
    /// <summary>
    ///  类型列表：科技、怪兽、自然
    /// </summary>
    ///
    public static CardRacePanel instance;

    private KFToggle scienceTgScript;
    private KFToggle fearTgScript;
    private KFToggle natureTgScript;

    /// <summary>
    /// 点击事件回调
    /// </summary>
    private Action<CardRaceType> callback;

    //当前选中值
    public CardRaceType crtCurrent;

    //用于装备界面和牌库界面的标记
    public CardRaceType currentCRT;

    private void Awake()
    {
        instance = this;
        scienceTgScript = GameUtility.FindDeepChild<KFToggle>(gameObject, "Toggle-Science");
        fearTgScript = GameUtility.FindDeepChild<KFToggle>(gameObject, "Toggle-Fear");
        natureTgScript = GameUtility.FindDeepChild<KFToggle>(gameObject, "Toggle-Nature");

        // Each toggle is given its race here, separately from the value that its click passes
        // below.
        scienceTgScript.raceType = CardRaceType.Science;
        fearTgScript.raceType = CardRaceType.Fear;
        natureTgScript.raceType = CardRaceType.Nature;

        EventTriggerListener.AddEventListener<CardRaceType>(EventTriggerType.PointerClick, scienceTgScript.gameObject, OnToggleSelect, CardRaceType.Science);
        EventTriggerListener.AddEventListener<CardRaceType>(EventTriggerType.PointerClick, fearTgScript.gameObject, OnToggleSelect, CardRaceType.Fear);
        EventTriggerListener.AddEventListener<CardRaceType>(EventTriggerType.PointerClick, natureTgScript.gameObject, OnToggleSelect, CardRaceType.Nature);
    }

    /// <summary>
    /// The toggle matching crt starts on, and currentCRT is reset to Science whatever crt is.
    /// </summary>
    public void Init(CardRaceType crt, Action<CardRaceType> callback)
    {
        scienceTgScript.Init(CardRaceType.Science == crt);
        fearTgScript.Init(CardRaceType.Fear == crt);
        natureTgScript.Init(CardRaceType.Nature == crt);
        currentCRT = CardRaceType.Science;
        this.callback = callback;
    }

    public void OnToggleSelect(CardRaceType crt)
    {
        if (callback != null)
        {
            callback(crt);
        }
    }

    /// <summary>
    /// Only records the value and logs it; no toggle changes state here.
    /// </summary>
    public void SetCurrentRaceType(CardRaceType crt)
    {
        crtCurrent = crt;
        Debug.LogWarning(crtCurrent);
    }

    /// <summary>
    /// Asks each of the three toggles to refresh its tip indicator.
    /// </summary>
    public void UpdateToggleTips()
    {
        fearTgScript.CheckUpdateTips();
        scienceTgScript.CheckUpdateTips();
        natureTgScript.CheckUpdateTips();
    }

    /// <summary>
    /// Sets isOn on the Unity Toggle of the science or fear toggle according to crtCurrent; for any
    /// other value nothing is set.
    /// </summary>
    public void CallBackToggleValueChanged()
    {
        if (crtCurrent == CardRaceType.Science)
        {
            scienceTgScript.GetComponent<Toggle>().isOn = true;
        }
        else if (crtCurrent == CardRaceType.Fear)
        {
            fearTgScript.GetComponent<Toggle>().isOn = true;
        }
    }
}
