/*
 * Drives the game-mode selection window. Awake finds the leisure, ranked, guide and close buttons
 * and builds two paused lock-pulse tweens. Each window enable then rebuilds the lock states and
 * the rank caption, and scales the buttons in. A mode click passes a half-second gate flag, then
 * either plays that button's lock pulse or stores the chosen mode and pushes the race-ready
 * window. The front camera's BlurBehind component is shared state: Unity enable and disable switch
 * it on and off, and the enter, exit and guide paths retune its radius. Novice-guide progress read
 * from GamePlayData decides whether the window shows a guide panel, a one-time end-of-guide
 * animation, or the final two-button layout.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine.UI;
using BrareRa;

public class GameModeReady : UIBaseWindow
{
    private GameObject leisureBtnGo;            
    private GameObject rankBtnGo;               
    private GameObject guideBtnGo;               
    private GameObject closeBtnGo;          
    private GameObject cameraFrontGo;

    private Text rankText;
    private Tweener lockDoScale2;
    private Tweener lockDoScale;

    /// <summary>
    /// Acts as a gate, not a counter. While true, a mode click is accepted. OnModeBtnClick clears
    /// it and a 0.5 s delay restores it, and OnWindowEnable resets it to true.
    /// </summary>
    private bool limitClickTimes;
    /// <summary>
    /// Kept inactive except while endGuideAnimation runs its tweens.
    /// </summary>
    private Image outClick;

    /// <summary>
    /// Seconds for the guide button to shrink to zero in endGuideAnimation. It is public, so Unity
    /// exposes it for editing on the component.
    /// </summary>
    public float animationDutation_Scale = 2f;
    /// <summary>
    /// Seconds for the ranked and leisure buttons to slide to x = 250 and x = -250 after the guide
    /// button has shrunk.
    /// </summary>
    public float animationDutation_Position = 2f;

    void Awake()
    {
        leisureBtnGo = GameUtility.FindDeepChild(this.gameObject, "Button-Leisure").gameObject;
        rankBtnGo = GameUtility.FindDeepChild(this.gameObject, "Button-Rank").gameObject;
        closeBtnGo = GameUtility.FindDeepChild(this.gameObject, "Button-Close").gameObject;
        guideBtnGo = GameUtility.FindDeepChild(this.gameObject, "Button-NewGuide").gameObject;                                        
        cameraFrontGo = GameObject.Find("UI/CameraFront");
        outClick = GameUtility.FindDeepChild<Image>(this.gameObject, "Image_OutClick");

        // Each mode button registers the same handler with its own GameMode value, so one method
        // serves all three.
        EventTriggerListener.OnClickAdd(leisureBtnGo, OnModeBtnClick, GameMode.Leisure);
        EventTriggerListener.OnClickAdd(rankBtnGo, OnModeBtnClick, GameMode.Ladder);
        EventTriggerListener.OnClickAdd(guideBtnGo, OnModeBtnClick, GameMode.Guide);
        EventTriggerListener.OnClickAdd(closeBtnGo, OnCloseClick);
        rankText = GameUtility.FindDeepChild<Text>(this.gameObject, "Text-Rank");

        // Builds a reusable paused tween that pulses the ranked button's description to 1.06 scale
        // over 0.25 s. On play, the lock icon is tinted after 0.03 s. On completion, the tween
        // rewinds itself and resets the icon to white, so every later Play starts from the
        // original scale.
        lockDoScale = GameUtility.FindDeepChild(rankBtnGo.gameObject, "Text-Des").gameObject.GetComponent<RectTransform>().DOScale(1.06f, 0.25f).SetEase(Ease.Linear).Pause().OnPlay(
            () =>
            {
                GameUtility.GetInstance().DelayTime(0.03f, () =>
                {
                    GameUtility.FindDeepChild(rankBtnGo, "Image-LockIcon2").GetComponent<Image>().color = new Color(249.0f / 255, 75.0f / 255, 0.0f / 255, 255.0f);
                });
            }
        ).OnComplete(
            () =>
            {
                // Rewind returns the text to its starting scale and fires the OnRewind callback
                // below, which also whitens the icon.
                lockDoScale.Rewind(true);
                GameUtility.FindDeepChild(rankBtnGo, "Image-LockIcon2").GetComponent<Image>().color = Color.white;
            }
         ).OnRewind(
             () =>
             {
                 GameUtility.FindDeepChild(rankBtnGo, "Image-LockIcon2").GetComponent<Image>().color = Color.white;
             }
         ); 

        
        // Same pulse for the leisure button, kept as a separate tween so each button plays
        // independently.
        lockDoScale2 = GameUtility.FindDeepChild(leisureBtnGo.gameObject, "Text-Des").gameObject.GetComponent<RectTransform>().DOScale(1.06f, 0.25f).SetEase(Ease.Linear).Pause().OnPlay(
            () =>
            {
                GameUtility.GetInstance().DelayTime(0.03f, () =>
                {
                    GameUtility.FindDeepChild(leisureBtnGo, "Image-LockIcon2").GetComponent<Image>().color = new Color(249.0f / 255, 75.0f / 255, 0.0f / 255, 255.0f);
                });
            }
        ).OnComplete(
            () =>
            {
                lockDoScale2.Rewind(true);
                GameUtility.FindDeepChild(leisureBtnGo, "Image-LockIcon2").GetComponent<Image>().color = Color.white;
            }
         ).OnRewind(
             () =>
             {
                 GameUtility.FindDeepChild(leisureBtnGo, "Image-LockIcon2").GetComponent<Image>().color = Color.white;
             }
         ); 

        outClick.gameObject.SetActive(false);
    }

    
    /// <summary>
    /// Called from OnWindowEnable, so the lock text and rank caption reflect current player data
    /// every time the window opens.
    /// </summary>
    void Init()
    {
        // This level threshold must match CheckModeIsLocked. Otherwise a button shown as unlocked
        // would still play the lock pulse when clicked.
        if (GamePlayData.GetInstance().GetPlayerLevel() >= 1)
        {
            leisureBtnGo.transform.GetComponent<GameModeButton>().SetLockState(false, "贫瘠之地、反击、时空传送、多维战场四大模式\n随机对战");
        }
        else
        {
            leisureBtnGo.transform.GetComponent<GameModeButton>().SetLockState(true, "解锁条件：\n玩家等级达到6级");
        }

        if (GamePlayData.GetInstance().GetPlayerLevel() >= 1)
        {
            
            rankBtnGo.transform.GetComponent<GameModeButton>().SetLockState(false, "与实力相近的对手对战赢取排名和钻石奖励，赛季结束排名重置");
        }
        else
        {
            rankBtnGo.transform.GetComponent<GameModeButton>().SetLockState(true, "解锁条件：\n玩家等级达到4级");
        }
        int ladderLv = GamePlayData.GetInstance().GetPlayerLadder();
        // A ladder level of 0 switches the caption to the top-rank value instead of showing level
        // and points.
        if (ladderLv == 0)
        {
            rankText.text = "传说排名：" + GamePlayData.GetInstance().GetPlayerLadderTopRank();
        }
        else
        {
            rankText.text = "排位等级：" + ladderLv + " 胜点：" + GamePlayData.GetInstance().GetPlayerLadderExp();
        }
        // The buttons are collapsed to zero and then scaled to 1 over 0.2 s, so they pop in each
        // time the window is enabled.
        leisureBtnGo.transform.localScale = Vector3.zero;
        rankBtnGo.transform.localScale = Vector3.zero;
        guideBtnGo.transform.localScale = Vector3.zero;
        TweenAnimation.ScaleTo(leisureBtnGo.transform, 1.0f, 0.2f, Ease.OutQuad);
        TweenAnimation.ScaleTo(rankBtnGo.transform, 1.0f, 0.2f, Ease.OutQuad);
        TweenAnimation.ScaleTo(guideBtnGo.transform, 1.0f, 0.2f, Ease.OutQuad);
    }

    /// <summary>
    /// Sets up a guide exploration match against entry 18 of the AI manager list. It copies that
    /// entry's behaviour tree, deck and race into JalnoBexManager along with fixed card levels, map
    /// and name, then pushes the race-ready window.
    /// </summary>
    void OnStartClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        
        GamePlayData.GetInstance().SetSelecGameMode(GameMode.Guide);
        
        GamePlayData.GetInstance().SetSelectGameType(GameType.GuideExplore);
        JalnoBexManager.defaultManager.guideAItree = GamePlayData.GetInstance().getAIManager()[18].BehaviorTree;
        JalnoBexManager.defaultManager.guideAIDeck = GamePlayData.GetInstance().getAIManager()[18].Deck;

        
        JalnoBexManager.defaultManager.guideAICardLv = "[1,1,1,1,1,1]";

        
        JalnoBexManager.defaultManager.guideAIMap = "normal.kfmap";
        
        JalnoBexManager.defaultManager.guideName = "aaaaaa";
        
        JalnoBexManager.defaultManager.guideAIrace = (int)GamePlayData.GetInstance().getAIManager()[18].Race;
        
        JalnoBexManager.defaultManager.isStartExploreGame = false;

        UIMainController.GetInstance().Push(UIType.RaceReady);
        Debug.LogError("THIS END");
    }

    /// <summary>
    /// While limitClickTimes is false, the click does nothing at all. Repeated taps within 0.5 s
    /// are therefore ignored.
    /// </summary>
    void OnModeBtnClick(GameMode mode)
    {
        if (limitClickTimes)
        {
            limitClickTimes = false;
            GameUtility.GetInstance().DelayTime(0.5f, () =>
            {
                limitClickTimes = true;
            });
            
            // CheckModeIsLocked returns true when the mode is playable. The false branch is
            // therefore the locked case, and it only plays the lock pulse.
            if (!CheckModeIsLocked(mode))
            {
                LockGameModelPanel(mode);
            }
            else
            {
                AudioManager.defaultManager.PlayEffect(EffectType.Button);
                GamePlayData.GetInstance().SetSelecGameMode(mode);
                Debug.LogError("THIS END_OnModeBtnClick");
                UIMainController.GetInstance().Push(UIType.RaceReady);
                // Guide ids 0 and 3 start guide steps 1 and 2 after the race-ready window is
                // pushed. Other ids start no step.
                if (GamePlayData.GetInstance().IsNeedGuide())
                {
                	if(GamePlayData.GetInstance().GetNoviceGuideId()==0)
                	{
                    	JalnoBexManager.defaultManager.OnGuide(1);
                	}
                	else if(GamePlayData.GetInstance().GetNoviceGuideId()==3)
                	{
                		JalnoBexManager.defaultManager.OnGuide(2);
                	}
                }
            }
            // Runs for locked and playable clicks alike, restoring the 1.5 radius that
            // endGuideAnimation may have raised to 5.
            cameraFrontGo.GetComponent<BlurBehind>().radius = 1.5f;
        }

    }

    void OnCloseClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        UIMainController.GetInstance().PopTo(UIType.MainInterface);
    }

    /// <summary>
    /// The icon is reset and the tween rewound before playing, so a click during an unfinished
    /// pulse restarts it from scale 1 instead of resuming. Modes other than Ladder and Leisure play
    /// nothing.
    /// </summary>
    void LockGameModelPanel(GameMode mode)
    {
        if (mode == GameMode.Ladder)
        {
            GameUtility.FindDeepChild(rankBtnGo, "Image-LockIcon2").GetComponent<Image>().color = Color.white;
            lockDoScale.Rewind(true);
            lockDoScale.Play();
        }

        if (mode == GameMode.Leisure)
        {
            GameUtility.FindDeepChild(leisureBtnGo, "Image-LockIcon2").GetComponent<Image>().color = Color.white;
            lockDoScale2.Rewind(true);
            lockDoScale2.Play();
        }
    }

    /// <summary>
    /// Ladder and Leisure require player level 1 or above. Every other mode, Guide included,
    /// returns true.
    /// </summary>
    bool CheckModeIsLocked(GameMode mode)
    {
        if (mode == GameMode.Ladder)
        {
            return GamePlayData.GetInstance().GetPlayerLevel() >= 1;
        }
        if (mode == GameMode.Leisure)
        {
            return GamePlayData.GetInstance().GetPlayerLevel() >= 1;
        }
        return true;
    }

    /// <summary>
    /// Unity enable and disable turn the front-camera blur on and off, separately from the window
    /// callbacks.
    /// </summary>
    void OnEnable()
    {
        OnEnter();
    }

    void OnDisable()
    {
        OnExit();
    }

    /// <summary>
    /// Order matters. Init scales the buttons in and GuideControl schedules the guide checks.
    /// OnNotNeedGuide then places the buttons and hides the guide button when no guide remains.
    /// </summary>
    public override void OnWindowEnable()
    {
        limitClickTimes = true;
        Init();

        GuideControl();
        OnNotNeedGuide();
    }

    public override void OnWindowEnter()
    {
        base.OnWindowEnter();
        cameraFrontGo.GetComponent<BlurBehind>().enabled = true;
        OnNotNeedGuide();
    }

    /// <summary>
    /// Only restores the blur radius. Disabling the blur is left to OnDisable.
    /// </summary>
    public override void OnWindowExit()
    {
        cameraFrontGo.GetComponent<BlurBehind>().radius = 1.5f;
    }

    void OnEnter()
    {
        cameraFrontGo.GetComponent<BlurBehind>().enabled = true;
    }

    /// <summary>
    /// The null check covers a camera object that was never found or has already been destroyed.
    /// </summary>
    void OnExit()
    {
        if (cameraFrontGo != null)
        {
            cameraFrontGo.GetComponent<BlurBehind>().enabled = false;
            cameraFrontGo.GetComponent<BlurBehind>().radius = 1.5f;
        }
    }

    void GuideControl()
    {
        if (GamePlayData.GetInstance().IsNeedGuide())
        {
            // The 0.001 s delay defers the checks to a later call. Guide state is read again
            // inside the delay because it may change in between.
            GameUtility.GetInstance().DelayTime(0.001f, () =>
             {
                 if (GamePlayData.GetInstance().IsNeedGuide())
                 {
                     // Ids 0 and 3 clear the stored guide back entries and open a guide panel that
                     // targets the guide button.
                     if (GamePlayData.GetInstance().GetNoviceGuideId() == 0 || GamePlayData.GetInstance().GetNoviceGuideId() == 3)
                     {
                         GamePlayData.GetInstance().ClearGuideBackAll();
                         NoviceGuide.instance.CreateGuidePanel(this.transform.parent.parent, this.transform, guideBtnGo, null, false, true, true);
                     }
                     if (GamePlayData.GetInstance().GetNoviceGuideId() == 6)
                     {
                         // The key joins "EndGuide" with the player id, so the closing animation
                         // runs once per player on this device.
                         if (PlayerPrefs.GetString("EndGuide" + GamePlayData.GetInstance().GetPlayerID()) != "true")
                         {
                             endGuideAnimation();
                         }
                     }
                 }


             });
        }
    }


    /// <summary>
    /// Returns without changing anything when no UIRootFront object exists. Otherwise the canvas
    /// switches to overlay mode, the blur rises to 5, the guide button shrinks away, and the other
    /// two buttons slide apart.
    /// </summary>
    private void endGuideAnimation()
    {
        GameObject camera = GameObject.Find("UIRootFront");
        if (camera == null)
        {
            return;
        }
        Canvas c = camera.transform.GetComponent<Canvas>();
        c.renderMode = RenderMode.ScreenSpaceOverlay;
        cameraFrontGo.GetComponent<BlurBehind>().radius = 5;
        outClick.gameObject.SetActive(true);

        Tweener guideBtnScale = guideBtnGo.transform.DOScale(Vector3.zero, animationDutation_Scale).SetEase(Ease.Linear).OnComplete(() =>
        {
            Tweener rankBtnPosition;
            // Both slides start together with one shared duration, so only the leisure tween's
            // completion marks the end of the sequence.
            rankBtnPosition = rankBtnGo.transform.DOLocalMoveX(250, animationDutation_Position).SetEase(Ease.Linear);
            Tweener leisureBtnPosition;
            leisureBtnPosition = leisureBtnGo.transform.DOLocalMoveX(-250, animationDutation_Position).SetEase(Ease.Linear).OnComplete(() =>
            {
                Debug.LogError("THIS END");
                outClick.gameObject.SetActive(false);            
                // The flag is saved before the guide data is sent, so the animation will not
                // repeat even if the update callback never runs.
                PlayerPrefs.SetString("EndGuide" + GamePlayData.GetInstance().GetPlayerID(), "true");
                HttpHelper.UpdateGuideData(()=>
                {
	                // Stored guide back entries are cleared only once the guide id has reached 7.
	                if(GamePlayData.GetInstance().GetNoviceGuideId()==7)
	                {
	                    GamePlayData.GetInstance().ClearGuideBackAll();
	                }
                });
            });
        });

    }

    /// <summary>
    /// Applies the final layout, with buttons at x = -250 and 250 and the guide button hidden, when
    /// no guide is needed or the end animation is already recorded. Otherwise positions are left to
    /// the guide flow.
    /// </summary>
    void OnNotNeedGuide()
    {
        if (!GamePlayData.GetInstance().IsNeedGuide()  || PlayerPrefs.GetString("EndGuide"+GamePlayData.GetInstance().GetPlayerID()) == "true")
        {
            leisureBtnGo.transform.localPosition = new Vector3(-250, 0, 0);
            rankBtnGo.transform.localPosition = new Vector3(250, 0, 0);
            guideBtnGo.gameObject.SetActive(false);
        }
        Debug.Log("This Play Again !");
    }
}
