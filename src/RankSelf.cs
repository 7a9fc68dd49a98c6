/*
 * Shows the player's own result for the selected season, looked up by the season's num converted
 * to a string. It shows a ladder label with ladderFinal when that value is non-zero, and otherwise
 * a second label with ladderTopRnak. It shows a none label when the season string is empty, and
 * clears both texts for an out-of-range index.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankSelf : MonoBehaviour {

    Text titleText;
    Text rankText;

    void Awake() {
        titleText = GameUtility.FindDeepChild<Text>(gameObject, "Text-SelfTitle");
        rankText = GameUtility.FindDeepChild<Text>(gameObject, "Text-SelfRank");
    }

    public void OnUpdateSeason(int index) {
        RankData rd = GamePlayData.GetInstance().GetRankData();
        int seasonCount = rd.seasonDataList.Count;
        if (index >= 0 && index < seasonCount) {
		     string str = rd.seasonDataList[index].num.ToString();
            PlayerRankInfo info = GamePlayData.GetInstance().GetPlayerRankInfo(str);
            if(info.season != string.Empty) {
                // A ladderFinal of 0 means the top-rank value is shown instead.
                if(info.ladderFinal !=  0) {
                    rankText.text = "天梯" + info.ladderFinal;
                }
                else {
                    rankText.text = "传说" + info.ladderTopRnak;
                }
            }
            else {
                rankText.text = "无";
            }
        }
        else {
            titleText.text = string.Empty;
            rankText.text = string.Empty;
        }
    }
}
