/*
 * Tracks matchmaking timers and a shared game start time for a Photon room. The master client
 * writes its network clock into the room property "gst", and each client that receives that change
 * stores it, after which GetGameElapsedTime measures against the shared network clock. Each fixed
 * step, outside Guide mode, it counts search time while isSearch is set and, on reaching
 * noOpponentAIDuration, closes the room, sets up an AI opponent, starts the game and raises event
 * 8 (in Ladder mode with the AI's deck data). A separate countdown runs while isNoSearch is false
 * and, on reaching reSearchTime, clears the manager's match flags, disconnects and returns to the
 * main interface.
 */
using UnityEngine;
using System.Collections;
using ExitGames.Client.Photon;
using Hashtable = ExitGames.Client.Photon.Hashtable;


public class JalnoBexRoomTimer : Photon.PunBehaviour
{
    /// <summary>
    /// Network time in seconds taken from the "gst" room property; it only means something once
    /// m_isSyncedGameStartTime is true.
    /// </summary>
    public double m_gameStartTime = 0; //游戏开始时间
    /// <summary>
    /// Set only when the "gst" property arrives; it gates GetGameElapsedTime and the local time
    /// counter.
    /// </summary>
    public bool m_isSyncedGameStartTime;
    private float currentTime;  //房间已经过去时间
    /// <summary>
    /// Grows by fixedDeltaTime while isSearch is true, and is reset to 0 when the AI takes over or
    /// the re-search timeout fires.
    /// </summary>
    public float searchOpponentDuration = 0; //寻找对手时间


    public bool isSearch = false; //是否需要计算寻找对手时间 > true:计算, 由PhotonEventListener阐述需求
    private float time = 0.0f;
    /// <summary>
    /// Grows while isNoSearch is false; when it reaches reSearchTime the match attempt is dropped.
    /// </summary>
    public float searchTime = 0; //寻找对手时间


    /// <summary>
    /// Seconds of searching before an AI opponent replaces a real one; setLegendSearchTime
    /// overrides it.
    /// </summary>
    public float noOpponentAIDuration = 5;


    public bool isNoSearch = true; //是否需要直接跳转到战斗初始化页



    public float reSearchTime = 15; //重新遇敌超时时间

    public JalnoBexRoomTimer()
    {

    }
  
