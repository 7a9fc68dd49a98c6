/*
 * Animates the player level bar on the settlement screen. Init stores the data, computes the total
 * experience gain and shows the starting level and bar. DoAnimation pops the slider to full size
 * at once, then counts over levelTime seconds, wrapping onto the new level's bar and stopping
 * early at level 30.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using DG.Tweening;

public class LevelSlider : MonoBehaviour
{
    private Text levelText;
    private Text levelExpText;
    private Text addExpText;
    private Slider expSlider;
    private SettlementData data;

    public float levelTime = 2.5f;

    private int expAddTotal;

    private void Awake()
    {
        levelText = GameUtility.FindDeepChild<Text>(gameObject, "Text-Level");
        levelExpText = GameUtility.FindDeepChild<Text>(gameObject, "Text-LevelExp");
        addExpText = GameUtility.FindDeepChild<Text>(gameObject, "Text-AddExp");
        expSlider = GameUtility.FindDeepChild<Slider>(gameObject, "Slider-Exp");
    }

    public void Init(SettlementData sd)
    {
        data = sd;
        transform.localScale = Vector3.zero;
        // This assumes at most one level-up. Level 5 at 80/100 rising to 30 on level 6 gives 30 +
        // 100 - 80 = 50.
        if (data.levelAfter == data.levelBefore)
        {
            expAddTotal = data.levelExpAfter - data.levelExpBefore;
        }
        else
        {
            expAddTotal = data.levelExpAfter + data.levelExpFullBefore - data.levelExpBefore;
        }
        addExpText.text = "+0";
        levelText.text = data.levelBefore.ToString();
        levelExpText.text = data.levelExpBefore + " / " + data.levelExpFullBefore;
        expSlider.value = data.levelExpBefore * 1.0f / data.levelExpFullBefore;
    }

    public void DoAnimation(Action callback = null)
    {
        TweenAnimation.ScaleTo(transform, 1, 0, Ease.OutQuad, () => {
            StartCoroutine(CalculateAnimation(callback));
        });
    }

    private IEnumerator CalculateAnimation(Action callback)
    {
        // Level 30 is treated as the cap, so the bar shows full with a fixed label and no count
        // runs.
        if (data.levelBefore == 30)
        {
            expSlider.value = 1.0f;
            addExpText.text = string.Empty;
            levelExpText.text = "已满级";
        }
        else
        {
            int expAdd = 0;
            float addTime = 0;
            bool levelUp = true;
            while (expAdd != expAddTotal)
            {
                addTime += Time.deltaTime;
                // The int cast reaches expAddTotal once addTime reaches levelTime, and Mathf.Min
                // stops it going past, which ends the loop. A zero total skips the loop.
                expAdd = Mathf.Min(expAddTotal, (int)(addTime / levelTime * expAddTotal));
                addExpText.text = "+" + expAdd;
                int expShow = data.levelExpBefore + expAdd;
                if (expShow < data.levelExpFullBefore)
                {
                    levelExpText.text = expShow + "/" + data.levelExpFullBefore;
                    expSlider.value = expShow * 1.0f / data.levelExpFullBefore;
                }
                else
                {
                    expShow = expShow - data.levelExpFullBefore;
                    levelExpText.text = expShow + "/" + data.levelExpFullAfter;
                    expSlider.value = expShow * 1.0f / data.levelExpFullAfter;

                    // The level label switches on the first frame past the old bar. Reaching level
                    // 30 breaks out with a full bar.
                    if (levelUp)
                    {
                        levelUp = false;
                        levelText.text = data.levelAfter.ToString();
                        if (data.levelAfter == 30)
                        {
                            expSlider.value = 1.0f;
                            levelExpText.text = "已满级";
                            break;
                        }
                    }
                }
                yield return 0;
            }
        }
        yield return new WaitForSeconds(0.5f);
        if (callback != null) callback();
    }
}
