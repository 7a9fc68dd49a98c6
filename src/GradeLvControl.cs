/*
 * Shows the player's grade-level window. On each enable, it asks GamePlayData to refresh the
 * grade, then fills the level description, a "career wins / required wins" label, a progress
 * slider and the grade icon for the current level. The close button plays a click sound and pops
 * the window.
 */
using UnityEngine;
using UnityEngine.UI;
using BrareRa;

public class GradeLvControl : UIBaseWindow
{
    private Text levelDicTxt;
    private Text sliderTxt;
    private Image gradeLvImg;
    private Slider gaderLvSlider;

    private GrdLvStrut grdLvStruct;
    private GameObject closeBtn;

    void Awake()
    {
        levelDicTxt = GameUtility.FindDeepChild<Text>(gameObject, "grdLvTxt");
        sliderTxt = GameUtility.FindDeepChild<Text>(gameObject, "sliderTxt");
        gaderLvSlider = GameUtility.FindDeepChild<Slider>(this.gameObject, "gradeSlider");
        gradeLvImg = GameUtility.FindDeepChild<Image>(gameObject, "grdLvImage");
        closeBtn = GameUtility.FindDeepChild(gameObject, "closeBtn").gameObject;
        EventTriggerListener.OnClickAdd(closeBtn, OnClickClose);
    }

    void Init(int grdLv)
    {
        grdLvStruct =  GamePlayData.GetInstance().GetGradeLvStrutByLevel(grdLv);
        levelDicTxt.text = grdLvStruct.levelDis;
        sliderTxt.text = GamePlayData.GetInstance().GetPlayerCareerWin().ToString() + "/" + grdLvStruct.winTimes.ToString();
        // The slider value is wins divided by the level's requirement; for example, 30 wins of 50
        // gives 0.6. Both casts matter, since integer division would give 0.
        gaderLvSlider.value = (float)GamePlayData.GetInstance().GetPlayerCareerWin() / (float)grdLvStruct.winTimes;
        gradeLvImg.sprite = UIResourceManager.GetInstance().GetPlayerGrdLvSpriteByGrdLv(grdLv);
    }

    void OnClickClose()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        UIMainController.GetInstance().Pop();
    }

    public override void OnWindowEnable()
    {
        // The grade is refreshed first, so Init reads the updated level.
        GamePlayData.GetInstance().CheckUpDateGrade();
        Init(GamePlayData.GetInstance().GetPlayerGrdLv());
    }
}
