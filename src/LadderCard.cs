/*
 * Drives the ladder result card on the settlement screen. Init shows the starting ladder and
 * computes ladderExpAddTotal, the signed experience change the bar must travel. DoAnimation scales
 * the card in and then runs CalculateAnimation, which picks one of five paths from the ladder
 * numbers before and after. On the counting paths it counts the change over ladderTime seconds,
 * one frame at a time, and swaps to the after-ladder sprites where the bar crosses a boundary.
 * Ladder 0 uses the Legend object and a rank number instead of the Normal object and an experience
 * bar.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using DG.Tweening;

public class LadderCard : BaseCard
{
    private SettlementData data;
    private GameObject normalGo;
    private GameObject legendGo;
    private Image iconBottomImage;
    private Image iconImage;
    private Image iconTopImage;
    private Text nameText;
    private Text addExpText;
    private Text ladderText;
    private Text expText;
    private Text rankText;
    private Slider ladderSlider;
    /// <summary>
    /// Set by Init and read by CalculateAnimation, so Init must run before DoAnimation. For
    /// example, staying on ladder 3 from 40 to 65 gives 25.
    /// </summary>
    private int ladderExpAddTotal;

    public float ladderTime = 1.5f;

    private void Awake() 
    {
        normalGo = GameUtility.FindDeepChild(gameObject, "Normal").gameObject;
        legendGo = GameUtility.FindDeepChild(gameObject, "Legend").gameObject;
        iconBottomImage = GameUtility.FindDeepChild<Image>(gameObject, "Image-IconBottom");
        iconImage = GameUtility.FindDeepChild<Image>(gameObject, "Image-Icon");
        iconTopImage = GameUtility.FindDeepChild<Image>(gameObject, "Image-IconTop");
        nameText = GameUtility.FindDeepChild<Text>(gameObject, "Text-Name");
        addExpText = GameUtility.FindDeepChild<Text>(gameObject, "Text-AddExp");
        ladderText = GameUtility.FindDeepChild<Text>(gameObject, "Text-Level");
        expText = GameUtility.FindDeepChild<Text>(gameObject, "Text-Exp");
        rankText = GameUtility.FindDeepChild<Text>(gameObject, "Text-Rank");
        ladderSlider = GameUtility.FindDeepChild<Slider>(gameObject, "Slider-Exp");
    }

    public void Init(SettlementData sd) 
    {
        data = sd;
        transform.localScale = Vector3.zero;
        normalGo.transform.GetComponent<Image>().sprite = UIResourceManager.GetInstance().GetSettlementCardBg(data.result);
        // Going from ladder 0 to a numbered ladder gives ladderExpAfter - ladderExpFullAfter,
        // which the coroutine adds back onto ladderExpFullAfter, so the bar ends on
        // ladderExpAfter. With full 100 and after 60, the total is -40 and the bar runs from 100
        // down to 60.
        if (data.ladderBefore == 0)
        {
            if (data.ladderAfter != 0) ladderExpAddTotal = data.ladderExpAfter - data.ladderExpFullAfter;
            else ladderExpAddTotal = 0;
        }
        else
        {          
            // Leaving a numbered ladder for 0 fills the rest of the old bar (70/100 gives 30). A
            // lower ladder number adds the old remainder to the new amount: before 80/100 and
            // after 30 gives 30 + 100 - 80 = 50. A higher number gives a negative total: before 20
            // and after 70/100 gives 70 - 100 - 20 = -50.
            if (data.ladderAfter == 0 && data.ladderBefore != 0) ladderExpAddTotal = data.ladderExpFullBefore - data.ladderExpBefore;
            else if (data.ladderAfter == 0 && data.ladderBefore == 0) ladderExpAddTotal = 0;
            else if (data.ladderAfter == data.ladderBefore)
                ladderExpAddTotal = data.ladderExpAfter - data.ladderExpBefore;
            else if (data.ladderAfter < data.ladderBefore)
                ladderExpAddTotal = data.ladderExpAfter + data.ladderExpFullBefore - data.ladderExpBefore;
            else
                ladderExpAddTotal = data.ladderExpAfter - data.ladderExpFullAfter - data.ladderExpBefore;
        }
        // The name stays hidden until the coroutine ends, and the icons start on the before
        // ladder.
        nameText.gameObject.SetActive(false);
        nameText.text = GamePlayData.GetInstance().GetPlayerNickname();
        iconBottomImage.sprite = UIResourceManager.GetInstance().GetLadderBgSprite(data.ladderBefore, true);
        iconImage.sprite = UIResourceManager.GetInstance().GetLadderIconSprite(data.ladderBefore);
        iconTopImage.sprite = UIResourceManager.GetInstance().GetLadderFrameSprite(data.ladderBefore, true);

        // Ladder 0 starts on the Legend view with the rank before. The bar is preset full and the
        // label set to the new ladder only when a numbered ladder follows.
        if (data.ladderBefore == 0)
        {
            legendGo.SetActive(true);
            normalGo.SetActive(false);
            rankText.text = data.ladderTopRankBefore.ToString();
            if (data.ladderAfter != 0)
            {
                addExpText.text = string.Empty;
                // The colour is picked once from the sign of the total, and zero takes the loss
                // colour.
                if (ladderExpAddTotal > 0) addExpText.color = new Color(54f / 255f, 255f / 255f, 123f / 255f);
                else addExpText.color = new Color(199f / 255f, 25f / 255f, 19f / 255f);
                ladderText.text = data.ladderAfter.ToString();
                ladderSlider.value = 1;
            }
        }
        else
        {
            legendGo.SetActive(false);
            normalGo.SetActive(true);
            addExpText.text = string.Empty;
            if (ladderExpAddTotal > 0) addExpText.color = new Color(54f / 255f, 255f / 255f, 123f / 255f);
            else addExpText.color = new Color(199f / 255f, 25f / 255f, 19f / 255f);
            ladderText.text = data.ladderBefore.ToString();
            expText.text = data.ladderExpBefore + "/" + data.ladderExpFullBefore;
            ladderSlider.value = data.ladderExpBefore * 1.0f / data.ladderExpFullBefore;
            // The rank after is written now, but the Legend view showing it stays hidden until the
            // coroutine switches to it.
            if (data.ladderAfter == 0)
                rankText.text = data.ladderTopRankAfter.ToString();
        }
    }

    /// <summary>
    /// Uses Settlement.defaultInstance.scaleTime, so the settlement window must exist. The
    /// count-up, firework child and reward sound start only when the scale tween completes.
    /// </summary>
    public override void DoAnimation(Action callback) 
    {
        transform.localScale = Vector3.zero;
        TweenAnimation.ScaleTo(transform, 1, Settlement.defaultInstance.scaleTime, Ease.OutQuad, ()=> {
            StartCoroutine(CalculateAnimation(callback));
            transform.FindChild("CFXM4_Firework_A_Orange").gameObject.SetActive(true);
            AudioManager.defaultManager.PlayEffect(EffectType.Game_end_reward);
        });
    }

    private IEnumerator CalculateAnimation(Action callabck) 
    {
        Debug.Log("LadderAnimation");
        // Zero change on a numbered ladder only prints '+0' on a loss and '-0' otherwise, then
        // waits 0.8 s.
        if (ladderExpAddTotal == 0 && data.ladderAfter != 0)
        {
            if (data.result == GameResult.Lose)
            {
                addExpText.text = "+0";
            }
            else
            {
                addExpText.text = "-0";
            }
            yield return new WaitForSeconds(0.8f);
        }
        else if (ladderExpAddTotal == 0 && data.ladderAfter == 0)
        {
            yield return new WaitForSeconds(0.5f);
            rankText.text = data.ladderTopRankAfter.ToString();
            yield return new WaitForSeconds(0.5f);
        }
        else if (data.ladderBefore == 0)
        {
            yield return new WaitForSeconds(0.8f);
            legendGo.SetActive(false);
            normalGo.SetActive(true);
            iconBottomImage.sprite = UIResourceManager.GetInstance().GetLadderBgSprite(data.ladderAfter, true);
            iconImage.sprite = UIResourceManager.GetInstance().GetLadderIconSprite(data.ladderAfter);
            iconTopImage.sprite = UIResourceManager.GetInstance().GetLadderFrameSprite(data.ladderAfter, true);
            int expAdd = 0;
            float addTime = 0;
            // Mathf.Min caps the time fraction at 1, so after ladderTime seconds expAdd equals the
            // total exactly and the loop ends. Zero totals were caught by the first two branches.
            while (expAdd != ladderExpAddTotal)
            {
                addTime += Time.deltaTime;
                expAdd = (int)(Mathf.Min(1, addTime / ladderTime) * ladderExpAddTotal);
                addExpText.text = expAdd.ToString();
                int expShow = data.ladderExpFullAfter + expAdd;
                expText.text = expShow + "/" + data.ladderExpFullAfter;
                ladderSlider.value = expShow * 1.0f / data.ladderExpFullAfter;
                yield return 0;
            }
            iconBottomImage.sprite = UIResourceManager.GetInstance().GetLadderBgSprite(data.ladderAfter, true);
            iconImage.sprite = UIResourceManager.GetInstance().GetLadderIconSprite(data.ladderAfter);
            iconTopImage.sprite = UIResourceManager.GetInstance().GetLadderFrameSprite(data.ladderAfter, true);
        }
        else if (data.ladderAfter == 0)
        {
            int expAdd = 0;
            float addTime = 0;
            while (expAdd != ladderExpAddTotal)
            {
                addTime += Time.deltaTime;
                expAdd = (int)(Mathf.Min(1, addTime / ladderTime) * ladderExpAddTotal);
                addExpText.text = "+" + expAdd.ToString();
                int expShow = data.ladderExpBefore + expAdd;
                expText.text = expShow + "/" + data.ladderExpFullBefore;
                ladderSlider.value = expShow * 1.0f / data.ladderExpFullBefore;
                yield return 0;
            }
            legendGo.SetActive(true);
            normalGo.SetActive(false);
            iconBottomImage.sprite = UIResourceManager.GetInstance().GetLadderBgSprite(data.ladderAfter, true);
            iconImage.sprite = UIResourceManager.GetInstance().GetLadderIconSprite(data.ladderAfter);
            iconTopImage.sprite = UIResourceManager.GetInstance().GetLadderFrameSprite(data.ladderAfter, true);
            yield return new WaitForSeconds(0.3f);
        }
        else
        {
            int expAdd = 0;
            float addTime = 0;
            // Guards a one-time swap of sprites and label to the after ladder. The swap happens
            // the first time the shown value leaves the open range between 0 and
            // ladderExpFullBefore.
            bool ladderChange = true;
            while (expAdd != ladderExpAddTotal)
            {
                addTime += Time.deltaTime;
                expAdd = (int)(Mathf.Min(1, addTime / ladderTime) * ladderExpAddTotal);
                if (ladderExpAddTotal > 0)
                {
                    addExpText.text = "+" + expAdd;
                }
                else
                {
                    addExpText.text = expAdd.ToString();
                }
                int expShow = data.ladderExpBefore + expAdd;
               
                // Outside (0, full) the value wraps onto the new bar. Overflow subtracts
                // ladderExpFullBefore, so 80 + 30 = 110 shows 10. Underflow adds
                // ladderExpFullAfter, so 20 - 50 = -30 shows 70/100. Exactly 0 stays 0 but still
                // triggers the swap.
                if (expShow < data.ladderExpFullBefore && expShow > 0)
                {
                    expText.text = expShow + "/" + data.ladderExpFullBefore;
                    ladderSlider.value = expShow * 1.0f / data.ladderExpFullBefore;
                }
                else
                {
                    if (expShow > 0)
                    {
                        expShow -= data.ladderExpFullBefore;
                    }
                    else if (expShow < 0)
                    {
                        expShow += data.ladderExpFullAfter;
                    }
                    expText.text = expShow + "/" + data.ladderExpFullAfter;
                    ladderSlider.value = expShow * 1.0f / data.ladderExpFullAfter;
                    if (ladderChange)
                    {
                        iconBottomImage.sprite = UIResourceManager.GetInstance().GetLadderBgSprite(data.ladderAfter, true);
                        iconImage.sprite = UIResourceManager.GetInstance().GetLadderIconSprite(data.ladderAfter);
                        iconTopImage.sprite = UIResourceManager.GetInstance().GetLadderFrameSprite(data.ladderAfter, true);
                        ladderChange = false;
                        ladderText.text = data.ladderAfter.ToString();
                    }
                }
                yield return 0;
            }
        }
        // Every path ends here. callabck must not be null, since it is invoked directly.
        nameText.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.7f);
        callabck();
    }
}
