/*
 * Ladder-diamond reward card, built like the level card but driven by dd_ladder. After the
 * scale-in tween, the coroutine credits the whole amount to the player's diamonds. It then ticks
 * the label from +0 up to that amount over diamondTime seconds and runs the callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using DG;
using DG.Tweening;

public class DiamondLadderCard : BaseCard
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
        // OnDiamondChange reads the current balance and writes it back plus the amount, so the
        // credit lands at the start of the count rather than at its end.
        if (data.dd_ladder > 0)
            OnDiamondChange(data.dd_ladder);

        while (diamondAdd != data.dd_ladder)
        {
            addTime += Time.deltaTime;
            // Example: dd_ladder 3 with diamondTime 0.5 gives +1 from about 0.17 s, +2 from about
            // 0.33 s and +3 from 0.5 s, because the int cast floors.
            diamondAdd = Mathf.Min(data.dd_ladder, (int)(data.dd_ladder * addTime / diamondTime));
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
