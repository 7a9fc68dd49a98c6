/*
 * Coin reward card. Init stores the settlement data, shrinks the card to zero and shows "+0".
 * DoAnimation scales the card up, then counts the label up to the coin amount over coinTime
 * seconds and invokes the callback. Init must run first, because the count reads the stored data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using DG;
using DG.Tweening;

public class CoinCard : BaseCard
{
    private SettlementData data;
    public float coinTime = 1.5f;
    Text addCoinText;
    // Use this for initialization
    void Awake()
    {
        addCoinText = GameUtility.FindDeepChild<Text>(gameObject, "Text-AddCoin");
    }

    //传入一个卡牌的数据，让卡牌显示出数据。
    public void Init(SettlementData sd)
    {
        data = sd;
        transform.localScale = Vector3.zero;
        transform.GetComponent<Image>().sprite = UIResourceManager.GetInstance().GetSettlementCardBg(data.result);
        addCoinText.text = "+0";
    }
    public override void DoAnimation(System.Action callback = null)
    {
		TweenAnimation.ScaleTo(transform, 0.8f, Settlement.defaultInstance.scaleTime, Ease.OutBack, delegate
		{
			StartCoroutine(CalculateAnimation(callback));
			transform.FindChild("CFXM4_Firework_A_Orange").gameObject.SetActive(true);
			AudioManager.defaultManager.PlayEffect(EffectType.Game_end_reward);
		});
    }

    IEnumerator CalculateAnimation(System.Action callback)
    {
        Debug.Log("CoinAnimation");
        int coinAdd = 0;
        float addTime = 0;

        while (coinAdd != data.coinAdd)
        {
            addTime += Time.deltaTime;
            // The ramp is linear and capped at the target. With coinAdd 300 and coinTime 1.5, the
            // label reads +150 after 0.75 s and +300 from 1.5 s on, which ends the loop. A zero
            // amount skips the loop.
            coinAdd = Mathf.Min(data.coinAdd, (int)(data.coinAdd * addTime / coinTime));
            addCoinText.text = "+" + coinAdd;
            yield return 0;
        }
        yield return 0;
        if (callback != null)
            callback();
    }
}
