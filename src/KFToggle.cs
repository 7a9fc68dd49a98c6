/*
 * Drives a tab toggle that swaps between a selected and an unselected child group. For tabs tied
 * to a card race, it also shows a count badge. Awake caches both groups and hooks the Toggle's
 * value change. Init sets the starting state and, when raceType is not Unknown, finds and hides
 * the lock image and fills the badge through CheckUpdateTips. CheckUpdateTips relies on badge
 * fields that only Init assigns, so it needs a prior Init with a known race.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class KFToggle : MonoBehaviour 
{
    private GameObject selectListGo;
    private GameObject unselectListGo;
    private GameObject lockObj;
    private Image toggleTip;
    private Text toggleTipNumberTxt;

    /// <summary>
    /// Unknown marks a tab that has no badge and skips the lock-image lookup in Init.
    /// </summary>
    public CardRaceType raceType = CardRaceType.Unknown;

    private void Awake()
    {
        selectListGo = GameUtility.FindDeepChild(gameObject, "Select-List").gameObject;
        unselectListGo = GameUtility.FindDeepChild(gameObject, "UnSelect-List").gameObject;

        transform.GetComponent<Toggle>().onValueChanged.AddListener(OnToggleClick);
    }

    private void OnToggleClick(bool isOn)
    {
        selectListGo.SetActive(isOn);
        unselectListGo.SetActive(!isOn);
    }

    public void Init(bool isOn)
    {
        if (raceType != CardRaceType.Unknown)
        {
            lockObj = GameUtility.FindDeepChild(gameObject,"lockImg").gameObject;
            lockObj.gameObject.SetActive(false);

            toggleTip = GameUtility.FindDeepChild<Image>(gameObject, "tips");
            toggleTipNumberTxt = GameUtility.FindDeepChild<Text>(gameObject, "numberTxt");
            CheckUpdateTips();
        }

        selectListGo.SetActive(isOn);
        unselectListGo.SetActive(!isOn);

        // Setting isOn fires onValueChanged only when the value changes; the group visibility is
        // set directly above, so it is correct either way.
        transform.GetComponent<Toggle>().isOn = isOn;
    }

    /// <summary>
    /// 检查更新卡组信息
    /// </summary>
    public void CheckUpdateTips()
    {
        //黄色和蓝色的tip只能显示其中一个，黄色优先级高
        int newCardNumber = GamePlayData.GetInstance().GetNewCardNumberByRaceCardType(raceType);
        int upGradeCardNumber = GamePlayData.GetInstance().GetCardNumberOfCanGradeUP(raceType);
        // The new-card count wins over the upgrade count. For example, 2 new and 5 upgradable show
        // the new-card sprite with 2; 0 and 5 show the upgrade sprite with 5; 0 and 0 hide the
        // badge.
        if (newCardNumber > 0)
        {
            toggleTip.gameObject.SetActive(true);
            toggleTip.sprite = UIResourceManager.GetInstance().GetNewCardTipsSprite();
            toggleTipNumberTxt.text = newCardNumber.ToString("f0");
        }
        else if (upGradeCardNumber > 0)
        {
            toggleTip.gameObject.SetActive(true);
            toggleTip.sprite = UIResourceManager.GetInstance().GetUpGradeTipsSprite();
            toggleTipNumberTxt.text = upGradeCardNumber.ToString("f0");
        }
        else
        {
            toggleTip.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Plays the button sound, pops the top main window, then asks the parent's CardRacePanel to
    /// refresh, so the parent must carry that component.
    /// </summary>
    private void OnSureTips()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        UIMainController.GetInstance().Pop();
		transform.parent.GetComponent<CardRacePanel>().CallBackToggleValueChanged();

    }

    public bool IsOn
    {
        get
        {
            return transform.GetComponent<Toggle>().isOn;
        }
        // Writes the Toggle and also sets both groups directly, so they match even when the value
        // is unchanged and no event fires.
        set
        {
            transform.GetComponent<Toggle>().isOn = value;
            selectListGo.SetActive(value);
            unselectListGo.SetActive(!value);
        }
    }
}
