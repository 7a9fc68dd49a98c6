/*
 * Shows another player's profile in a window. Awake finds the child widgets by name and wires the
 * close and delete buttons. Init fills the widgets from a PlayerInfo and keeps that object for
 * later. Enabling or disabling the window switches the BlurBehind component on the shared
 * UI/CameraFront object on or off. Deleting pushes a confirmation window and hands it the stored
 * friend's id and nickname, so Init has to run before the delete button is used.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class FriendPanel : UIBaseWindow
{
    private GameObject closeBtnGo;
    private GameObject deleteBtnGo;
    private GameObject cameraFrontGo;

    private Image ladderImage;
    private Image ladderBgImage;
    private Image ladderFrameImage;

    private Image friendGrdLvImg;
    private Text friendGrdLvTxt;

    private Text nameText;
    private Text levelText;
    private Text levelExpText;
    private Text ladderText;
    private Text ladderExpText;
    private Text ladderRecord;
    private Text winTotalText;
    private Text winRateText;
    private Slider levelSlider;

    public Color idColor = Color.white;

    private PlayerInfo info;

    private void Awake()
    {
        // Lookups run once in Awake, and every child name must exist under this object, because
        // .gameObject is read straight from each result.
        closeBtnGo = GameUtility.FindDeepChild(gameObject, "Button-Close").gameObject;
        deleteBtnGo = GameUtility.FindDeepChild(gameObject, "Button-Delete").gameObject;
        // Found by an absolute scene path rather than under this window; both the enable and the
        // disable handlers depend on it.
        cameraFrontGo = GameObject.Find("UI/CameraFront");

        EventTriggerListener.OnClickAdd(closeBtnGo, OnCloseClick);
        EventTriggerListener.OnClickAdd(deleteBtnGo, OnDeleteClick);

        ladderImage = GameUtility.FindDeepChild<Image>(gameObject, "Image-Ladder");
        ladderBgImage = GameUtility.FindDeepChild<Image>(gameObject, "Image-LadderBg");
        ladderFrameImage = GameUtility.FindDeepChild<Image>(gameObject, "Image-LadderFrame");
        friendGrdLvImg = GameUtility.FindDeepChild<Image>(gameObject, "Image-FriendLvSprite");
        friendGrdLvTxt = GameUtility.FindDeepChild<Text>(gameObject, "Text-FriendGrdDic");

        nameText = GameUtility.FindDeepChild<Text>(gameObject, "Text-Nickname");
        levelText = GameUtility.FindDeepChild<Text>(gameObject, "Text-Level");
        levelExpText = GameUtility.FindDeepChild<Text>(gameObject, "Text-LevelExp");
        ladderText = GameUtility.FindDeepChild<Text>(gameObject, "Text-LadderLevel");
        ladderExpText = GameUtility.FindDeepChild<Text>(gameObject, "Text-LadderExp");
        ladderRecord = GameUtility.FindDeepChild<Text>(gameObject, "Text-LadderRecord");
        winTotalText = GameUtility.FindDeepChild<Text>(gameObject, "Text-WinTotal");
        winRateText = GameUtility.FindDeepChild<Text>(gameObject, "Text-WinRate");
    }

    /// <summary>
    /// 界面初始化
    /// </summary>
    public void Init(PlayerInfo pi)
    {
        // Kept so OnDeleteClick can still read the id and nickname after Init returns.
        info = pi;
        int ladder = info.ladder;
        int grdlv = info.grdLv;
        ladderImage.sprite = UIResourceManager.GetInstance().GetLadderIconSprite(ladder);
        ladderBgImage.sprite = UIResourceManager.GetInstance().GetLadderBgSprite(ladder, true);
        ladderFrameImage.sprite = UIResourceManager.GetInstance().GetLadderFrameSprite(ladder, true);
        
        nameText.text = info.nickname;
        levelText.text = info.level.ToString();
        friendGrdLvImg.sprite = UIResourceManager.GetInstance().GetPlayerGrdLvSpriteByGrdLv(grdlv);
        friendGrdLvTxt.text = GamePlayData.GetInstance().GetGradeLvDisByLevel(grdlv);
        levelExpText.text = pi.level.ToString();
        // A ladder value of 0 gets a fixed text label instead of a number; any other value, such
        // as 7, is printed as "7".
        if (ladder == 0)
        {
            ladderText.text = "传说";
        }
        else
        {
            ladderText.text = ladder.ToString();
        }
        winTotalText.text = info.careerTotal.ToString();
    }

    /// <summary>
    /// 返回点击事件
    /// </summary>
    private void OnCloseClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        UIMainController.GetInstance().Pop();
    }

    /// <summary>
    /// 删除好友按钮
    /// </summary>
    private void OnDeleteClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        UIMainController.GetInstance().Push(UIType.FriendDelete);
        // The pushed window is looked up by type and given this friend's id and nickname from
        // info.
        UIWindowManager.GetInstance().GetWindow(UIType.FriendDelete).GetComponent<FriendDelete>().Init(info.id, info.nickname);
    }

    private void OnEnable()
    {
        OnEnter();
    }

    private void OnDisable()
    {
        OnExit();
    }

    //开启摄像机模糊效果
    private void OnEnter()
    {
        cameraFrontGo.GetComponent<BlurBehind>().enabled = true;
    }

    //关闭摄像机模糊效果
    private void OnExit()
    {
        // The null check lets OnDisable run after the camera object is gone, for example during
        // scene teardown, where Unity's == reports a destroyed object as null.
        if (cameraFrontGo != null)
            cameraFrontGo.GetComponent<BlurBehind>().enabled = false;
    }
}
