/*
 * Drives the general matching window. It shows the local player's card, starts the opponent search
 * timer, and plays a reveal animation once a match is found. OnWindowEnable starts the matching
 * music and calls Init, which resets the panels and calls resetSearchTime. OnEnable subscribes to
 * "event_match_complete" and enables the blur behind the window, and OnDisable undoes both. The
 * match event stores the side, fills and reparents the enemy card, and runs
 * MatchCompleteAnimation, which chains StartGameCountDown to load LevelOne. Closing clears the
 * manager flags and the search timer.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class Matching : UIBaseWindow, IEventListener
{
 
    /// <summary>
    /// Side from the match event. True places the local card left and the enemy on MatchRight;
    /// false swaps them.
    /// </summary>
    private bool blueEnable;

    private GameObject cameraFrontGo;

    //相关联玩家的UI位置
    public Vector3 playerPosLeft;
    public Vector3 playerPosRight;
    public Vector3 enemyPosLeft;
    public Vector3 enemyPosRight;

    //MatchLeft与MatchRight坐标
    public Vector3 matchLeftPos;
    public Vector3 matchRightPos;

    //Image-V与Image-S坐标
    public Vector3 matchVPos;
    public Vector3 matchSPos;

    //两段动画插值函数
    public DG.Tweening.Ease moveEase1;
    public DG.Tweening.Ease moveEase2;

    //两段动画动画时长
    public float moveTime1;
    public float moveTime2;

    //动画间隔
    public float delayTime;
    private GameObject closeBtnGo;
    private Transform playerSelfTf;
    private Transform matchLeftTf, matchRightTf, matchVTf, matchSTf, matchWhiteTf;
    private MatchTitle title;
    private MatchPlayer playerSelf, playerEnemy;

    /// <summary>
    /// The enemy card is found under MatchRight, its starting parent, before OnMatchComplete can
    /// reparent it. Image-White starts transparent for the later flash.
    /// </summary>
    private void Awake()
    {
        closeBtnGo = GameUtility.FindDeepChild(gameObject, "Button-Close").gameObject;
        cameraFrontGo = GameObject.Find("UI/CameraFront");
        EventTriggerListener.OnClickAdd(closeBtnGo, OnCloseClick);

        playerSelfTf = GameUtility.FindDeepChild(gameObject, "PlayerSelf");
        matchLeftTf = GameUtility.FindDeepChild(gameObject, "MatchLeft");
        matchRightTf = GameUtility.FindDeepChild(gameObject, "MatchRight");
        matchVTf = GameUtility.FindDeepChild(gameObject, "Image-V");
        matchSTf = GameUtility.FindDeepChild(gameObject, "Image-S");
        matchWhiteTf = GameUtility.FindDeepChild(gameObject, "Image-White");
        matchWhiteTf.GetComponent<UnityEngine.UI.Image>().color = new Color(1, 1, 1, 0);

        title = GameUtility.FindDeepChild<MatchTitle>(gameObject, "Title");
        playerSelf = playerSelfTf.GetComponent<MatchPlayer>();
        playerEnemy = GameUtility.FindDeepChild<MatchPlayer>(matchRightTf.gameObject, "PlayerEnemy");

    }

    /// <summary>
    /// Listening only between OnEnable and OnDisable ties the match event to this window being
    /// enabled.
    /// </summary>
    private void OnEnable()
    {
        RegisterEvent();

        OnEnter();
    }

    private void OnDisable()
    {
        UnRegisterEvent();

        OnExit();
    }

    /// <summary>
    /// Resets the self card to the origin at scale 1.15 and offsets each panel from its target,
    /// e.g. MatchLeft by (-800,-700) and Image-S by (+800,0). The reveal tweens them back. It then
    /// starts the search timer.
    /// </summary>
    private void Init()
    {
        //头像位置,大小
        closeBtnGo.SetActive(GameUtility.VersionCode.localVersionEnable);
        playerSelfTf.localPosition = Vector3.zero;
        playerSelfTf.localScale = new Vector3(1.15f, 1.15f, 1.15f);

        //match左右v和s位置
        matchLeftTf.localPosition = matchLeftPos + new Vector3(-800, -700, 0);
        matchRightTf.localPosition = matchRightPos + new Vector3(800, 700, 0);

        matchVTf.localPosition = matchVPos + new Vector3(-800, 0, 0);
        matchSTf.localPosition = matchSPos + new Vector3(800, 0, 0);

        //Init
        playerSelf.Init(false, true);
        resetSearchTime();
    }

    /// <summary>
    /// Cancels matching. It clears the manager flags, disconnects and leaves the Photon room, pops
    /// this window, then zeroes the timer and marks it as not searching.
    /// </summary>
    private void OnCloseClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        JalnoBexManager.defaultManager.isDisTedam = false;
        JalnoBexManager.defaultManager.UnMasterIsReady = false;
        JalnoBexManager.defaultManager.UnMasterIsReadyTemp = false;
        JalnoBexManager.defaultManager.isAI = false;
        JalnoBexManager.defaultManager.isSwitchMaster = false;
        PhotonNetwork.Disconnect();
        PhotonNetwork.LeaveRoom();

        UIMainController.GetInstance().Pop();
        JalnoBexManager.defaultManager.jalnoBexRoomTimer.searchOpponentDuration = 0.0f;
        JalnoBexManager.defaultManager.jalnoBexRoomTimer.searchTime = 0.0f;
        JalnoBexManager.defaultManager.jalnoBexRoomTimer.isSearch = false;
        JalnoBexManager.defaultManager.jalnoBexRoomTimer.isNoSearch = true;
    }

    /// <summary>
    /// Same timeline as the friends window: the panels and self card tween first, V and S follow
    /// 0.2 s later with the white flash near their end, and the countdown starts after 0.4 +
    /// moveTime2 s.
    /// </summary>
    private IEnumerator MatchCompleteAnimation()
    {
        //取消回退按钮
        closeBtnGo.gameObject.SetActive(false);
        //刷新UI
        playerSelf.UpdateMatch(blueEnable);

        TweenAnimation.LocalMoveTo(matchLeftTf, matchLeftPos, moveTime1, moveEase1);
        TweenAnimation.LocalMoveTo(matchRightTf, matchRightPos, moveTime1, moveEase1);

        //playerselftf 头像缩小，播放左右ｍａｔｃｈ进入动画
        TweenAnimation.ScaleTo(playerSelfTf, 1.0f, moveTime1, DG.Tweening.Ease.OutCubic);
        // The self card takes the slot opposite the enemy placement chosen in OnMatchComplete.
        Vector3 playerPos = blueEnable ? playerPosLeft : playerPosRight;
        TweenAnimation.LocalMoveTo(playerSelfTf, playerPos, moveTime1, DG.Tweening.Ease.OutCubic);

        yield return new WaitForSeconds(0.2f);

        TweenAnimation.LocalMoveTo(matchVTf, matchVPos, moveTime2, moveEase2);
        TweenAnimation.LocalMoveTo(matchSTf, matchSPos, moveTime2, moveEase2);
        DG.Tweening.Tweener fadeTween = matchWhiteTf.GetComponent<UnityEngine.UI.Image>().DOFade(1, 0.25f).SetDelay(moveTime2 - 0.3f).SetLoops(2, DG.Tweening.LoopType.Yoyo);

        yield return new WaitForSeconds(0.2f + moveTime2);
        StartCoroutine(StartGameCountDown());
    }

    /// <summary>
    /// Loads LevelOne after one second. Unlike the friends window, it recycles no cards first.
    /// </summary>
    private IEnumerator StartGameCountDown()
    {
        yield return new WaitForSeconds(1f);
        bl_SceneLoaderUtils.GetLoader.LoadLevel("LevelOne");
    }

    //UIWindow生命周期
    public override void OnWindowEnable()
    {
        AudioManager.defaultManager.PlayBackgroudMusic(MusicType.Matching);
        Init();
    }



    #region 事件
    // 事件注册
    public void RegisterEvent()
    {
        EventDispatcher.GetInstance().MainEventManager.AddEventListener<bool>("event_match_complete", OnMatchComplete);
    }

    // 事件注销
    public void UnRegisterEvent()
    {
        EventDispatcher.GetInstance().MainEventManager.RemoveEventListener<bool>("event_match_complete", OnMatchComplete);
    }
    //JalnoBex
    public void OnMatchComplete(bool blue)
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Matching_bell);
        blueEnable = blue;
        title.OnMatchComplete();
        
        //刷新对手的数据
        playerEnemy.Init(true, !blueEnable);

        //根据蓝方红方 改变对手头像的父物体
        if (blueEnable)
        {
            // As a child of the panel, the enemy card moves with that panel's tween.
            playerEnemy.transform.SetParent(matchRightTf);
            playerEnemy.transform.localPosition = enemyPosRight;
        }
        else
        {
            playerEnemy.transform.SetParent(matchLeftTf);
            playerEnemy.transform.localPosition = enemyPosLeft;
        }

        StartCoroutine(MatchCompleteAnimation());
    }
    #endregion
    private void resetSearchTime()
    {
        // Integer Random.Range excludes its upper bound, so noOpponentAIDuration is a whole number
        // from 5 to 9.
        JalnoBexManager.defaultManager.jalnoBexRoomTimer.noOpponentAIDuration = UnityEngine.Random.Range(5, 10);
        // A ladder level of 0, the same case MatchPlayer labels with the top rank, makes the timer
        // use setLegendSearchTime.
        if (GamePlayData.GetInstance().GetPlayerLadder() == 0) {
            JalnoBexManager.defaultManager.jalnoBexRoomTimer.setLegendSearchTime();
        }
        // Turns searching on; OnCloseClick turns these two flags back the other way.
        JalnoBexManager.defaultManager.jalnoBexRoomTimer.isSearch = true;
        JalnoBexManager.defaultManager.jalnoBexRoomTimer.isNoSearch = false;

    }
    private void OnEnter()
    {
        cameraFrontGo.GetComponent<BlurBehind>().enabled = true;
    }

    private void OnExit()
    {
        // Guards against CameraFront being missing or destroyed before this window is disabled.
        if (cameraFrontGo != null)
        {
            cameraFrontGo.GetComponent<BlurBehind>().enabled = false;
        }
    }
}
