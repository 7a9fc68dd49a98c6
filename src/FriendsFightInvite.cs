/*
 * Runs the popup shown when a friend challenges this player: it counts down, lets the player pick
 * one of three card races, and answers the challenge with agree or refuse over the socket manager.
 * Awake wires the buttons once, and Init must then be called for each incoming challenge to reset
 * the panels, the timer and the race table. Update ticks the countdown and refuses on its own when
 * the countdown runs out. CheckCardRaceType fills the race table cardRaceDic during Init,
 * OnClickRaceToggle reads it, and OnDisable empties it so the next Init can fill it again. While
 * the window is enabled, it turns on a blur on the front UI camera.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// 好友约战邀请
/// </summary>
public class FriendsFightInvite : UIBaseWindow
{
    #region UI Variable
    /// <summary>
    /// Toggle objects for Science, Fear and Nature, in that order; each has a child image whose own
    /// first child is the lock overlay.
    /// </summary>
    private GameObject raceTypeBtnOne;
    private GameObject raceTypeBtnTwo;
    private GameObject raceTypeBtnThree;

    private GameObject yesBtnGo;
    private GameObject noBtnGo;

    private Text titleText;
    private Slider timerSlider;

    private int friendID;
    private string friendName;

    /// <summary>
    /// Static, so the chosen race is shared by every instance; OnDisable resets it to Unknown and
    /// Init reloads it from GamePlayData.
    /// </summary>
    public static CardRaceType selectCardRace = CardRaceType.Unknown;

    /// <summary>
    /// 倒计时
    /// </summary>
    public float countDownTime = 10;
    /// <summary>
    /// Seconds left, counted down from countDownTime by Update; it only moves while timerEnable is
    /// true.
    /// </summary>
    private float timeCurrent;
    private bool timerEnable;

    /// <summary>
    /// The invite and cancel panels are siblings and only one is shown at a time: Init shows
    /// invite, showCancel shows cancel.
    /// </summary>
    private GameObject invite;
    private GameObject cancel;

    private Text cancelTitleText;
    private GameObject cancelButton;
    GameObject cameraFrontGo;
    #endregion

    /// <summary>
    /// 种族字典
    /// </summary>
    private Dictionary<CardRaceType, bool[]> cardRaceDic = new Dictionary<CardRaceType, bool[]>();
    #region override Methods
    /// <summary>
    /// Finds each child once and registers the click handlers; each race toggle passes its own
    /// CardRaceType, so the three buttons share one handler.
    /// </summary>
    void Awake()
    {
        invite = gameObject.transform.FindChild("Invite").gameObject;
        cancel = gameObject.transform.FindChild("Cancel").gameObject;
        yesBtnGo = GameUtility.FindDeepChild(invite, "Button-Yes").gameObject;
        noBtnGo = GameUtility.FindDeepChild(invite, "Button-No").gameObject;

        cameraFrontGo = GameObject.Find("UI/CameraFront");
        #region CardToggle组

        raceTypeBtnOne = GameUtility.FindDeepChild(invite.transform.FindChild("raceToggleTips").gameObject, "raceOne").gameObject;
        raceTypeBtnTwo = GameUtility.FindDeepChild(invite.transform.FindChild("raceToggleTips").gameObject, "raceTwo").gameObject;
        raceTypeBtnThree = GameUtility.FindDeepChild(invite.transform.FindChild("raceToggleTips").gameObject, "raceThree").gameObject;
        EventTriggerListener.OnClickAdd(raceTypeBtnOne, OnClickRaceToggle, CardRaceType.Science);
        EventTriggerListener.OnClickAdd(raceTypeBtnTwo, OnClickRaceToggle, CardRaceType.Fear);
        EventTriggerListener.OnClickAdd(raceTypeBtnThree, OnClickRaceToggle, CardRaceType.Nature);


        #endregion
        EventTriggerListener.OnClickAdd(yesBtnGo, OnYesClick);
        EventTriggerListener.OnClickAdd(noBtnGo, OnNoClick);

        titleText = GameUtility.FindDeepChild<Text>(invite, "Text-Title");
        timerSlider = GameUtility.FindDeepChild<Slider>(invite, "Slider-Timer");

        cancelTitleText = GameUtility.FindDeepChild<Text>(cancel, "Text-Title");
        cancelButton = GameUtility.FindDeepChild(cancel, "Button").gameObject;
        EventTriggerListener.OnClickAdd(cancelButton, OnCancelButtonClick);
    }
    void Update()
    {
        if (!timerEnable)
        {
            return;
        }
        // Clamp keeps the time between 0 and countDownTime; e.g. with countDownTime 10 and a 0.02
        // s frame, 10 becomes 9.98 and the slider shows 0.998.
        timeCurrent = Mathf.Clamp(timeCurrent - Time.deltaTime, 0, countDownTime);
        timerSlider.value = timeCurrent / countDownTime;
        // Reaching zero counts as a refusal and sends the same code as pressing No.
        if (timerSlider.value <= 0)
        {
            //如果倒计时已经运作到零，代表没有作出决定，返回
            OnNoClick();
        }
    }

    void OnDisable()
    {
        // Must be cleared here because CheckCardRaceType uses Dictionary.Add, which throws on a
        // key already present when Init runs again.
        cardRaceDic.Clear();
        selectCardRace = CardRaceType.Unknown;
        OnExit();
    }
    #endregion
    #region LocalMethods
    /// <summary>
    /// Resets the window for a new challenge from the given friend id and name: shows the invite
    /// panel, re-enables the answer buttons that OnYesClick disabled, restarts the timer, rebuilds
    /// the race table and highlights the stored race.
    /// </summary>
    public void Init(int id, string name)
    {
        invite.SetActive(true);
        cancel.SetActive(false);
        yesBtnGo.GetComponent<Button>().enabled = true;
        noBtnGo.GetComponent<Button>().enabled = true;
        friendID = id;
        friendName = name;
        timerEnable = true;
        titleText.text = "您的好友<color=#00ff41ff>" +
                         friendName + "</color>" +
                         "向您发起约战，是否同意？";
        timeCurrent = countDownTime;
        // The stored race must be Science, Fear or Nature, because OnClickRaceToggle looks it up
        // in cardRaceDic directly and only those three keys are added.
        selectCardRace = GamePlayData.GetInstance().GetSelectCardRaceType();
        // These three checks must come before OnClickRaceToggle below, which reads the entries
        // they add.
        CheckCardRaceType(CardRaceType.Science);
        CheckCardRaceType(CardRaceType.Fear);
        CheckCardRaceType(CardRaceType.Nature);
        Debug.Log(selectCardRace);
        OnClickRaceToggle(selectCardRace);
    }

    private void OnYesClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);

        // Both answer buttons are disabled so a second click cannot send another reply; Init turns
        // them back on.
        yesBtnGo.GetComponent<Button>().enabled = false;
        noBtnGo.GetComponent<Button>().enabled = false;

        KFSocketIOManager.getInstance().sendArgeeRefusePromiseFightEvent(GamePlayData.GetInstance().GetPlayerNickname(), friendID);
        // Stops the countdown so Update cannot refuse on its own after the player has agreed.
        timerEnable = false;
        GamePlayData.GetInstance().SetSelecGameMode(GameMode.Friend);

        UIMainController.GetInstance().Replace(UIType.FriendsMatching);
    }

    /// <summary>
    /// Each cardRaceDic entry holds two flags: index 0 says whether the race is unlocked, index 1
    /// whether it is ready for battle (the tip speaks of six equipped cards). A locked race, or an
    /// unlocked race that is not ready, only shows a tip and keeps the previous selection.
    /// Otherwise the chosen button gets its highlight sprite, the other two get gray ones, and the
    /// choice is saved to GamePlayData.
    /// </summary>
    void OnClickRaceToggle(CardRaceType type)
    {
        bool[] canRaceFight = cardRaceDic[type];
        // CheckCardRaceType sets both flags false for a locked race, so this branch covers every
        // locked race.
        if (!canRaceFight[0] && !canRaceFight[1])
        {
            UIMainController.GetInstance().Push(UIType.Tip);
            UIWindowManager.GetInstance().GetWindow(UIType.Tip).GetComponent<Tip>().Init("所选种族未解锁无法进入战斗", null);//未能解锁处理
            return;
        }
        else if (canRaceFight[0] && !canRaceFight[1])
        {
            //未装配全时处理
            UIMainController.GetInstance().Push(UIType.Tip);
            UIWindowManager.GetInstance().GetWindow(UIType.Tip).GetComponent<Tip>().Init("所选种族未装备满6张卡牌无法进入战斗", null);//未装配满处理
            return;
        }
        switch (type)
        {
            case CardRaceType.Science:
                selectCardRace = type;
                //修改图片
                raceTypeBtnOne.transform.GetChild(0).GetComponent<Image>().sprite = UIResourceManager.GetInstance().GetRaceSprite("ScineseHighLight");
                raceTypeBtnTwo.transform.GetChild(0).GetComponent<Image>().sprite = UIResourceManager.GetInstance().GetRaceSprite("FearGray");
                raceTypeBtnThree.transform.GetChild(0).GetComponent<Image>().sprite = UIResourceManager.GetInstance().GetRaceSprite("NatureGray");
                break;
            case CardRaceType.Fear:
                selectCardRace = type;
                //修改图片
                raceTypeBtnTwo.transform.GetChild(0).GetComponent<Image>().sprite = UIResourceManager.GetInstance().GetRaceSprite("FearHighLight");
                raceTypeBtnOne.transform.GetChild(0).GetComponent<Image>().sprite = UIResourceManager.GetInstance().GetRaceSprite("ScineseGray");
                raceTypeBtnThree.transform.GetChild(0).GetComponent<Image>().sprite = UIResourceManager.GetInstance().GetRaceSprite("NatureGray");
                break;
            case CardRaceType.Nature:
                selectCardRace = type;
                //修改图片
                raceTypeBtnThree.transform.GetChild(0).GetComponent<Image>().sprite = UIResourceManager.GetInstance().GetRaceSprite("NatureHighLight");
                raceTypeBtnTwo.transform.GetChild(0).GetComponent<Image>().sprite = UIResourceManager.GetInstance().GetRaceSprite("FearGray");
                raceTypeBtnOne.transform.GetChild(0).GetComponent<Image>().sprite = UIResourceManager.GetInstance().GetRaceSprite("ScineseGray");
                break;
        }
        // Reached only for an unlocked and ready race, so GamePlayData never stores a race
        // rejected above.
        GamePlayData.GetInstance().SetSelectCardRaceType(selectCardRace);
    }

    //主页面状态检测
    void CheckCardRaceType(CardRaceType type)
    {
        // Grays the race button, shows or hides its lock overlay and records the [unlocked, ready]
        // pair for the race; a race that is not unlocked is never marked ready.
        bool[] bArray = new bool[2];
        switch (type)
        {
            case CardRaceType.Science:
                raceTypeBtnOne.transform.GetChild(0).GetComponent<Image>().sprite = UIResourceManager.GetInstance().GetRaceSprite("ScineseGray");
                // Only the Science case also takes a locked toggle out of its toggle group.
                if (!RaceReady.CheckIsRaceUnlock(CardRaceType.Science))
                {
                    //begin LockState
                    raceTypeBtnOne.GetComponent<Toggle>().group = null;
                    raceTypeBtnOne.transform.GetChild(0).transform.GetChild(0).gameObject.SetActive(true);
                    bArray[0] = false;
                    bArray[1] = false;
                    //end
                }
                else
                {
                    bArray[0] = true;
                    bArray[1] = RaceReady.CheckRaceSelectEnable(type);
                    //begin UnLockState
                    raceTypeBtnOne.transform.GetChild(0).transform.GetChild(0).gameObject.SetActive(false);
                    //end
                }
                // Add throws if the race is already present, so each race can be checked only once
                // between clears.
                cardRaceDic.Add(type, bArray);
                break;
            case CardRaceType.Fear:
                raceTypeBtnTwo.transform.GetChild(0).GetComponent<Image>().sprite = UIResourceManager.GetInstance().GetRaceSprite("FearGray");

                if (!RaceReady.CheckIsRaceUnlock(CardRaceType.Fear))
                {
                    //begin LockState
                    raceTypeBtnTwo.transform.GetChild(0).transform.GetChild(0).gameObject.SetActive(true);
                    bArray[0] = false;
                    bArray[1] = false;
                    //end
                }
                else
                {
                    bArray[0] = true;
                    bArray[1] = RaceReady.CheckRaceSelectEnable(type);
                    //begin UnLockState
                    raceTypeBtnTwo.transform.GetChild(0).transform.GetChild(0).transform.gameObject.SetActive(false);
                    //end
                }
                cardRaceDic.Add(type, bArray);
                break;
            case CardRaceType.Nature:
                raceTypeBtnThree.transform.GetChild(0).GetComponent<Image>().sprite = UIResourceManager.GetInstance().GetRaceSprite("NatureGray");

                if (!RaceReady.CheckIsRaceUnlock(CardRaceType.Nature))
                {
                    //begin LockState
                    raceTypeBtnThree.transform.GetChild(0).transform.GetChild(0).gameObject.SetActive(true);
                    bArray[0] = false;
                    bArray[1] = false;
                    //end
                }
                else
                {
                    bArray[0] = true;
                    bArray[1] = RaceReady.CheckRaceSelectEnable(type);
                    //begin UnLockState
                    raceTypeBtnThree.transform.GetChild(0).transform.GetChild(0).gameObject.SetActive(false);
                    //end
                }
                cardRaceDic.Add(type, bArray);
                break;
        }

    }
    /// <summary>
    /// Sends the refusal with the initiative-refuse code and closes the window; Update also calls
    /// this when the timer hits zero.
    /// </summary>
    private void OnNoClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);

        KFSocketIOManager.getInstance().sendRefuseRefusePromiseFightEvent(GamePlayData.GetInstance().GetPlayerNickname(), friendID, RefusePromiseFightCode.INTIATIVEREFUSE);

        UIMainController.GetInstance().Pop();
    }

    /// <summary>
    /// Closes the window without sending anything; it runs from the cancel panel, after the friend
    /// has withdrawn.
    /// </summary>
    private void OnCancelButtonClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);

        UIMainController.GetInstance().Pop();
    }

    /// <summary>
    /// Called when the friend cancels: swaps to the cancel panel and names the friend kept from
    /// Init.
    /// </summary>
    public void showCancel()
    {
        invite.SetActive(false);
        cancel.SetActive(true);
        cancelTitleText.text = "您的好友<color=#00ff41ff>" +
            friendName + "</color>" +
                         "取消了挑战";
    }

    void OnEnable()
    {
        OnEnter();
    }
    void OnEnter()
    {
        // Relies on Awake having found the camera object; unlike OnExit, there is no null check
        // here.
        cameraFrontGo.GetComponent<BlurBehind>().enabled = true;
    }
    void OnExit()
    {
        // Guarded because the camera object may be missing, or already destroyed, by the time the
        // window is disabled, for example while the scene unloads.
        if (cameraFrontGo != null)
        {
            cameraFrontGo.GetComponent<BlurBehind>().enabled = false;
        }
    }

    #endregion
}
