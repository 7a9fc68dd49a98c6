/*
 * Drives a matching window that shows the local player's card while waiting and plays a reveal
 * animation once a match is found. OnWindowEnable calls Init, which puts the panels at their start
 * offsets and fills the local player card. OnEnable subscribes to "event_match_complete" and turns
 * on the blur behind the window, and OnDisable undoes both. When the event fires with a side flag,
 * OnMatchComplete stores it, fills the enemy card, reparents it to the matching side and starts
 * MatchCompleteAnimation, which chains StartGameCountDown to load "LevelOne". CreateRoom and
 * JoinRoom pass the friend id from the socket data to the manager.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class FriendsMatching : UIBaseWindow, IEventListener
{
    /// <summary>
    /// Side flag from the last match-complete event. True puts the local card in the left slot and
    /// the enemy on MatchRight; false does the reverse. MatchCompleteAnimation reads it later.
    /// </summary>
    private bool blueEnable;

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
    private GameObject cameraFrontGo;

    /// <summary>
    /// Caches child transforms by name once. The enemy card is looked up under MatchRight, its
    /// starting parent, because OnMatchComplete may move it elsewhere. Image-White starts fully
    /// transparent so the later fade can flash it in and out.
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
    /// Subscribing here and removing in OnDisable means OnMatchComplete is wired up only while the
    /// window is enabled.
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
    /// Puts every animated part back at its start pose, so each opening replays the same reveal.
    /// For example, with matchLeftPos at (0,0,0), MatchLeft starts at (-800,-700,0) and tweens back
    /// to the origin. MatchRight starts offset by (+800,+700).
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
        // Here this only clears the timer's isNoSearch flag; isSearch is left unchanged.
        resetSearchTime();
    }

    /// <summary>
    /// Cancels matching. It clears the manager's match flags, leaves the Photon room and
    /// disconnects, pops this window, then zeroes the search timer and marks it as not searching.
    /// </summary>
    private void OnCloseClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        JalnoBexManager.defaultManager.isDisTedam = false;
        JalnoBexManager.defaultManager.UnMasterIsReady = false;
        JalnoBexManager.defaultManager.UnMasterIsReadyTemp = false;
        JalnoBexManager.defaultManager.isAI = false;
        JalnoBexManager.defaultManager.isSwitchMaster = false;
        PhotonNetwork.LeaveRoom();
        PhotonNetwork.Disconnect();

        UIMainController.GetInstance().Pop();
        JalnoBexManager.defaultManager.jalnoBexRoomTimer.searchOpponentDuration = 0.0f;
        JalnoBexManager.defaultManager.jalnoBexRoomTimer.searchTime = 0.0f;
        JalnoBexManager.defaultManager.jalnoBexRoomTimer.isSearch = false;
        JalnoBexManager.defaultManager.jalnoBexRoomTimer.isNoSearch = true;
    }

    /// <summary>
    /// Timeline from the event: at 0 s, the panels and self card tween for moveTime1. At 0.2 s, V
    /// and S tween for moveTime2, and the white image fades in over 0.25 s after a delay of
    /// moveTime2 - 0.3, then back out (two yoyo loops). The countdown starts at 0.4 + moveTime2 s.
    /// For example, with moveTime2 = 0.5, the flash starts at 0.4 s and the countdown at 0.9 s.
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
        // The self card goes to the slot opposite the enemy, which OnMatchComplete already placed
        // on the other panel.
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
    /// Waits one more second, recycles all cards held by UIResourceManager, then loads LevelOne
    /// through the scene loader.
    /// </summary>
    private IEnumerator StartGameCountDown()
    {
        yield return new WaitForSeconds(1f);
        UIResourceManager.GetInstance().RecycleAllCard();
        bl_SceneLoaderUtils.GetLoader.LoadLevel("LevelOne");
    }
 
    /// <summary>
    /// Window-lifecycle hook that re-runs Init each time the window is shown. It is separate from
    /// Unity's OnEnable, which handles the event and blur.
    /// </summary>
    public override void OnWindowEnable()
    {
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
            // Parenting the enemy card to a panel makes it ride that panel's slide-in tween. The
            // localPosition is then in the new parent's space.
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
        JalnoBexManager.defaultManager.jalnoBexRoomTimer.isNoSearch = false;
    }

    /// <summary>
    /// Both room calls take the friend id from the stored promise-fight data; they differ only in
    /// the manager method called.
    /// </summary>
    public void CreateRoom()
    {
        JalnoBexManager.defaultManager.createPromiseFightRoom(KFSocketData.getInstance().getPromiseFightData().getFriendId());
    }

    public void JoinRoom()
    {
        JalnoBexManager.defaultManager.joinPromiseFightRoom(KFSocketData.getInstance().getPromiseFightData().getFriendId());

    }

    private void OnEnter()
    {
        cameraFrontGo.GetComponent<BlurBehind>().enabled = true;
    }

    /// <summary>
    /// The null check covers CameraFront not being found, or being destroyed before this window is
    /// disabled.
    /// </summary>
    private void OnExit()
    {
        if (cameraFrontGo != null)
        {
            cameraFrontGo.GetComponent<BlurBehind>().enabled = false;
        }
    }
}
