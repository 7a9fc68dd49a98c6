/*
 * Level-diamond reward card. Init stores the settlement data and resets the scale and label.
 * DoAnimation scales the card in, and then a coroutine adds dd_lv to the player's diamond balance.
 * The coroutine then counts the label up to dd_lv over diamondTime seconds before calling back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using DG;
using DG.Tweening;

public class DiamondCard : BaseCard
{
    private SettlementData data;
    public float diamondTime = 0.5f;
    Text adddiamondText;
    // Use this for initialization
    void Awake()
    {
        adddiamondText = GameUtility.FindDeepChild<Text>(gameObject, "Text-AddDiamond");
    }

    //传入一个卡牌的数据，让卡牌显示出数据。
    public void Init(SettlementData sd)
    {
        data = sd;
        transform.localScale = Vector3.zero;
        transform.GetComponent<Image>().sprite = UIResourceManager.GetInstance().GetSettlementCardBg(data.result);
        adddiamondText.text = "+0";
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
        Debug.Log("diamondAnimation");
        int diamondAdd = 0;
        float addTime = 0;
        // The full amount is credited before counting starts, so the stored balance is already
        // final while the label is still rising. Zero or negative amounts credit nothing.
        if(data.dd_lv > 0)
            OnDiamondChange(data.dd_lv);

        while (diamondAdd != data.dd_lv)
        {
            addTime += Time.deltaTime;
            // With dd_lv 10 and diamondTime 0.5, the label reads +4 after 0.2 s and reaches +10 at
            // 0.5 s.
            diamondAdd = Mathf.Min(data.dd_lv, (int)(data.dd_lv * addTime / diamondTime));
            adddiamondText.text = "+" + diamondAdd;
            yield return 0;
        }
        yield return 0;
        if (callback != null)
            callback();

    }


    private void OnDiamondChange(int number)
    {
        GamePlayData.GetInstance().SetPlayerDiamond(number + GamePlayData.GetInstance().GetPlayerDiamond());
    }

}