    /// <summary>
    /// 游戏开始 将开始时间通知给其他人
    /// </summary>
    public void startGame()
    {
        // Only the master writes the start time, so there is one shared value that the other
        // clients pick up through the room property callback.
        if (PhotonNetwork.isMasterClient)
        {
            Hashtable ps = new Hashtable();
            ps["gst"] = PhotonNetwork.time; //游戏开始时间存入属性
            PhotonNetwork.room.SetCustomProperties(ps);
        }
        else
        {
        }
        time = (float)(PhotonNetwork.time - PhotonNetwork.time);
    }
    public override void OnPhotonCustomRoomPropertiesChanged(Hashtable propertiesThatChanged)
    {
        // Other room property updates are ignored; only the "gst" key marks the start time as
        // synced.
        if (propertiesThatChanged.ContainsKey("gst"))
        { // 得到开始时间
            // The unboxing cast expects a double, which is the type startGame stores from
            // PhotonNetwork.time.
            m_gameStartTime = (double)propertiesThatChanged["gst"];
            m_isSyncedGameStartTime = true;
        }
    }
    /// <summary>
    /// 取得游戏开始到现在的时间
    /// 在MDNetGameData::CheckNeedMediator()用
    /// </summary>
    /// <returns></returns>
    public double GetGameElapsedTime()
    {
        // Example: start 100.0 and network time 112.5 give 12.5 seconds; before sync the method
        // returns -1 instead.
        if (m_isSyncedGameStartTime)
        {
            return PhotonNetwork.time - m_gameStartTime;
        }
        return -1;
    }
    private void FixedUpdate()
    {
        // Guide mode skips every timer here, including the re-search timeout.
        if (GamePlayData.GetInstance() != null && GamePlayData.GetInstance().GetSelectGameMode() == GameMode.Guide)
            return;
        if (isSearch)
        {
            searchOpponentDuration += Time.fixedDeltaTime;
            // With the default 5 seconds and a 0.02 fixed step, this fires after about 250 steps.
            if (searchOpponentDuration >= noOpponentAIDuration)
            {
                if (PhotonNetwork.room != null)
                {
                    // Closing the room stops others joining once the AI stands in; this is skipped
                    // when not in a room.
                    PhotonNetwork.room.open = false;
                }
                // Non-Ladder modes raise event 8 with an empty payload, while Ladder sends the
                // AI's deck and settings.
                if (GamePlayData.GetInstance().GetSelectGameMode() != GameMode.Ladder)
                {
                    JalnoBexManager.defaultManager.enemyPlayerMatch = new PlayerMatch();
                    JalnoBexManager.defaultManager.enemyPlayerMatch.raceType = CardRaceType.Nature;

                    JalnoBexManager.defaultManager.isAI = true;
                    startGame(); //没닐모?入的时候在进入的时候把时间带到进入的那个人上(这里没有假人)

                    searchOpponentDuration = 0;
                    JalnoBexManager.defaultManager.jalnoBexRoomTimer.searchTime = 0;
                    // Clearing isSearch makes this block run only once per search.
                    isSearch = false;

                    byte evCode = 8; // 发送事件的序号 
                    bool reliable = true;
                    object[] content = new object[] { };

                    PhotonNetwork.RaiseEvent(evCode, content, reliable, null);

                    // Both ready flags are set so the match can proceed without waiting on a real
                    // opponent.
                    JalnoBexManager.defaultManager.UnMasterIsReady = true;
                    JalnoBexManager.defaultManager.UnMasterIsReadyTemp = true;
                }
                else
                {
                    JalnoBexManager.defaultManager.enemyPlayerMatch = new PlayerMatch();
                    JalnoBexManager.defaultManager.enemyPlayerMatch.raceType = CardRaceType.Nature;

                    JalnoBexManager.defaultManager.isAI = true;
                    JalnoBexManager.defaultManager.jalnoBexRoomTimer.startGame(); //没닐모?入的时候在进入的时候把时间带到进入的那个人上(这里没有假人)

                    JalnoBexManager.defaultManager.jalnoBexRoomTimer.searchOpponentDuration = 0;
                    JalnoBexManager.defaultManager.jalnoBexRoomTimer.searchTime = 0;
                    JalnoBexManager.defaultManager.jalnoBexRoomTimer.isSearch = false;

                    byte evCode = 8; // 发送事件的序号 
                    bool reliable = true; //是否必须发送

                    //AI进入时 发送假人信息
                    int[] AIDek = new int[6];
                    // Strips the first and last characters, e.g. "[3,7,9,1,2,5]" becomes
                    // "3,7,9,1,2,5", and the split yields six tokens parsed into the six-slot
                    // array; fewer tokens leave trailing zeros, more than six go past the array,
                    // and non-numeric tokens make Convert throw.
                    string ladderAIDeck = JalnoBexManager.defaultManager.ladderAIDeck.Substring(1, JalnoBexManager.defaultManager.ladderAIDeck.Length - 2);
                    Debug.Log(ladderAIDeck);
                    string[] fightDeck = ladderAIDeck.Split(',');
                    for (int i = 0; i < fightDeck.Length; i++)
                    {
                        AIDek[i] = System.Convert.ToInt32(fightDeck[i]);
                    }
                    JalnoBexManager.defaultManager.AIDek = AIDek;

                    int[] AIDekLevel = new int[6];
                    // The card levels use the same bracketed, comma-separated format and the same
                    // six-slot limit.
                    string ladderAICardLv = JalnoBexManager.defaultManager.ladderAICardLv.Substring(1, JalnoBexManager.defaultManager.ladderAICardLv.Length - 2);
                    string[] fightDekLevel = ladderAICardLv.Split(',');
                    for (int i = 0; i < fightDekLevel.Length; i++)
                    {
                        AIDekLevel[i] = System.Convert.ToInt32(fightDekLevel[i]);
                    }
                    JalnoBexManager.defaultManager.AIDekLevel = AIDekLevel;
                    // Receivers must read the payload in this order: deck, tree, levels, map,
                    // race, then the game mode as an int.
                    object[] content = new object[] { AIDek, JalnoBexManager.defaultManager.ladderAItree, AIDekLevel, JalnoBexManager.defaultManager.ladderAIMap, JalnoBexManager.defaultManager.ladderAIrace, (int)GamePlayData.GetInstance().GetSelectGameMode() }; // 放、 组装包裹

                    PhotonNetwork.RaiseEvent(evCode, content, reliable, null);

                    JalnoBexManager.defaultManager.UnMasterIsReady = true;
                    JalnoBexManager.defaultManager.UnMasterIsReadyTemp = true;
                }
            }
        }


        //重新遇敌计时 没有匹配上做超时处理
        if (!isNoSearch)
        {
            searchTime += Time.fixedDeltaTime;
            // Defaults to 15 seconds, or 25 after setLegendSearchTime.
            if (searchTime >= reSearchTime)
            {
                // Match state on the manager is cleared so a later search starts from default
                // flags.
                JalnoBexManager.defaultManager.isDisTedam = false;

                JalnoBexManager.defaultManager.UnMasterIsReady = false;
                JalnoBexManager.defaultManager.UnMasterIsReadyTemp = false;

                JalnoBexManager.defaultManager.isAI = false;

                JalnoBexManager.defaultManager.isSwitchMaster = false;


                PhotonNetwork.Disconnect();
                PhotonNetwork.LeaveRoom();

                //回到大厅
                UIMainController.GetInstance().PopTo(UIType.MainInterface);
                // The friend-offline tip is shown only for a promised fight.
                if (JalnoBexManager.defaultManager.isPromiseFight)
                {
                    UIMainController.GetInstance().Push(UIType.Tip);
                    UIWindowManager.GetInstance().GetWindow(UIType.Tip).GetComponent<Tip>().Init("您的好友已掉线", null);
                }
              

                searchTime = 0;
                searchOpponentDuration = 0;
                JalnoBexManager.defaultManager.jalnoBexRoomTimer.isSearch = false;
                // Setting isNoSearch to true stops this countdown until something clears it again.
                JalnoBexManager.defaultManager.jalnoBexRoomTimer.isNoSearch = true;
            }
        }
        // The local counter advances only once the start time is synced and the game reports it is
        // running.
        if (m_isSyncedGameStartTime && Manager.getInstance() != null && Manager.getInstance().gameIsRun)
        {
            time += Time.fixedDeltaTime;
        }
    }


    public void setLegendSearchTime()
    {
        // The int overload of Random.Range excludes the maximum, so the AI wait becomes 10 to 14
        // seconds, and the re-search timeout is raised to 25 so it stays longer than that wait.
        JalnoBexManager.defaultManager.jalnoBexRoomTimer.noOpponentAIDuration = Random.Range(10, 15);
        reSearchTime = 25f;
    }

}
