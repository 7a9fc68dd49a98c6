/*
 * Shows the match result title on the settlement window. Init picks the title and middle effect
 * sprites from the result, shows the side effects only on a win and hides the title at scale zero.
 * DoAnimation scales it to 0.8 over 0.25 s, waits half a second and calls back. The settlement
 * window uses that callback to start its card sequence.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using DG.Tweening;


/// <summary>
/// 游戏结算标题
/// </summary>
public class SettlementTitle : MonoBehaviour
{
    private Image effectLeftImage;
    private Image effectRightImage;
    private Image effectMiddleImage;
    private Image titleImage;

    private SettlementData data;

    public float titleTime = 1.5f;

    private void Awake()
    {
        effectLeftImage = GameUtility.FindDeepChild<Image>(gameObject, "Image-EffectLeft");
        effectRightImage = GameUtility.FindDeepChild<Image>(gameObject, "Image-EffectRight");
        effectMiddleImage = GameUtility.FindDeepChild<Image>(gameObject, "Image-EffectMiddle");
        titleImage = GameUtility.FindDeepChild<Image>(gameObject, "Image-Title");
    }

    public void Init(SettlementData sd)
    {
        data = sd;
        transform.localScale = Vector3.zero;
        effectLeftImage.gameObject.SetActive(data.result == GameResult.Win);
        effectRightImage.gameObject.SetActive(data.result == GameResult.Win);
        titleImage.sprite = UIResourceManager.GetInstance().GetSettlementResultTitle(data.result);
        effectMiddleImage.sprite = UIResourceManager.GetInstance().GetSettlementEffect(data.result);
    }

    public void DoAnimation(Action callback = null)
    {
        TweenAnimation.ScaleTo(transform, 0.8f, 0.25f, Ease.OutQuad, () => {
            StartCoroutine(CalculateAnimation(callback));
        });
    }

    private IEnumerator CalculateAnimation(Action callback)
    {
        // The callback may be null.
        yield return new WaitForSeconds(0.5f);
        if (callback != null) callback();
    }
}
