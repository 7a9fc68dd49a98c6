/*
 * Ranking window that browses season leaderboards. On enable it picks a starting season, passes
 * itself to the title so the title's arrows can call back, and sends the selected season index to
 * the title, self-rank and list children. A tip shows when the list for that season is empty. The
 * camera blur is turned on while the window is enabled and off when it is disabled.
 */
using UnityEngine;

public class Rank : UIBaseWindow {

    GameObject closeBtnGo;
    GameObject noRankTipGo;
    GameObject cameraFrontGo;

    RankTitle rankTitleSpt;
    RankSelf rankSelfSpt;
    RankPanel rankPanelSpt;

    /// <summary>
    /// Index into RankData.seasonDataList. It is not clamped here, and the range is kept by
    /// RankTitle hiding an arrow at each end.
    /// </summary>
    int selectSeasonIndex;

    void Awake() {
        closeBtnGo = GameUtility.FindDeepChild(gameObject, "Button-Close").gameObject;
        noRankTipGo = GameUtility.FindDeepChild(gameObject, "Text-NoRankTip").gameObject;
        cameraFrontGo = GameObject.Find("UI/CameraFront");

        rankTitleSpt = GameUtility.FindDeepChild<RankTitle>(gameObject, "Title");
        rankSelfSpt = GameUtility.FindDeepChild<RankSelf>(gameObject, "Self");
        rankPanelSpt = GameUtility.FindDeepChild<RankPanel>(gameObject, "RankPanel");

        EventTriggerListener.OnClickAdd(closeBtnGo, OnCloseClick);
    }

    void OnCloseClick() {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        UIMainController.GetInstance().Pop();
    }

    void Init() {
        RankData rd = GamePlayData.GetInstance().GetRankData();
        int seasonCount = rd.seasonDataList.Count;
        selectSeasonIndex = 0;
        // With two or more seasons the window opens on index 1; with one season, or with none, it
        // opens on index 0.
        if(seasonCount >= 2) {
            selectSeasonIndex = 1;
        }
        rankTitleSpt.Init(this);
        UpdateSeason();
    }

    void UpdateSeason() {
        rankTitleSpt.OnUpdateSeason(selectSeasonIndex);
        rankSelfSpt.OnUpdateSeason(selectSeasonIndex);
        rankPanelSpt.OnUpdateSeason(selectSeasonIndex);
        // The tip depends on the panel's item count, so UpdateSeason must run
        // RankPanel.OnUpdateSeason first.
        noRankTipGo.SetActive(rankPanelSpt.GetItemCount() == 0);
    }

    /// <summary>
    /// Left moves to a higher index and right moves to a lower one, matching which arrow RankTitle
    /// shows.
    /// </summary>
    public void OnLeftSeasonSelect() {
        selectSeasonIndex++;
        UpdateSeason();
    }

    public void OnRightSeasonSlect() {
        selectSeasonIndex--;
        UpdateSeason();
    }

    public override void OnWindowEnable() {
        Init();
    }

    public override void OnWindowDisable() {
        
    }

    public override void OnWindowEnter() {
    }

    public override void OnWindowExit() {
        
    }

    void OnEnable() {
        OnEnter();
    }

    void OnDisable() {
        OnExit();
    }

    void OnEnter() {
        cameraFrontGo.GetComponent<BlurBehind>().enabled = true;
    }

    void OnExit() {
        if (cameraFrontGo != null) {
            cameraFrontGo.GetComponent<BlurBehind>().enabled = false;
        }
    }
}
