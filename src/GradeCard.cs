/*
 * Rank card for the settlement screen. Init refreshes the player's grade and sets the icons, win
 * label, description and progress bar. DoAnimation scales the card in and then calls back at once,
 * unless the grade went up. After a grade-up, Update drains the old icon, fills the new one and
 * calls back half a second later. Init resets the flags that Update reads, so it must run before
 * DoAnimation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using DG;
using DG.Tweening;

public class GradeCard : BaseCard
{
    private Image gradeImage, nextGradeImage,gradeBg;
    private Text addnumberText;
    private Text gradeDesicText;
    private Slider gradeSlider;
    private Text gradeSliderText;
    private Sprite previousGradeSprite;
    private Text gradeFill;
    bool isUpGradeLv;//等级更新时是否触发动画
    private bool doNext;
    private int gradeLv;
    /// <summary>
    /// The callback is stored only on the grade-up path, for Update to run after the new icon
    /// fills.
    /// </summary>
    private System.Action callback;
    /// <summary>
    /// Set once the new icon is full, so Update schedules ImageAnimation only once per Init.
    /// </summary>
    private bool endQuit = false;
    private bool isStartMinus = false;

    public float minusSpeed = 0.5f;
    // Use this for initialization
    void Awake()
    {
        gradeImage = GameUtility.FindDeepChild<Image>(gameObject, "gradeImage");
        nextGradeImage = GameUtility.FindDeepChild<Image>(gameObject, "nextGradeImage");
        gradeBg = GetComponent<Image>();
        addnumberText = GameUtility.FindDeepChild<Text>(gameObject, "addNumberText");
        gradeDesicText = GameUtility.FindDeepChild<Text>(gameObject, "gradeDescText");
        gradeSlider = GameUtility.FindDeepChild<Slider>(gameObject, "gradeSlider");
        gradeSliderText = GameUtility.FindDeepChild<Text>(gameObject, "gradeSliderText");
        gradeFill = GameUtility.FindDeepChild<Text>(gameObject, "gradeFill");
    }

    void Update()
    {
        if (isStartMinus)
        {
            gradeImage.fillAmount -= minusSpeed * Time.deltaTime;
            if (gradeImage.fillAmount <= 0)
            {
                isStartMinus = false;
            }
        }
        // Image clamps fillAmount to 0..1, so draining lands exactly on 0. Without a grade-up the
        // old icon stays at 1 and this phase never starts.
        if (!isStartMinus && gradeImage.fillAmount == 0 && endQuit == false)
        {
            nextGradeImage.fillAmount += minusSpeed * Time.deltaTime;
            if (nextGradeImage.fillAmount >= 1)
            {
                if (this.callback != null)
                {
                    StartCoroutine(ImageAnimation(this.callback));               
                }
                endQuit = true;
            }
        }

    }
    //传入一个卡牌的数据，让卡牌显示出数据。
    public void Init(SettlementData data)
    {
        endQuit = false;
        isStartMinus = false;
        // The grade is refreshed first, so the grade-up flag and level read next reflect the
        // finished match.
        GamePlayData.GetInstance().CheckUpDateGrade();
        transform.localScale = Vector3.zero;
        isUpGradeLv = GamePlayData.GetInstance().isUpGradeLv;
        gradeLv = GamePlayData.GetInstance().GetPlayerGrdLv();

        doNext = false;
        gradeBg.sprite = UIResourceManager.GetInstance().GetSettlementCardBg(data.result);
        if (isUpGradeLv)//等级发生改变是触发动画
        {
            // The old icon is the level below, shown full, and the new one starts empty for the
            // Update transition.
            gradeImage.fillAmount = 1;
            gradeImage.sprite = UIResourceManager.GetInstance().GetPlayerGrdLvSpriteByGrdLv(gradeLv - 1);

            nextGradeImage.fillAmount = 0;
            nextGradeImage.sprite = UIResourceManager.GetInstance().GetPlayerGrdLvSpriteByGrdLv(gradeLv);
        }
        else
        {
            gradeImage.fillAmount = 1;
            nextGradeImage.fillAmount = 0;
            gradeImage.sprite = UIResourceManager.GetInstance().GetPlayerGrdLvSpriteByGrdLv(gradeLv);
        }

        if (data.result == GameResult.Win)//胜利
        {
            addnumberText.text = "+1";
        }
        else//失败
        {
            addnumberText.text = "+0";
        }
        gradeDesicText.text = "当前军阶：" + GamePlayData.GetInstance().GetGradeLvDisByLevel(gradeLv);

        //改变fill值，战绩上文字的修改
        if(GamePlayData.GetInstance().GetPlayerGrdLv() == 15)
        {
            // Grade 15 is treated as the cap: the bar shows full with a fixed caption instead of a
            // win ratio.
            gradeSliderText.text = "军阶已满";
            gradeSlider.value = 1;
        }
        else
        {
            gradeSliderText.text = GamePlayData.GetInstance().GetPlayerCareerWin().ToString() + "/" + GamePlayData.GetInstance().GetGrdLvWinTime().ToString();
            // The float casts keep the ratio fractional: 6 career wins out of 10 needed gives 0.6,
            // where integer division would give 0.
            gradeSlider.value = (float)GamePlayData.GetInstance().GetPlayerCareerWin() / (float)GamePlayData.GetInstance().GetGrdLvWinTime();
        }
    }
    public override void DoAnimation(System.Action callback)
    {
        TweenAnimation.ScaleTo(transform, 0.8f, Settlement.defaultInstance.scaleTime, Ease.OutBack, delegate
        {
            transform.FindChild("CFXM4_Firework_A_Orange").gameObject.SetActive(true);
            // With a grade-up the callback is deferred to Update, so the caller waits for the icon
            // transition and the half-second pause.
            if (isUpGradeLv)
            {
                isStartMinus = true;
                this.callback = callback;
            }
            else if (callback != null)
            {
                callback();
            }
            AudioManager.defaultManager.PlayEffect(EffectType.Game_end_reward);
        });
    }

    IEnumerator ImageAnimation(System.Action callback)
    {
        yield return new WaitForSeconds(0.5f);
        if (callback != null)
            callback();
    }
}
