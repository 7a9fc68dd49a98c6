/*
 * One leaderboard row, filled from a RankItemData. Ranks 1 to 3 show a rank icon sprite sized to
 * its native size, and larger ranks show the number as text. The background sprite comes from the
 * rank through UIResourceManager. The name gradient uses the inspector colors for rank 1 and rank
 * 2, and the normal colors for every other rank.
 */
using UnityEngine;
using UnityEngine.UI;
using UiEffect;

public class RankItem : MonoBehaviour {

    /// <summary>
    /// Gradient end colors for the name text, chosen by rank in Init.
    /// </summary>
    public Color nameTop1ColorTop;
    public Color nameTop1ColorBottom;
    public Color nameTop2ColorTop;
    public Color nameTop2ColorBottom;
    public Color nameNormalColorTop;
    public Color nameNormalColorBottom;

    GameObject top3Go;
    GameObject rankGo;
    Image bgImage;
    Text rankText;
    Text nameText;
    GradientColor nameColor;

    void Awake() {
        top3Go = GameUtility.FindDeepChild(gameObject, "Image-Top3").gameObject;
        rankGo = GameUtility.FindDeepChild(gameObject, "Image-RankNum").gameObject;
        bgImage = GameUtility.FindDeepChild<Image>(gameObject, "RankItemPanel");
        rankText = GameUtility.FindDeepChild<Text>(gameObject, "Text-RankNum");
        nameText = GameUtility.FindDeepChild<Text>(gameObject, "Text-Name");
        nameColor = nameText.transform.GetComponent<GradientColor>();
    }

    public void Init(RankItemData data) {
        bgImage.sprite = UIResourceManager.GetInstance().GetRankItemBgSprite(data.rank);
        // Rank 3 takes the top-3 icon branch but still gets the normal name colors below. A rank
        // of 0 or less would also take the icon branch.
        if(data.rank < 4) {
            rankGo.SetActive(false);
            top3Go.SetActive(true);
            top3Go.GetComponent<Image>().sprite = UIResourceManager.GetInstance().GetRankItemIconSprite(data.rank);
            top3Go.GetComponent<Image>().SetNativeSize();
        }
        else {
            rankGo.SetActive(true);
            top3Go.SetActive(false);
            rankText.text = data.rank.ToString();
        }
        nameText.text = data.name;
        if(data.rank == 1) {
            nameColor.colorTop = nameTop1ColorTop;
            nameColor.colorBottom = nameTop1ColorBottom;
        }
        else if(data.rank == 2) {
            nameColor.colorTop = nameTop2ColorTop;
            nameColor.colorBottom = nameTop2ColorBottom;
        }
        else {
            nameColor.colorTop = nameNormalColorTop;
            nameColor.colorBottom = nameNormalColorBottom;
        }
    }
}
