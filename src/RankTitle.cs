/*
 * Season header holding the title text and the two arrow buttons. The arrows forward to the Rank
 * window given in Init, so Init must run before any click. On each season update it hides the
 * right arrow at index 0 and the left arrow at the last index. It shows the season name, or an
 * empty title for an index outside the list.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankTitle : MonoBehaviour {

    GameObject leftBtnGo;
    GameObject rightBtnGo;
    Text titleText;

    Rank rankSpt;

    void Awake() {
        leftBtnGo = GameUtility.FindDeepChild(gameObject, "Button-Left").gameObject;
        rightBtnGo = GameUtility.FindDeepChild(gameObject, "Button-Right").gameObject;
        titleText = GameUtility.FindDeepChild<Text>(gameObject, "Text-Title");

        EventTriggerListener.OnClickAdd(leftBtnGo, OnLeftClick);
        EventTriggerListener.OnClickAdd(rightBtnGo, OnRightClick);
    }

    void OnLeftClick() {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        rankSpt.OnLeftSeasonSelect();
    }

    void OnRightClick() {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        rankSpt.OnRightSeasonSlect();
    }

    public void Init(Rank rank) {
        rankSpt = rank;
    }

    public void OnUpdateSeason(int selectSeasonIndex) {
        RankData rd = GamePlayData.GetInstance().GetRankData();
        int seasonCount = rd.seasonDataList.Count;
        // With 3 seasons, index 0 shows only the left arrow, index 1 shows both, and index 2 shows
        // only the right arrow. With no seasons, both arrows are hidden.
        rightBtnGo.SetActive(selectSeasonIndex > 0);
        leftBtnGo.SetActive(selectSeasonIndex < seasonCount-1);
        if (selectSeasonIndex >= 0 && selectSeasonIndex < seasonCount) {
            titleText.text = rd.seasonDataList[selectSeasonIndex].name;
        }
        else {
            titleText.text = string.Empty;
        }
    }
}
