/*
 * Shop link card shown on some losses. Init sets the result background, hides the card and wires
 * its button to push the shop window. DoAnimation scales it to 0.8, starts the firework child and
 * reward sound, then runs a timed count before calling back.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using DG.Tweening;
/// <summary>
/// 结算窗口商店卡片
/// </summary>
public class ShopCard : BaseCard
{
    private SettlementData data;

    private Image imageButton;
    public float coinTime = 1.5f;

    private void Awake()
    {
    }

    public void Init(SettlementData sd)
    {
        data = sd;

        transform.localScale = Vector3.zero;
        transform.GetComponent<Image>().sprite = UIResourceManager.GetInstance().GetSettlementCardBg(data.result);
        imageButton = transform.FindChild("Image-Button").GetComponent<Image>();
        // Assigning onClick replaces any handler set by an earlier Init instead of adding another.
        EventTriggerListener.Get(imageButton.gameObject).onClick = toShop;

    }

    public void toShop(GameObject go, int pos)
    {
        DataAnalysisHelper.intoScene("商店");
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        UIGameController.GetInstance().Push(UIType.StrShop);
    }


    public override void DoAnimation(Action callback = null)
    {       
        TweenAnimation.ScaleTo(transform, 0.8f, Settlement.defaultInstance.scaleTime, Ease.OutQuad, () => {
            StartCoroutine(CalculateAnimation(callback));
            transform.FindChild("CFXM4_Firework_A_Orange").gameObject.SetActive(true);
            AudioManager.defaultManager.PlayEffect(EffectType.Game_end_reward);
        });
    }

    private IEnumerator CalculateAnimation(Action callback) 
    {
        Debug.Log("CoinAnimation");
        int coinAdd = 0;
        float addTime = 0;
        // The count only paces the wait, reaching data.coinAdd after about coinTime seconds. With
        // a zero amount the loop is skipped, and one more frame passes before the callback.
        while (coinAdd != data.coinAdd) {
            addTime += Time.deltaTime;
            coinAdd = (int)Mathf.Min(data.coinAdd, (int)(data.coinAdd * addTime / (coinTime)));
            yield return 0;
        }
        yield return 0;
        if (callback != null) callback();
    }
}
