/*
 * One supply reward card, instantiated by the settlement window for each supply entry. Init fills
 * the title, count, box image and result background, then scales the card to zero. DoAnimation
 * scales it to 0.8 over the window's scaleTime, starts the firework child and reward sound, and
 * calls back after one second.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using DG.Tweening;

public class SettleSupplyCard : BaseCard
{
    private SettlementData data;
    private Text addSupplyText;
    private Text titleText;
    private Image supplyImg;

    private void Awake()
    {
        addSupplyText = GameUtility.FindDeepChild<Text>(gameObject, "Text-AddSupply");
        titleText = GameUtility.FindDeepChild<Text>(gameObject, "Text-Title");
        supplyImg = GameUtility.FindDeepChild<Image>(gameObject, "Image-Supply");
    }

    public void Init(SupplyType type, int num, GameResult result)
    {
        titleText.text = "获得" + KFConvert.ToString(type);
        addSupplyText.text = "+" + num;
        transform.localScale = Vector3.zero;
        supplyImg.sprite = UIResourceManager.GetInstance().GetSupplyBox(type);
        transform.GetComponent<Image>().sprite = UIResourceManager.GetInstance().GetSettlementCardBg(result);
    }

    public override void DoAnimation(Action callback = null)
    {
        TweenAnimation.ScaleTo(transform, 0.8f, Settlement.defaultInstance.scaleTime, Ease.OutQuad, () =>
        {
            StartCoroutine(CalculateAnimation(callback));
            transform.FindChild("CFXM4_Firework_A_Orange").gameObject.SetActive(true);
            AudioManager.defaultManager.PlayEffect(EffectType.Game_end_reward);
        });
    }

    private IEnumerator CalculateAnimation(Action callback)
    {
        // A fixed one-second hold before the next card, and the callback may be null.
        yield return new WaitForSeconds(1.0f);
        if (callback != null) callback();
    }
}
