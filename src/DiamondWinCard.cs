/*
 * Win-diamond reward card driven by dd_win. Init resets the card to zero scale with a result-based
 * background and "+0". When the scale-in tween completes, the count starts, the firework child
 * lights up and the reward sound plays. The count credits the player's diamonds up front, animates
 * the label and then invokes the caller's callback, which tells the caller this card is done.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using DG;
using DG.Tweening;

public class DiamondWinCard : BaseCard
{
    private SettlementData data;
    public float diamondTime = 0.5f;
    private Text adddiamondText;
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
        // The credit is skipped for zero or negative dd_win. For a negative value the loop ends
        // after one iteration, because Mathf.Min returns dd_win straight away.
        if (data.dd_win > 0)
            OnDiamondChange(data.dd_win);

        while (diamondAdd != data.dd_win)
        {
            addTime += Time.deltaTime;
            diamondAdd = Mathf.Min(data.dd_win, (int)(data.dd_win * addTime / diamondTime));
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
