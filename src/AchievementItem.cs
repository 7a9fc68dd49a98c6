/*
 * Drives one achievement row. CreateWithItemData binds the row to an AchievementItemData and the
 * owning Achievement list, and UpdateItem redraws the background sprite, texts, progress bar and
 * state widgets from the data's current state. The complete button sends a completion request; a
 * response code of 500 makes the row redraw and asks the list to re-sort. CreateWithItemData must
 * run before UpdateItem or a click, since both read data, and the click also uses the list
 * reference.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UiEffect;

public class AchievementItem: MonoBehaviour
{
    /// <summary>
    /// Bound by CreateWithItemData; hidden from the Inspector because it is set at runtime.
    /// </summary>
    [HideInInspector]
    public AchievementItemData data;

    private Image bgImg;
    private GameObject completeBtnGo;
    private GameObject onGoingGo;
    private GameObject doneGo;
    private Text titleText;
    private Text contentText;
    private Text progressText;
    private Text rewardText;
    private GradientColor titleTextColor;
    private Slider progressSlider;
    private Achievement achievementSpt;

    /// <summary>
    /// Per-state colours set in the Inspector: Top and Bottom feed the title's gradient, and
    /// Content tints the body text.
    /// </summary>
    public Color colorTopComplete;
    public Color colorBottomComplete;
    public Color colorContentComplete;
    public Color colorTopOnGoing;
    public Color colorBottomOnGoing;
    public Color colorContentOnGoing;
    public Color colorTopDone;
    public Color colorBottomDone;
    public Color colorContentDone;

    void Awake()
    {
        bgImg = transform.GetComponent<Image>();
        completeBtnGo = GameUtility.FindDeepChild(this.gameObject, "Button-Complete").gameObject;
        onGoingGo = GameUtility.FindDeepChild(this.gameObject, "Image-OnGoing").gameObject;
        doneGo = GameUtility.FindDeepChild(this.gameObject, "Image-Done").gameObject;
        titleText = GameUtility.FindDeepChild<Text>(this.gameObject, "Text-Title");
        contentText = GameUtility.FindDeepChild<Text>(this.gameObject, "Text-Content");
        progressText = GameUtility.FindDeepChild<Text>(this.gameObject, "Text-Progress");
        rewardText = GameUtility.FindDeepChild<Text>(this.gameObject, "Text-Reward");
        titleTextColor = titleText.transform.GetComponent<GradientColor>();
        progressSlider = GameUtility.FindDeepChild<Slider>(this.gameObject, "Slider-Progress");

        EventTriggerListener.OnClickAdd(completeBtnGo, OnCompleteClick);
    }

    /// <summary>
    /// Only a response code of 500 updates the row and re-sorts the list; any other code changes
    /// nothing here.
    /// </summary>
    void OnCompleteClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        // 成就完成操作
        BrareRa.HttpHelper.AchievementItemComplete(this.data.type, delegate(BrareRa.ResponseData r_data)
        {
            // AchievementItemComplete result
            if (r_data.code == 500)
            {
                // 更新item
                UpdateItem();
                // The re-sort moves this row into its new state band. It is handed to DelayTime
                // with zero delay instead of being run inline.
                GameUtility.GetInstance().DelayTime(0f, () => 
                {
                    // 重新排序
                    achievementSpt.ItemListSort();
                });
            }
        });
    }

    /// <summary>
    /// Only stores references; nothing is drawn until UpdateItem is called.
    /// </summary>
    public void CreateWithItemData(AchievementItemData aid, Achievement spt)
    {
        data = aid;
        achievementSpt = spt;
    }

    public void UpdateItem()
    {
        // The state is read once, and that single value selects both the background sprite and the
        // branch below.
        AchievementItemState state = data.GetCurrentState();

        bgImg.sprite = UIResourceManager.GetInstance().GetAchievementItemBgSprite(state);

        // Title, content, target count and reward all come from the element that
        // GetCurrentElementData returns.
        AchievementItemElementData aied = data.GetCurrentElementData();
        titleText.text = aied.title;
        contentText.text = aied.content;
        // Shows, for example, "3 / 10" from the current count and the element's target.
        progressText.text = data.currentNum + " / " + aied.completeNum;
        rewardText.text = "X" + aied.rewardNum.ToString();
        // Float division gives the fill ratio, e.g. 3 of 10 gives 0.3. A completeNum of 0 yields
        // Infinity, or NaN when the current count is also 0, instead of throwing.
        progressSlider.value = data.currentNum * 1f / aied.completeNum;

        // Every widget is switched on first, and each branch then hides the ones it doesn't use,
        // so the result never depends on the previous state.
        rewardText.transform.parent.gameObject.SetActive(true);
        completeBtnGo.SetActive(true);
        onGoingGo.SetActive(true);
        doneGo.SetActive(true);

        // Complete keeps only the claim button. OnGoing keeps only the in-progress mark. Any other
        // state hides the reward and the claim button and keeps the done mark.
        if (state == AchievementItemState.Complete)
        {
            onGoingGo.SetActive(false);
            doneGo.SetActive(false);
            titleTextColor.colorTop = colorTopComplete;
            titleTextColor.colorBottom = colorBottomComplete;
            contentText.color = colorContentComplete;
        }
        else if (state == AchievementItemState.OnGoing)
        {
            completeBtnGo.SetActive(false);
            doneGo.SetActive(false);
            titleTextColor.colorTop = colorTopOnGoing;
            titleTextColor.colorBottom = colorBottomOnGoing;
            contentText.color = colorContentOnGoing;
        }
        else
        {
            rewardText.transform.parent.gameObject.SetActive(false);
            completeBtnGo.SetActive(false);
            onGoingGo.SetActive(false);
            titleTextColor.colorTop = colorTopDone;
            titleTextColor.colorBottom = colorBottomDone;
            contentText.color = colorContentDone;
        }
    }
}
