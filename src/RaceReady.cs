/*
 * Race-selection window that opens a ladder match or a friend fight. On enable, it resets the
 * three race buttons, scales them in from zero and clears any friend-fight callback, so a caller
 * must set that callback after the window is enabled. A click on a race goes through a 0.5 s click
 * gate. A locked race plays a pulse on its description, and a race with too few equipped cards
 * opens a tip. An unlocked, ready race is stored in GamePlayData and then either runs the friend
 * callback or starts ladder matchmaking. A camera blur stays on while the window is active, and a
 * novice-guide panel can point at the Science button.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using DG.Tweening;

public class RaceReady : UIBaseWindow {

    GameObject scienceBtnGo;
    GameObject natureBtnGo;
    GameObject fearBtnGo;
    GameObject closeBtnGo;
    /// <summary>
    /// Paused scale tweens on the Nature and Fear description texts. They are built once in Awake
    /// and replayed each time a locked race is clicked.
    /// </summary>
    Tweener lockDoScale;
    Tweener lockDoScale2;
    GameObject cameraFrontGo;

    /// <summary>
    /// Set through SetFriendFightCallback; when not null, it replaces ladder matchmaking after a
    /// race is chosen.
    /// </summary>
    System.Action friendFightCallback;

	void Awake () {
        scienceBtnGo = GameUtility.FindDeepChild(gameObject, "Button-Science").gameObject;
        natureBtnGo = GameUtility.FindDeepChild(gameObject, "Button-Nature").gameObject;
        fearBtnGo = GameUtility.FindDeepChild(gameObject, "Button-Fear").gameObject;
        closeBtnGo = GameUtility.FindDeepChild(gameObject, "Button-Close").gameObject;
        cameraFrontGo = GameObject.Find("UI/CameraFront");

        EventTriggerListener.OnClickAdd(scienceBtnGo, OnRaceBtnClick, CardRaceType.Science);
        EventTriggerListener.OnClickAdd(natureBtnGo, OnRaceBtnClick, CardRaceType.Nature);
        EventTriggerListener.OnClickAdd(fearBtnGo, OnRaceBtnClick, CardRaceType.Fear);
        EventTriggerListener.OnClickAdd(closeBtnGo, OnCloseClick);

        // Each tween scales to 1.06 over 0.25 s with linear easing and starts paused, so it plays
        // only when OnRaceBtnClick calls Play.
        lockDoScale = GameUtility.FindDeepChild(natureBtnGo, "Text-Des").GetComponent<RectTransform>().DOScale(1.06f, 0.25f);
        lockDoScale.SetEase(Ease.Linear);
        lockDoScale.Pause();
        lockDoScale2 = GameUtility.FindDeepChild(fearBtnGo, "Text-Des").GetComponent<RectTransform>().DOScale(1.06f, 0.25f);
        lockDoScale2.SetEase(Ease.Linear);
        lockDoScale2.Pause();
        // On play, the lock icon is tinted after a 0.03 s delay. On complete it turns white again
        // and the tween rewinds, which lets the next locked click replay it from the start. On
        // rewind it is also set back to white.
        lockDoScale.OnPlay(() => {
            GameUtility.GetInstance().DelayTime(0.03f, () => {
                GameUtility.FindDeepChild(natureBtnGo, "Image-LockIcon2").GetComponent<Image>().color = new Color(249f / 255f, 75f / 255f, 0f, 255f);
            });
        });
        lockDoScale.OnComplete(() => {
            GameUtility.FindDeepChild(natureBtnGo, "Image-LockIcon2").GetComponent<Image>().color = Color.white;
            lockDoScale.Rewind();
        });
        lockDoScale.OnRewind(() => { GameUtility.FindDeepChild(natureBtnGo, "Image-LockIcon2").GetComponent<Image>().color = Color.white; });
        lockDoScale2.OnPlay(() => {
            GameUtility.GetInstance().DelayTime(0.03f, () => {
                GameUtility.FindDeepChild(fearBtnGo, "Image-LockIcon2").GetComponent<Image>().color = new Color(249f / 255f, 75f / 255f, 0 / 255f, 255f);
            });
        });
        lockDoScale2.OnComplete(() => {
            GameUtility.FindDeepChild(fearBtnGo, "Image-LockIcon2").GetComponent<Image>().color = Color.white;
            lockDoScale2.Rewind();
        });
        lockDoScale2.OnRewind(() => { GameUtility.FindDeepChild(fearBtnGo, "Image-LockIcon2").GetComponent<Image>().color = Color.white; });
    }

    void Init () {
        scienceBtnGo.transform.GetComponent<RaceButton>().SetLockState(false,  "虫族的入侵结束了人类的内战，团结起来的人类迸发出了前所未有的智慧之光。他们坚信伟大的科技会带领他们走向最终的胜利！");
        fearBtnGo.transform.GetComponent<RaceButton>().SetLockState(false, "没有人知道恐惧之源来自哪里，也没有人知道恐惧之源想要做什么，人们唯一知道的是它们的到来意味着战争以及毁灭！");
        natureBtnGo.transform.GetComponent<RaceButton>().SetLockState(false, "爱好和平的自然之力，希望借助大自然的力量平息这场科技之光与恐惧之源的战争，万万没想到战争却愈演愈烈！");

        // Starting at zero scale makes each button grow to full size over 0.2 s with OutQuad
        // easing on every enable.
        scienceBtnGo.transform.localScale = Vector3.zero;
        natureBtnGo.transform.localScale = Vector3.zero;
        fearBtnGo.transform.localScale = Vector3.zero;

        TweenAnimation.ScaleTo(scienceBtnGo.transform, 1f, 0.2f, Ease.OutQuad, null);
        TweenAnimation.ScaleTo(natureBtnGo.transform, 1f, 0.2f, Ease.OutQuad, null);
        TweenAnimation.ScaleTo(fearBtnGo.transform, 1f, 0.2f, Ease.OutQuad, null);

        // This clears any callback from an earlier opening, so a plain open falls back to ladder
        // matchmaking.
        friendFightCallback = null;
    }

    /// <summary>
    /// Click gate. It is false until the window is enabled or entered, is set false on each
    /// accepted click, and turns true again after 0.5 s, which drops repeat clicks in that time.
    /// </summary>
    bool limitClickTimes = false;
    void OnRaceBtnClick(CardRaceType crt) {
        if (limitClickTimes) {
            limitClickTimes = false;
            GameUtility.GetInstance().DelayTime(0.5f, () => {
                limitClickTimes = true;
            });
            AudioManager.defaultManager.PlayEffect(EffectType.Button);
            if (GamePlayData.GetInstance().IsNeedGuide()) {
            }
            // Science skips the card-count check. For example, an unlocked Nature with 5 equipped
            // cards shows the tip and returns, while a locked Nature falls through to the pulse
            // below.
            if (crt != CardRaceType.Science && !CheckRaceSelectEnable(crt) && CheckIsRaceUnlock(crt)) {
                UIMainController.GetInstance().Push(UIType.Tip);
                UIWindowManager.GetInstance().GetWindow(UIType.Tip).GetComponent<Tip>().Init("所选种族未装备满6张卡牌无法进入战斗", null);
                return;
            }
            if (!CheckIsRaceUnlock(crt)) {
                // Only Nature and Fear have a pulse tween. Rewind(true) resets the scale before
                // Play, so a repeat click restarts the tween from scale 1.
                switch (crt) {
                case CardRaceType.Nature:
                    lockDoScale.Rewind(true);
                    lockDoScale.Play();
                    break;
                case CardRaceType.Fear:
                    lockDoScale2.Rewind(true);
                    lockDoScale2.Play();
                    break;
                }
            }
            else {
                // The selected race is stored before either path runs, so both the friend callback
                // and matchmaking can read it.
                GamePlayData.GetInstance().SetSelectCardRaceType(crt);
                if (friendFightCallback != null) {
                    friendFightCallback();
                }
                else {
					JalnoBexManager.defaultManager.isPromiseFight = false;

                    // The callback acts only on response code 507 and ignores any other code. On
                    // 507 it opens the Matching window and connects before it asks for the ladder
                    // AI data.
                    BrareRa.HttpHelper.QueryLoginIsValid((r_data) => {
                        switch (r_data.code) {
                            case 507:
                                UIMainController.GetInstance().Push(UIType.Matching);
                                JalnoBexManager.connectMasterServerAdress();
                                BrareRa.HttpHelper.GetLadderAIInfo((ladder_data) => {
                                    // Every field comes from the "laidata" hashtable in the
                                    // response. The AI tree value also becomes the behaviour tree
                                    // name.
                                    UnityEngine.Debug.Log(((System.Collections.Hashtable)ladder_data.data["laidata"])["map"]);
                                    JalnoBexManager.defaultManager.ladderAIMap = (string)((System.Collections.Hashtable)ladder_data.data["laidata"])["map"];
                                    JalnoBexManager.defaultManager.ladderAICardLv = ((System.Collections.Hashtable)ladder_data.data["laidata"])["aicardlv"].ToString();
                                    JalnoBexManager.defaultManager.ladderAIDeck = ((System.Collections.Hashtable)ladder_data.data["laidata"])["aideck"].ToString();
                                    JalnoBexManager.defaultManager.ladderAIrace = System.Convert.ToInt32(((System.Collections.Hashtable)ladder_data.data["laidata"])["airace"]);
                                    JalnoBexManager.defaultManager.ladderAItree = ((System.Collections.Hashtable)ladder_data.data["laidata"])["aitree"].ToString();
                                    JalnoBexManager.defaultManager.behaviourTreeName = JalnoBexManager.defaultManager.ladderAItree;
                                });
                                break;
                        }
                    });
                }
            }
        }
    }

    void OnCloseClick() {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        UIMainController.GetInstance().Pop();
    }

    public void SetFriendFightCallback(System.Action callback) {
        friendFightCallback = callback;
    }

    /// <summary>
    /// Enable runs Init, which resets the buttons and the callback, and then opens the click gate.
    /// Enter opens the gate again and turns the blur on without resetting anything.
    /// </summary>
    public override void OnWindowEnable() {
        Init();
        limitClickTimes = true;
        GuideControl();
    }

    public override void OnWindowEnter() {
        limitClickTimes = true;
        GuideControl();
        OnEnter();
    }

    public override void OnWindowExit() {
        if (GamePlayData.GetInstance().IsNeedGuide()) {
            GamePlayData.GetInstance().ClearGuideBackAll();
        }
    }

    /// <summary>
    /// After a 0.001 s delay the guide state is checked again. The panel is created only if
    /// guidance is still needed and the novice guide id is below 6, and it highlights the Science
    /// button.
    /// </summary>
    void GuideControl() {
        if(GamePlayData.GetInstance().IsNeedGuide()) {
            GameUtility.GetInstance().DelayTime(0.001f, () => {
                if(GamePlayData.GetInstance().IsNeedGuide() && GamePlayData.GetInstance().GetNoviceGuideId() < 6) {
                    GamePlayData.GetInstance().ClearGuideBackAll();
                    NoviceGuide.instance.CreateGuidePanel(transform.parent.parent, transform, scienceBtnGo, null, false, true, true);
                }
            });
        }
    } 

    /// <summary>
    /// Nature and Fear need a player level of at least 1, so a level-0 player has only Science; any
    /// other race is always unlocked.
    /// </summary>
    public static bool CheckIsRaceUnlock(CardRaceType crt) {
        if (crt == CardRaceType.Nature) {
            return GamePlayData.GetInstance().GetPlayerLevel() >= 1;
        }
        if (crt == CardRaceType.Fear) {
            return GamePlayData.GetInstance().GetPlayerLevel() >= 1;
        }
        return true;
    }

    /// <summary>
    /// A race is ready to fight when at least 6 card ids are equipped for it.
    /// </summary>
    public static bool CheckRaceSelectEnable(CardRaceType crt) {
        return GamePlayData.GetInstance().GetPlayerCardEquipIDList(crt).Count >= 6;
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

    /// <summary>
    /// The null check lets disabling run even when the camera object was not found; OnEnter has no
    /// such check.
    /// </summary>
    void OnExit() {
        if (cameraFrontGo != null) {
            cameraFrontGo.GetComponent<BlurBehind>().enabled = false;
        }
    }
}
