/*
 * Fills one player card on the matching screen. The data comes either from the local player's
 * stored values or from the matched enemy's data held by the manager. Init picks the source, then
 * shows either the ladder icon group or the grade image depending on game mode. It also sets the
 * side-coloured background, frame and level sprites from ladderLevel and the side flag.
 * UpdateMatch later hides the tip and redraws only those three side sprites, reusing the
 * playerMatch kept by Init, so Init must run first.
 */
using UnityEngine;
using UnityEngine.UI;

public class MatchPlayer : MonoBehaviour
{
    /// <summary>
    /// Awake sets this to whichever card woke last. Each matching window holds two cards, so it
    /// refers to only one of them.
    /// </summary>
    public static MatchPlayer instance;

    private Image ladderImage, ladderBgImage, ladderFrameImage, ladderLevelImage;
    private Image ImageGrd;
    private Text ladderText, nameText, tipText;
    public PlayerMatch playerMatch;

    private void Awake()
    {
        ladderImage = GameUtility.FindDeepChild<Image>(gameObject, "Image-Ladder");
        ladderBgImage = GameUtility.FindDeepChild<Image>(gameObject, "Image-LadderBg");
        ladderFrameImage = GameUtility.FindDeepChild<Image>(gameObject, "Image-LadderFrame");
        ladderLevelImage = GameUtility.FindDeepChild<Image>(gameObject, "Image-LadderLevel");
        ladderText = GameUtility.FindDeepChild<Text>(gameObject, "Text-LadderLevel");
        ImageGrd = GameUtility.FindDeepChild<Image>(gameObject, "Image-grd");
        nameText = GameUtility.FindDeepChild<Text>(gameObject, "Text-Name");
        tipText = GameUtility.FindDeepChild<Text>(gameObject, "Text-Tip");

        instance = this;
    }
   
    /// <summary>
    /// enemy selects the data source; blueEnable selects the side-coloured sprites. Every call also
    /// starts the matching background music.
    /// </summary>
    public void Init(bool enemy, bool blueEnable)
    {
        AudioManager.defaultManager.PlayBackgroudMusic(MusicType.Matching);
        if (enemy)
        {
            // Uses the manager's enemyPlayerMatch as it stands when this runs, so the card shows
            // whatever that object holds at match time.
            playerMatch = JalnoBexManager.defaultManager.enemyPlayerMatch;
            // Explore mode shows the race icon, keyed by raceType as a string, and hides the grade
            // and level parts. The ladder frame keeps whatever enabled state it already had.
            if (GamePlayData.GetInstance().GetSelectGameMode() == GameMode.Explore)
            {    //发现模式  显示角色头像
                ladderImage.sprite = UIResourceManager.GetInstance().GetLadderIconSprite(KFConvert.IntToString((int)playerMatch.raceType));
                ladderImage.enabled = true;
                ladderBgImage.enabled = true;
                ImageGrd.enabled = false;
                ladderLevelImage.enabled = false;//天梯等级
                ladderText.enabled = false;//等级数字
            }
            else if (GamePlayData.GetInstance().GetSelectGameMode() != GameMode.Ladder)
            {

                Debug.Log(playerMatch.grdLv + "playerMatch.grdLvplayerMatch.grdLv");
                ImageGrd.sprite = UIResourceManager.GetInstance().GetPlayerGrdLvSpriteByGrdLvRight(playerMatch.grdLv);
                ImageGrd.enabled = true;

                ladderImage.enabled = false;
                ladderBgImage.enabled = false;//展厅头像
                ladderFrameImage.enabled = false;
                ladderLevelImage.enabled = false;//天梯等级
                ladderText.enabled = false;//等级数字
            }
            else
            {
                // Ladder mode shows the full ladder group and hides the grade image.
                ladderImage.enabled = true;
                ladderBgImage.enabled = true;//天梯头像
                ladderFrameImage.enabled = true;
                ladderLevelImage.enabled = true;//天梯等级
                ladderText.enabled = true;//等级数字
                ladderImage.sprite = UIResourceManager.GetInstance().GetLadderIconSprite(playerMatch.ladderLevel);
                ImageGrd.enabled = false;
            }


        }
        else
        {
            // The local card builds a fresh PlayerMatch from GamePlayData. Only the nickname,
            // ladder level, top rank and grade are filled.
            playerMatch = new PlayerMatch();
            playerMatch.nickname = GamePlayData.GetInstance().GetPlayerNickname();
            playerMatch.ladderLevel = GamePlayData.GetInstance().GetPlayerLadder();
            playerMatch.ladderTopRank = GamePlayData.GetInstance().GetPlayerLadderTopRank();
            playerMatch.grdLv = GamePlayData.GetInstance().GetPlayerGrdLv();

            // The tip text's parent panel shows a random tip while waiting; UpdateMatch hides it.
            tipText.transform.parent.gameObject.SetActive(true);
            tipText.text = GameUtility.GetRandomMatchTip();

            if (GamePlayData.GetInstance().GetSelectGameMode() != GameMode.Ladder)
            {
                // Same grade-only layout as the enemy card, but with the left-side sprite set. For
                // the local card, Explore mode also lands here.
                ImageGrd.sprite = UIResourceManager.GetInstance().GetPlayerGrdLvSpriteByGrdLvLeft(playerMatch.grdLv);
                ImageGrd.enabled = true;

                ladderImage.enabled = false;
                ladderBgImage.enabled = false;//展厅头像
                ladderFrameImage.enabled = false;
                ladderLevelImage.enabled = false;//天梯等级
                ladderText.enabled = false;//等级数字
            }
            else
            {
                ladderImage.enabled = true;
                ladderBgImage.enabled = true;
                ladderFrameImage.enabled = true;
                ladderLevelImage.enabled = true;//天梯等级
                ladderText.enabled = true;//等级数字
                ladderImage.sprite = UIResourceManager.GetInstance().GetLadderIconSprite(playerMatch.ladderLevel);
                ImageGrd.enabled = false;
            }

        }

        // These three sprites are set whichever group is visible.
        ladderBgImage.sprite = UIResourceManager.GetInstance().GetLadderBgSprite(playerMatch.ladderLevel, blueEnable);
        ladderFrameImage.sprite = UIResourceManager.GetInstance().GetLadderFrameSprite(playerMatch.ladderLevel, blueEnable);
        ladderLevelImage.sprite = UIResourceManager.GetInstance().GetLadderLevelBgSprite(playerMatch.ladderLevel, blueEnable);

        //保存天梯数，仅天梯模式显示
        if (playerMatch.ladderLevel != 0)
            ladderText.text = playerMatch.ladderLevel.ToString();
        else
            ladderText.text = playerMatch.ladderTopRank.ToString();//显示王座模式数

        // The label falls back to the top rank when ladderLevel is 0. For example, ladderLevel 0
        // with ladderTopRank 12 shows "12", while ladderLevel 5 shows "5".
        nameText.text = playerMatch.nickname;
    }

    /// <summary>
    /// Recolours the card for the side decided by the match, using the playerMatch stored by Init.
    /// </summary>
    public void UpdateMatch(bool blueEnable)
    {
        tipText.transform.parent.gameObject.SetActive(false);
        ladderBgImage.sprite = UIResourceManager.GetInstance().GetLadderBgSprite(playerMatch.ladderLevel, blueEnable);
        ladderFrameImage.sprite = UIResourceManager.GetInstance().GetLadderFrameSprite(playerMatch.ladderLevel, blueEnable);
        ladderLevelImage.sprite = UIResourceManager.GetInstance().GetLadderLevelBgSprite(playerMatch.ladderLevel, blueEnable);
    }
}
