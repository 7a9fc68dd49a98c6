/*
 * Runs one match scene as a singleton MonoBehaviour. Start builds the map, game, player and UI
 * managers, reads the team lists from JalnoBexManager and schedules obstacle placement. Update
 * checks connection and handshake state, plays back replays, and starts the match once the ready
 * flags agree: the master calls startGame and the other client calls otherPlayerStartGame. Network
 * callbacks drive the countdown. At zero, lastAttack respawns armies and checkLaskAttack freezes
 * them, then can declare a draw. Winner handling calls gameOverAnim and homeExploder for each
 * home, and the master sends the result once, guarded by isSettle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using KeepForgotten;
using ThinksquirrelSoftware.Utilities;
using Pathfinding;
using ExitGames.Client.Photon;


public class Manager : MonoBehaviour {
	
	/// <summary>
	/// Its value matches the single header byte that rePlay steps over with offset++ before reading
	/// each soldier record's fields.
	/// </summary>
	const int m_headByteLen = 1;            //位标识，用来表示该位置的字段是否有发生改变

    /// <summary>
    /// Start replaces mapManager, gameManager, playerManager and uiManager with new instances, so
    /// anything assigned to them in the Inspector is discarded.
    /// </summary>
    public MapManager mapManager;
    public GameUIManager1 uiManager;
	public GameManager gameManager;
	public PlayerManager playerManager;

    /// <summary>
    /// Assigned in Start before initRoomInfo, which dereferences it; most other members go straight
    /// to JalnoBexManager.defaultManager instead.
    /// </summary>
    public JalnoBexManager jalnoBexManager;

    /// <summary>
    /// Created in Start and only handed out through getBattlefieldData.
    /// </summary>
    BattlefieldData battlefieldData;

    /// <summary>
    /// lastAttack spawns the local player's last-attack soldiers around one of these points, chosen
    /// by team, and the AI's around rightSpawnPosition.
    /// </summary>
    public Vector2 leftSpawnPosition;
    public Vector2 rightSpawnPosition;
    /// <summary>
    /// Both are filled by initRoomInfo, which always picks the 1v1 room type.
    /// </summary>
    private JalnoBexRoomType roomType;
    private int roomMaxPlayer;

    //策划编辑配置
    [HideInInspector]
    public SoldierEditor soldierEditorScript;
    [HideInInspector]
    public GoldEditor goldEditor;
    [HideInInspector]
    public TowerEditor towerEditor;
    [HideInInspector]
    public BaseEditor baseEditor;

    private int countDownNum = 10;

    public int elementId;
    /// <summary>
    /// gameTime holds the remaining seconds shown on the timer; GetGameTime subtracts it from
    /// gameCountDownTime to get elapsed seconds.
    /// </summary>
    public double gameTime = 180;
   public double gameCountDownTime = 180;
    float LAST_ATTACK_WAIT = 4;
    /// <summary>
    /// Drained in checkLaskAttack only once lastSoldierIsSpawn is true; soldiers stay locked while
    /// it is above zero.
    /// </summary>
    float lastAttackWaitTime=4;
    /// <summary>
    /// Overwritten with each network countdown value; rePlay uses its whole-second part as the key
    /// for recorded card uses.
    /// </summary>
    public double gameRunTime=180;
    private bool isStartProductSoldier = false;
    public bool gameIsRun = false;

    /// <summary>
    /// The last countdown value received; gameOverAnim reports gameCountDownTime minus this as the
    /// match duration.
    /// </summary>
    private float gameCountDownTimeTemp = 180;

    /// <summary>
    /// DoFootsteps sets this to false after its first shake, and gameOverAnim's delayed callback
    /// sets it back to true.
    /// </summary>
    public bool homeIsBoom=true;

    /// <summary>
    /// Stays -1 until OnReceiveJalnoBexGameWinner stores the id; gameOverAnim compares the local
    /// player id to it to pick Win or Lose and sends it as the winner.
    /// </summary>
    int currentWinnerID = -1; //当前胜利者的id，胜利者进入动画状态后结算才不会因为时间问题导致双方结算
    public bool hoomIsDie = false;

    /// <summary>
    /// isLastAttack is set when the countdown reaches zero outside Explore mode and cleared when a
    /// winner or draw is settled; isDraw is forwarded with every result.
    /// </summary>
    public bool isLastAttack = false;
    public bool isSurrender = false;
    public bool isCheat = false;
    public bool isDraw = false;

    public static string roomId;
    /// <summary>
    /// Both are recorded by gameOverAnim; losHomeObj's "Sprite" child is hidden there.
    /// </summary>
    public TeamType losTeamType;
    public GameObject losHomeObj;
    /// <summary>
    /// Set at the start of StartGameCountDown; until then lastAttackWaitTime does not decrease.
    /// </summary>
    bool lastSoldierIsSpawn = false;
    /// <summary>
    /// Guards the master's single result send; a non-master sets it on receiving the winner and so
    /// never sends one.
    /// </summary>
    public bool isSettle = false;

    /// <summary>
    /// Set by gameOverAnim; while true, the master's start condition in Update can't pass.
    /// </summary>
    public bool gameOver = false;

    public bool isConnect = false;

    private float checkConnectTime = 3;
    public float checkConnectTimeTemp = 0;
    /// <summary>
    /// checkShakeHands adds frame time to checkShakeHandsTimeTemp and acts once it reaches these 10
    /// seconds.
    /// </summary>
    float checkShakeHandsTime = 10;
    float checkShakeHandsTimeTemp = 0;

    /// <summary>
    /// Set to true by startGame or otherPlayerStartGame; nothing shown resets it, so each client
    /// starts the match at most once.
    /// </summary>
    bool isStartGame = false;

    /// <summary>
    /// Rebuilt on every rePlay call; each team's value is then replaced by the list decoded from
    /// that team's snapshot bytes.
    /// </summary>
    private Dictionary<TeamType, List<Element>> soldierDictSync = new Dictionary<TeamType, List<Element>>();
    int gameisRunOne = 0;

    /// <summary>
    /// Accumulates in rePlay; a snapshot is applied each time it reaches 0.2 and it is then reset
    /// to 0.
    /// </summary>
    float rePlayTime = 0;

    /// <summary>
    /// Set in Start; getInstance falls back to a scene search if it is still null.
    /// </summary>
    public static Manager instance;

    public string ScienceDialog1;
    public string ScienceDialog2;
    public string ScienceDialog3;
    public string ScienceDialog4;
    public string ScienceDialog5;
    public string ScienceDialog6;

    public string FearDialog1;
    public string FearDialog2;
    public string FearDialog3;
    public string FearDialog4;
    public string FearDialog5;
    public string FearDialog6;


    public string NatureDialog1;
    public string NatureDialog2;
    public string NatureDialog3;
    public string NatureDialog4;
    public string NatureDialog5;
    public string NatureDialog6;

    public static GameObject go;

    /// <summary>
    /// Marks a replay position or target that was absent from the decoded record; rePlay skips
    /// fields equal to it.
    /// </summary>
    static Vector3 INVALID_POS = new Vector3(9999, 9999, 9999);

    /// <summary>
    /// The fallback FindObjectOfType result is not cached, so every call before Start assigns
    /// instance searches the scene again.
    /// </summary>
    public static Manager getInstance()
    {
        if (instance != null)
        {
            return instance;
        }
        return FindObjectOfType<Manager>();
    }

    //同步障碍物的位置
    bool initEnable = false;
    public void syncMapObstaclesPos()
    {
        if (initEnable)
            return;
        // Child i is placed at obsTilePos[i], so obsTilePos must have at least as many entries as
        // the obstacles object has children; z is forced to -5.
        for (int i = 0; i < mapManager.obstacles.transform.childCount; i++)
        {
            Vector3 tempPos = mapManager.tilePosToWorldPos(mapManager.obsTilePos[i]);
            mapManager.obstacles.transform.GetChild(i).transform.localPosition = new Vector3(tempPos.x, tempPos.y, -5);
            mapManager.obstacles.transform.GetChild(i).transform.gameObject.SetActive(true);
        }
        initEnable = true;

    }

    void Start()
    {
        // instance must be set before OnReceiveNdNetSetPlayerListInfo below, which reaches
        // playerManager and uiManager through getInstance().
        go = gameObject;
        instance = go.GetComponent<Manager>();
        Time.timeScale = 1.0f;
        AudioManager.defaultManager.PlayBackgroudMusic(MusicType.Game);

        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Application.targetFrameRate = 30;
        instance = this;

        SceneManager.Instance.OnSceneLoaded();
        // initConfig needs the "Editor" object already in the scene; a missing object or component
        // fails here.
        initConfig();

        // initRoomInfo dereferences jalnoBexManager, so this assignment has to come first.
        jalnoBexManager = JalnoBexManager.defaultManager;
        initRoomInfo();

        // Tunes Photon's reliable-command resending for this scene; the log line records the
        // resulting QuickResends value.
        PhotonNetwork.QuickResends *= 2;
        PhotonNetwork.networkingPeer.SentCountAllowance = 7;
        Debug.Log(PhotonNetwork.QuickResends + "PhotonNetwork.QuickResends");

        // The managers are constructed before OnReceiveNdNetSetPlayerListInfo, which fills
        // playerManager and refreshes uiManager.
        mapManager = new MapManager();
        AudioManager.defaultManager.audioSource.transform.position = Camera.main.transform.position;
        gameManager = new GameManager(this);
        playerManager = new PlayerManager();
        battlefieldData = new BattlefieldData();

        uiManager = new GameUIManager1();
        OnReceiveNdNetSetPlayerListInfo();

        // Whichever comes first, this 3-second Invoke or Update once gameIsRun is true, does the
        // placement; initEnable makes the other a no-op.
        Invoke("syncMapObstaclesPos", 3.0f);
        // If an AI match finds the stored AISettle value "false", it resets the value to "true"
        // and sends a result for the saved AISettleID (default -1), using a fixed 180-second
        // duration and the current flags.
        if (PlayerPrefs.GetString("AISettle", "true").Equals("false") && JalnoBexManager.defaultManager.isAI)
        {
            PlayerPrefs.SetString("AISettle", "true");
            JalnoBexManager.defaultManager.sendGameResult(PlayerPrefs.GetInt("AISettleID", -1), isDraw, 180, isSurrender, isCheat,true);
        }
        GameRuleShow();
    }

    /// <summary>
    /// 新引导展示判断初始化
    /// </summary>
    private void GameRuleShow()
    {
        // On the first play of a game type, the first-time flag is cleared and the rule window
        // opens, except for GuideExplore. GuideExplore gets the window on a later play, when its
        // second-time flag is set.
        GameType gameType = GamePlayData.GetInstance().GetSelectGameType();
        if(GameArchiveData.GetInstance().GetFirstGameType(gameType))
        {
            GameArchiveData.GetInstance().SetFirstGameType(gameType, false);
            if (gameType != GameType.GuideExplore)
            {
                // Push has to create the window before GetWindow can fetch it and InitGameType can
                // fill it.
                UIGameController.GetInstance().Push(UIType.GameRule);
                UIWindowManager.GetInstance().GetWindow(UIType.GameRule).GetComponent<GameRule>().InitGameType(gameType);
            }
        }
        else if(gameType == GameType.GuideExplore && GameArchiveData.GetInstance().GetSecondGameType(gameType))
        {
            GameArchiveData.GetInstance().setScenondGameType(gameType);
            UIGameController.GetInstance().Push(UIType.GameRule);
            UIWindowManager.GetInstance().GetWindow(UIType.GameRule).GetComponent<GameRule>().InitGameType(gameType);
        }

    }

    /// <summary>
    /// Runs every frame from Update. It toggles the lag indicator and opens the reconnect flow at
    /// most once per disconnection.
    /// </summary>
    void checkOffLine()
    {
        int ping = PhotonNetwork.GetPing();
        // A ping over 200 shows the lag indicator: for example 250 shows it, while 200 hides it.
        if (ping > 200)
        {
            uiManager.showLag();
        }
        else
        {
            uiManager.hideLag();
        }
        // Only a running match triggers reconnection. ReConnectFail runs 30 seconds later and acts
        // only if the client still has not returned to the room.
        if (!PhotonNetwork.inRoom && !isReConnecting&&gameIsRun)
        {
            UIGameController.GetInstance().Push(UIType.ReConnect);

            isReConnecting = true; 
            Invoke("ReConnectFail", 30.0f);
        }
        else if (PhotonNetwork.inRoom)
        {
            // Clearing the flag here turns the pending ReConnectFail into a no-op.
            isReConnecting = false;
        }
    }
    bool isReConnecting=false;
    /// <summary>
    /// Replaces the reconnect window with the lag dialog when the 30-second wait ends without a
    /// return to the room.
    /// </summary>
    public void ReConnectFail()
    {
        if (isReConnecting)
        {
            UIGameController.GetInstance().Pop();
            UIGameController.GetInstance().Push(UIType.LagDialog);
           
        }
        
    }

    /// <summary>
    /// Only in non-AI games, while both ready flags are false, it counts scaled frame time. After
    /// 10 seconds it declares the local player the winner.
    /// </summary>
    void checkShakeHands()
    {
        if (!JalnoBexManager.defaultManager.UnMasterIsReadyTemp&&!JalnoBexManager.defaultManager.isAI&&!JalnoBexManager.defaultManager.UnMasterIsReady)
        {
            checkShakeHandsTimeTemp += Time.deltaTime;

            if (checkShakeHandsTimeTemp >= checkShakeHandsTime)
            {
                // Setting UnMasterIsReadyTemp ends the outer condition, so the win is shown and
                // sent only once.
                JalnoBexManager.defaultManager.UnMasterIsReadyTemp = true;
              
                uiManager.gameOver(GameResult.Win);

                // The duration is gameCountDownTime minus gameRunTime; with both still at 180 it
                // reports 0.
                JalnoBexManager.defaultManager.sendGameResult(getInstance().playerManager.getSelfPlayer().playerId, isDraw, gameCountDownTime - gameRunTime, isSurrender, isCheat,false);
            }

        }
    }
	/// <summary>
	/// Order per frame: connection and handshake checks, replay playback, the start gate, then game
	/// updates while running; uiManager.update runs even when no match is running.
	/// </summary>
	private void Update()
	{
        checkOffLine();
        checkShakeHands();
        if (JalnoBexManager.defaultManager.isReplay)
        {
            rePlay();
        }
        if (PhotonNetwork.isMasterClient)
        {
            // The master starts only when all of these hold: not started yet, other client ready,
            // not over, no master switch in progress, the Temp ready flag is set, and teams have
            // arrived (isDisTedam is set by OnReceiveNdNetSetPlayerListInfo).
            if (!isStartGame && JalnoBexManager.defaultManager.UnMasterIsReady && !gameOver && !JalnoBexManager.defaultManager.isSwitchMaster&& JalnoBexManager.defaultManager.UnMasterIsReadyTemp&&JalnoBexManager.defaultManager.isDisTedam)
            {
                // Clearing UnMasterIsReady first, together with isStartGame, keeps this branch
                // from running again.
                JalnoBexManager.defaultManager.UnMasterIsReady = false;
                startGame();
                gameIsRun = true;

                JalnoBexManager.defaultManager.StartGame(GamePlayData.GetInstance().GetGdi());

                if (jalnoBexManager.isAI)
                {
                    playerManager.addAIPlayer();

                }
            }
        }
        else
        {
            // The non-master starts once team lists have arrived and UnMasterIsReady reads false.
            if (!isStartGame && !JalnoBexManager.defaultManager.UnMasterIsReady&&JalnoBexManager.defaultManager.isDisTedam)
            {
                otherPlayerStartGame();
                gameIsRun = true;

            }
        }

        if (gameIsRun)
        {
            syncMapObstaclesPos();
            mapManager.Update();

            uiManager.checkCanBuyBuild();

            checkLaskAttack();
        }

        uiManager.update();
	}


    /// <summary>
    /// Plays the end-of-match effects for the losing home. It stops the match flags and, 0.5
    /// seconds later, shows the local result; on the master it also sends the result once.
    /// </summary>
    public void gameOverAnim(TeamType teamType,GameObject baseModel,Element homeItem)
    {
		UnityEngine.Camera.main.depth = -1f;//游戏结束镜头落下，拉上来可以显示结算

		losTeamType = teamType;
        losHomeObj = baseModel;
        AudioManager.defaultManager.audioSource.Stop();

        // "TCP" plays no end sounds and keeps the banner. "UDP" hides the banner, then plays the
        // same sounds as any other value.
        switch (GamePlayData.GetInstance().getPhoton_c())
        {
            case "TCP":
                break;
            case "UDP":

                MDAdsManager._instance.ShowBanner(false);
                // The argument is the losing team, so a loser other than the local player's team
                // gets the victory sounds.
                if (teamType != playerManager.getSelfPlayer().teamType)
                {
                    //LanWin
                    AudioManager.defaultManager.PlayEffect(MusicType.base_crazing);
                    AudioManager.defaultManager.PlayEffect(MusicType.base_boom);
                    AudioManager.defaultManager.PlayEffect(MusicType.Victory_fireworks);
                    AudioManager.defaultManager.PlayEffect(MusicType.Victory_bg);
                }
                else
                {
                    //LanLose
                    AudioManager.defaultManager.PlayEffect(MusicType.base_crazing);
                    AudioManager.defaultManager.PlayEffect(MusicType.base_boom);
                    AudioManager.defaultManager.PlayEffect(MusicType.Defeat_fireworks);
                    AudioManager.defaultManager.PlayEffect(MusicType.Defeat_bg);
                }
                break;
            default:
                if (teamType != playerManager.getSelfPlayer().teamType)
                {
                    //LanWin
                    AudioManager.defaultManager.PlayEffect(MusicType.base_crazing);
                    AudioManager.defaultManager.PlayEffect(MusicType.base_boom);
                    AudioManager.defaultManager.PlayEffect(MusicType.Victory_fireworks);
                    AudioManager.defaultManager.PlayEffect(MusicType.Victory_bg);

                }
                else
                {
                    //LanLose
                    AudioManager.defaultManager.PlayEffect(MusicType.base_crazing);
                    AudioManager.defaultManager.PlayEffect(MusicType.base_boom);
                    AudioManager.defaultManager.PlayEffect(MusicType.Defeat_fireworks);
                    AudioManager.defaultManager.PlayEffect(MusicType.Defeat_bg);
                }

                break;
        }


        Debug.Log(AudioManager.defaultManager.audioSource.isPlaying);

        // gameIsRun false stops Update's per-frame game work, and gameOver blocks the master's
        // start condition.
        gameIsRun = false;
        gameOver = true;

        // Switches the scene's "Canvas" to world space while the end animation plays.
        SceneManager.Instance.sceneRoot.transform.FindChild("Canvas").gameObject.GetComponent<Canvas>().renderMode = RenderMode.WorldSpace;

        
        baseModel.gameObject.transform.FindChild("explosion").gameObject.SetActive(true);

        CameraShake cameraShake = CameraShake.instance;
        // DoFootsteps slows time to 0.2 and shakes the camera; the delayed callback below restores
        // normal time.
        StartCoroutine(DoFootsteps(homeItem));

        losHomeObj.gameObject.transform.FindChild("Sprite").gameObject.SetActive(false);
        // Callers invoke this once per home, so several callbacks can be queued; the isSettle
        // check inside keeps the master's result send to one.
        GameUtility.GetInstance().DelayTime(0.5f, () =>
        {
            GameObject go = GameObject.Find("BiasCameraFly");
            if(go!=null)
            {
                go.GetComponent<Camera>().gameObject.SetActive(false);
            }
            int playerId = playerManager.getSelfPlayer().playerId;
            // isDraw and currentWinnerID are read here, so OnReceiveJalnoBexGameWinner must store
            // them before calling this method.
            if (isDraw)
            {
                uiManager.gameOver(GameResult.Draw);
            }
            else
            {
                if (playerId == currentWinnerID)
                {
                    uiManager.gameOver(GameResult.Win);
                }
                else
                {
                    uiManager.gameOver(GameResult.Lose);
                }
            }
            homeIsBoom = true;
            Time.timeScale = 1.0f;

            // Closing the room stops new joins. The duration is the total minus the last countdown
            // value, for example 180 minus 45 gives 135 seconds.
            if (PhotonNetwork.isMasterClient && !isSettle)
            {
                isSettle = true;
                PhotonNetwork.room.open = false;

                Debug.Log(gameCountDownTime + "gameCountDownTime" + gameCountDownTimeTemp);
                JalnoBexManager.defaultManager.sendGameResult(currentWinnerID, isDraw, gameCountDownTime - gameCountDownTimeTemp, isSurrender, isCheat,false);
                if (JalnoBexManager.defaultManager.isAI)
                {
                    PlayerPrefs.SetString("AISettle", "true");
                }
            }
        });


    }
    public void destoryBase()
    {

    }
    public void OnDisconnected()
    {

    }

    /// <summary>
    /// Shakes the camera ten times. While timeScale stays at 0.2, each 0.3-second wait lasts 1.5
    /// real seconds; once gameOverAnim's callback restores 1.0, the waits shorten.
    /// </summary>
    private System.Collections.IEnumerator DoFootsteps(Element homeItem)
    {
        Time.timeScale = 0.2f;
        Vector3 rot = new Vector3(2f, 0.5f, 1f);
        for (int i = 0; i < 10; i++)
        {
            CameraShake.Shake(30, Vector3.one, rot, 0.1f, 12f, 0.3f, 1f, true, null);
            yield return new WaitForSeconds(0.3f);
            if(i==0)
            {
                homeIsBoom = false;
            }
        }      
    }

	/// <summary>
	/// Setting lastSoldierIsSpawn lets checkLaskAttack begin draining its wait timer. One second
	/// later the numbers 3, 2 and 1 are shown one second apart, about 4 seconds in all.
	/// </summary>
	IEnumerator StartGameCountDown()
	{
        lastSoldierIsSpawn = true;
		yield return new WaitForSeconds (1.0f);

		int countDown = 3;

		// countDown goes 3, 2, 1, and each value is shown before it is decremented; the loop stops
		// when it reaches 0.
		while (countDown != 0) {

			yield return new WaitForSeconds (1.0f);

			getInstance().uiManager.inviableLastAttackText();

			GameObject numGo = uiManager.canvas.transform.FindChild ("LastAttack/LastAttackCountNum").gameObject;
			numGo.SetActive (true);//显示
			numGo.GetComponent<LastAttackCountDown> ().InitWithNum (countDown);
			countDown--;
			Debug.Log ("CountDown = " + countDown);
		}
    }

    /// <summary>
    /// Handles the last-attack phase each running frame. Once the wait has expired, the master
    /// declares a draw if no unit can attack or no units remain. Before that, the master keeps
    /// every unit frozen.
    /// </summary>
    private void checkLaskAttack()
    {
        if (isLastAttack && lastAttackWaitTime <= 0)
        {
            bool winState = true;

            bool noAttack = true;
            // winState stays true only if every element has isNoAttack set. Empty lists also leave
            // it true, and noAttack stays true only when every team's list is empty.
            foreach (KeyValuePair<TeamType, List<Element>> item in gameManager.soldierManager.soldierDic)
            {
                if (item.Value.Count != 0)
                {
                    noAttack = false;
                }

                foreach (Element soldier in item.Value)
                {

                    if (!soldier.isNoAttack)
                    {
                        winState = false;
                    }
                }
            }
            if (winState && PhotonNetwork.isMasterClient)
            {
               
                isDraw = true;
                // setGameWinner(Player1) reports the right-hand player's id with isDraw true.
                // Clearing gameIsRun and isLastAttack stops further checks.
                setGameWinner(TeamType.Player1);
                gameIsRun = false;
                isLastAttack = false;

            }
            if (noAttack&& PhotonNetwork.isMasterClient)//都无兵
            {
               
                isDraw = true;
                setGameWinner(TeamType.Player1);
                gameIsRun = false;
                isLastAttack = false;
            }
        }
        // With 4 seconds of wait at 30 frames per second, units stay locked for roughly 120 frames
        // after the countdown starts.
        if (PhotonNetwork.isMasterClient && isLastAttack)
        {
            if (lastSoldierIsSpawn)
            {
                lastAttackWaitTime -= Time.deltaTime;
            }
            if (lastAttackWaitTime > 0)
            {
                foreach (KeyValuePair<TeamType, List<Element>> item in gameManager.soldierManager.soldierDic)
                {
                    foreach (Element soldier in item.Value)
                    {
                        if (soldier.controller != null)
                        {
                            soldier.controller.locked = true;

                            soldier.canMove = false;

                            // Calling Move with a zero vector each frame keeps a locked unit where
                            // it is.
                            soldier.controller.Move(new Vector3(0, 0, 0));
                        }

                    }
                }

            }else
            {
                // After the wait, controllers are unlocked every frame while isLastAttack stays
                // true.
                foreach (KeyValuePair<TeamType, List<Element>> item in gameManager.soldierManager.soldierDic)
                {
                    foreach (Element soldier in item.Value)
                    {
                        if (soldier.controller != null)
                        {
                            soldier.controller.locked = false;

                            soldier.canMove = true;
                        }

                    }
                }
            }

        }
    }

	void FixedUpdate()
	{
		// Card timers advance on the physics step, independent of frame rate.
		gameManager.cardCountDown ();
    }

    /// <summary>
    /// Each line calls GameObject.Find("Editor") again, so all four components must sit on that
    /// same object.
    /// </summary>
    void initConfig()
    {
        soldierEditorScript = GameObject.Find("Editor").GetComponent<SoldierEditor>();
        goldEditor = GameObject.Find("Editor").GetComponent<GoldEditor>();
        towerEditor = GameObject.Find("Editor").GetComponent<TowerEditor>();
        baseEditor = GameObject.Find("Editor").GetComponent<BaseEditor>();
    }

    public void initRoomInfo()
    {
        roomType = JalnoBexRoomType.eJalnoBexRoomType_1v1;
        roomMaxPlayer = jalnoBexManager.GetMaxPlayers(roomType);
    }

    /// <summary>
    /// Lets code that holds only a Manager clone objects; the result is cast with as, so a
    /// non-GameObject clone gives null.
    /// </summary>
    public GameObject delegateInstantiate(GameObject go, Vector3 position, Quaternion qua)
    {
        return Instantiate(go, position, qua) as GameObject;
    }
    /// <summary>
    /// Master-only start: raises event code 0 reliably with a fixed four-byte payload, builds homes
    /// and towers, then the player UI. It then tells the other client it is ready.
    /// </summary>
    public void startGame()
    {

        byte evCode = 0;
        byte[] content = new byte[] { 1, 2, 5, 10 };
        bool reliable = true;
        PhotonNetwork.RaiseEvent(evCode, content, reliable, null);
        // Homes and towers are created here only on the master; otherPlayerStartGame gives the
        // other client an empty HomeManager instead.
        gameManager.initHome();
        gameManager.initTower();

        uiManager.updataPlayerUI();
        uiManager.initCards();
        uiManager.createSpawn();
		uiManager.createObstacleTitle ();

        // Sent after the local setup completes, so the other side learns of readiness only once
        // this client can play.
        JalnoBexManager.defaultManager.brocastUnMasterClientIsReaday();

        isStartGame = true;
    }


	/// <summary>
	/// The non-master's counterpart to startGame: the same UI setup, no home or tower creation,
	/// then a broadcast that this client is ready.
	/// </summary>
	public void otherPlayerStartGame()
	{
        getInstance().gameManager.homeManager = new HomeManager();
        uiManager.updataPlayerUI();
         uiManager.initCards();
        uiManager.createSpawn ();
		uiManager.createObstacleTitle ();
        isStartGame = true;

        JalnoBexManager.defaultManager.brocastUnMasterClientIsReaday();
    }
    public void startProductSoldier()
    {
        gameManager.startProductSoldier();
    }
    public void initPlayer()
    {
        playerManager.initPlayer();
    }

    /// <summary>
    /// Returns the component of type T from this Manager's own GameObject.
    /// </summary>
    public T delegateGetComment<T>()
    {
        return GetComponent<T>();
    }

    public void deletaDestory(GameObject go)
    {
        
        Destroy(go);
    }

    public void loadResource()
    {
        GameSceneResourScript.loadResource();
    }

    /// <summary>
    /// Writes all four values to the player first, then refreshes the UI so it reads the new
    /// values.
    /// </summary>
    public void changeResource(Player player,long gold, long goldMax, long gas, long gasMax)
    {
        player.changeResource(gold, goldMax, gas, gasMax);

        uiManager.changeResource();

    }

    /// <summary>
    /// player.setGold applies the change before changeResource reads the player's current fields
    /// back.
    /// </summary>
    public void setGold(Player player,long changeGoldNum)
    {
        player.setGold(changeGoldNum);
        changeResource(player,player.gold, player.goldMax, player.gas, player.gasMax);
    }

    /// <summary>
    /// teamObj holds one object[] per team, each of boxed ints. Team 0 becomes the left players and
    /// team 1, if present, the right players. Each unboxing cast needs an int exactly, or it throws
    /// InvalidCastException.
    /// </summary>
    public void OnReceiveNdNetSetPlayerListInfo()
    {

        object[] teams = JalnoBexManager.defaultManager.teamObj;
        object[] tempobj = (object[])teams[0];

        int[] temp1 = new int[tempobj.Length];
        for (int i = 0; i < tempobj.Length; i++)
        {
            temp1[i] = (int)tempobj[i];
        }

        getInstance().playerManager.setLeftPlayers(temp1);

        object[] tempobj2;
        int[] temp2;
        if (teams.Length > 1)
        {
            tempobj2 = (object[])teams[1];
            temp2 = new int[tempobj2.Length];
            for (int i = 0; i < tempobj2.Length; i++)
            {
                temp2[i] = (int)tempobj2[i];
            }

            getInstance().playerManager.setRightPlayers(temp2);
        }

        getInstance().uiManager.updataPlayerUI();
        // Setting isDisTedam lets both start branches in Update go ahead.
        JalnoBexManager.defaultManager.isDisTedam = true;
    }

    //获取房间类型
    public JalnoBexRoomType getRoomType()
    {
        return roomType;
    }

    //获取房间最大人数
    public int getRoomMaxPlayerNum()
    {
        return roomMaxPlayer;
    }

    /// <summary>
    /// Called with the remaining seconds; ignored unless the match is running.
    /// </summary>
    public void OnReceiveJalnoBexSetCountDown(double time)
    {
        if (gameIsRun)
        {
            gameRunTime = time;
            // If the current guide entry has GameTime -1, the timer shows its maximum and the
            // method returns early, so this path never reaches the end of time or last attack.
            if (GamePlayData.GetInstance().GetGdi() <= GamePlayData.GetInstance().GetGuidesDict().Count)
            {
                Debug.Log((int)GamePlayData.GetInstance().GetGuidesDict()[GamePlayData.GetInstance().GetGdi()].GameTime + "(int)GamePlayData.GetInstance ().GetGuidesDict () [GamePlayData.GetInstance ().GetGdi ()].GameTime");
                if ((int)GamePlayData.GetInstance().GetGuidesDict()[GamePlayData.GetInstance().GetGdi()].GameTime == -1)
                {
                    this.uiManager.setTimeMax();
                    return;
                }
            }

            gameCountDownTimeTemp = (float)time;

            // The value is truncated, so every update between 30.0 and 30.99 in Explore mode
            // triggers the explore countdown display.
            if ((int)gameCountDownTimeTemp == 30 && GamePlayData.GetInstance().GetSelectGameMode() == GameMode.Explore)
            {
                uiManager.showExploreTimeCountDown();
            }


            if (gameCountDownTimeTemp <= 0)
            {
                // Explore mode ends with the local player's own homes exploding, and
                // TeamType.Player1 is passed as the losing team.
                if (GamePlayData.GetInstance().GetSelectGameMode() == GameMode.Explore)
                {
                    uiManager.showExploreOver();
                    TeamType TeamType = getInstance().playerManager.getSelfPlayer().teamType;
                    foreach (Home homeItem in getInstance().gameManager.homeManager.homeDic[TeamType])
                    {
                        getInstance().gameOverAnim(TeamType.Player1, homeItem.modelObject, homeItem);
                        this.homeExploder(homeItem);
                    }
                }
                else
                {
                    // isLastAttack keeps the lastAttack coroutine, started by name, from being
                    // started more than once.
                    if (isLastAttack == false)
                    {
                        gameTime = 0;
                        isLastAttack = true;
                        StartCoroutine("lastAttack");
                    }
                }
            }
            else
            {
                // Otherwise the timer shows the whole seconds left, for example 57.8 shows 57.
                gameTime = gameCountDownTimeTemp;
                uiManager.timeCountDown((int)this.gameTime);
            }
        }

    }

    /// <summary>
    /// Adds gps to each player's gold and caps it at goldMax. For example, 95 plus 10 with a cap of
    /// 100 gives 100. Every player's UI is refreshed, even one already at the cap.
    /// </summary>
    public void countGold()
    {

        foreach (Player item in playerManager.playerList.Values)
        {

            if (item.gold < item.goldMax)
            {
                item.gold += item.gps;
                if (item.gold > item.goldMax)
                {
                    item.gold = item.goldMax;
                }
            }
            changeResource(item,item.gold, item.goldMax, item.gas, item.gasMax);
        }
    }


    /// <summary>
    /// Only the non-master sets isSettle, so only the master ever sends the result.
    /// </summary>
    public void OnReceiveJalnoBexGameWinner(int winnerID,bool isDraw)
    {
        if (!PhotonNetwork.isMasterClient)
        {
            isSettle = true;
        }
        // Stored before gameOverAnim is called, because its delayed callback reads both values.
        this.currentWinnerID = winnerID;

        this.isDraw = isDraw;



        List<TeamType> typeTeam = getInstance().playerManager.getSelfPlayer().targetTypeList;


        // The winner explodes every home of each team in its target list. Any other client
        // explodes only its own team's homes.
        if (winnerID == playerManager.getSelfPlayer().playerId)
        {
            foreach(TeamType teamType in typeTeam)
            {
                foreach (Home homeItem in getInstance().gameManager.homeManager.homeDic[teamType])
                {
				    getInstance().gameOverAnim(teamType, homeItem.modelObject, homeItem);
                    this.homeExploder(homeItem);

                }
            }
           
        }
        else
        {
            TeamType teamType = getInstance().playerManager.getSelfPlayer().teamType;
            foreach (Home homeItem in getInstance().gameManager.homeManager.homeDic[teamType])
            {
                getInstance().gameOverAnim(teamType, homeItem.modelObject, homeItem);
                this.homeExploder(homeItem);
            }

        }
        gameIsRun = false;
        isLastAttack = false;
    }

    /// <summary>
    /// The argument is the losing side: Player1 reports rightPlayer[0] as the winner and Player2
    /// reports leftPlayer[0]. Any other value sends nothing.
    /// </summary>
    public void setGameWinner(TeamType teamType)
    {
        switch (teamType)
        {
            case TeamType.Player1:
                jalnoBexManager.SetGameWinner(getInstance().playerManager.rightPlayer[0].playerId, isDraw);
                break;

            case TeamType.Player2:
                jalnoBexManager.SetGameWinner(getInstance().playerManager.leftPlayer[0].playerId, isDraw);
                break;
        }

    }

    /// <summary>
    /// Increments before assigning, so starting from 0 the first element gets id 1, the next 2, and
    /// so on.
    /// </summary>
    public void distributionElementId(Element element)
    {
        elementId++;
        element.elementId = elementId;
    }

    /// <summary>
    /// These methods pass network events straight to gameManager unchanged.
    /// </summary>
    public void OnReceiveBeAttack(int attackerSoldierId,int beAttackerSoldierId)
    {
        gameManager.beAttackSync(attackerSoldierId,beAttackerSoldierId);
    }

    public void onReceiveStatusChange(int soldierId,int status)
    {
        gameManager.statusChange(soldierId,status);
    }
    public void productSoldier(int playerId,int cardId,Vector3 pos,int cardLevel,int useCardActionType,int roadElementId)
    {
        gameManager.productSoldier(playerId,cardId,pos,cardLevel,useCardActionType,roadElementId);
    }

    public void addMiniMapSoldier(Element element)
    {
        
    }

    public void startCoroutineDelegate(IEnumerator ienumerator)
    {
        StartCoroutine(ienumerator);
    }

    public void loadFile(string url)
    {
        StartCoroutine(JsonUtils.loadFileCoroutine("file://" + url));
    }

    /// <summary>
    /// Runs when time runs out. Every client clears the map; the master then removes all soldiers
    /// and spawns two units per soldier card for the local player, and for the AI too in AI games.
    /// After one frame, the last-attack UI and countdown start.
    /// </summary>
    public  IEnumerator lastAttack()
    {
        mapManager.cleanMap();

        if (PhotonNetwork.isMasterClient)
        {
            
            foreach (KeyValuePair<TeamType, List<Element>> item in getInstance().gameManager.soldierManager.soldierDic)
            {
                int soldierCount = item.Value.Count;
                // Walks each list from the end, so the loop stays valid if destorySoldier removes
                // the element from that list.
                for (int i = soldierCount - 1; i >= 0; i--)
                {
                    item.Value[i].destorySoldier();
                }
            }

            Dictionary<int, CardBase> playerCards = playerManager.getSelfPlayer().buildingCardList;
			List<CardBase> playerCardsList = new List<CardBase>();
			foreach (KeyValuePair<int, CardBase> kv in playerCards)
			{
				playerCardsList.Add (kv.Value);
			}
			//排序 --攻击范围高的兵种上场
			for (int i = 0; i < playerCardsList.Count;i++)
			{
				// A bubble sort into descending attackAround: for example 3, 5, 1 becomes 5, 3, 1
				// after the first pass.
				for (int j = 0; j < playerCardsList.Count - i - 1; j++)
				{
					if (playerCardsList [j].attackAround < playerCardsList [j + 1].attackAround) 
					{
						CardBase tempCard = playerCardsList[j];
						playerCardsList [j] = playerCardsList [j + 1];
						playerCardsList [j + 1] = tempCard;

					}
				}
			}
			foreach (CardBase kv in playerCardsList)
            {
                if (kv.funcType == CardFuncType.Soldier)
                {
                    //播兵营中的兵
                    Vector3 spawnPos;
                    if (getInstance().playerManager.getSelfPlayer().teamType == TeamType.Player1)
                    {
                        spawnPos = leftSpawnPosition;
                    }
                    else
                    {
                        spawnPos = rightSpawnPosition;
                    }

                    // spawnPos is a local copy, so the random offset of -30 to 29 on each axis
                    // applies only to this card. For example (100, 50) might become (88, 57).
                    Vector2 spawnPositionRandom = new Vector2(spawnPos.x += UnityEngine.Random.Range(-30, 30), spawnPos.y += UnityEngine.Random.Range(-30, 30));

                    // Each soldier card is used twice at the same point, at the local player's
                    // stored card level, with action type 1 and road id -1.
                    JalnoBexManager.defaultManager.useCard(getInstance().playerManager.getSelfPlayer().playerId, kv.cardId, new Vector3(spawnPositionRandom.x, spawnPositionRandom.y, -28), GamePlayData.GetInstance().GetPlayerCardLevel(kv.cardId), 1, -1);
                    JalnoBexManager.defaultManager.useCard(getInstance().playerManager.getSelfPlayer().playerId, kv.cardId, new Vector3(spawnPositionRandom.x, spawnPositionRandom.y, -28), GamePlayData.GetInstance().GetPlayerCardLevel(kv.cardId), 1, -1);
                }
            }

            JalnoBexManager.defaultManager.lastAttack(rightSpawnPosition);
            if (jalnoBexManager.isAI)
            {
                Dictionary<int, int> cardInfo = new Dictionary<int, int>();
                // The AI's random point is chosen once, so all AI last-attack soldiers spawn at
                // the same spot, using each card's own level.
                Vector2 spawnPositionRandom = new Vector2(rightSpawnPosition.x += UnityEngine.Random.Range(-30, 30), rightSpawnPosition.y+=UnityEngine.Random.Range(-30, 30));
                Dictionary<int, CardBase> aiCards = playerManager.getEnemyPlayer().buildingCardList;
                List<CardBase> aiPlayerCardsList = new List<CardBase>();
                foreach (KeyValuePair<int, CardBase> kv in aiCards)
                {
                    aiPlayerCardsList.Add(kv.Value);
                }
                for (int i = 0; i < aiPlayerCardsList.Count; i++)
                {
                    for (int j = 0; j < aiPlayerCardsList.Count - i - 1; j++)
                    {
                        if (aiPlayerCardsList[j].attackAround < aiPlayerCardsList[j + 1].attackAround)
                        {
                            CardBase aiTempCard = aiPlayerCardsList[j];
                            aiPlayerCardsList[j] = aiPlayerCardsList[j + 1];
                            aiPlayerCardsList[j + 1] = aiTempCard;

                        }
                    }
                } 
                foreach (CardBase kv in aiPlayerCardsList)
                {
                    if (kv.funcType == CardFuncType.Soldier)
                    {
                        //播兵营中的兵
                        JalnoBexManager.defaultManager.useCard(getInstance().playerManager.getEnemyPlayer().playerId, kv.cardId, new Vector3(spawnPositionRandom.x, spawnPositionRandom.y, -28), kv.level, 1, -1);
                        JalnoBexManager.defaultManager.useCard(getInstance().playerManager.getEnemyPlayer().playerId, kv.cardId, new Vector3(spawnPositionRandom.x, spawnPositionRandom.y, -28), kv.level, 1, -1);

                    }
                }
            }

        }

        // Waiting one frame lets the spawns above go out before showLastAttack and the countdown
        // coroutine, which is started by name.
        yield return 0;
        uiManager.showLastAttack();
        StartCoroutine("StartGameCountDown");
    }


    /// <summary>
    /// Resets the shared UnMasterIsReadyTemp so the next match's handshake starts from false, and
    /// lets the screen sleep again.
    /// </summary>
    private void OnDestroy()
    {
        JalnoBexManager.defaultManager.UnMasterIsReadyTemp = false;
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
    }

    /// <summary>
    /// Returns elapsed seconds, truncated: for example 180 minus 45 remaining gives 135.
    /// </summary>
    public int GetGameTime()
    {
		int gameRestTime = (int)(gameCountDownTime - gameTime);
		Debug.Log("GameTime = " + gameRestTime);
        return gameRestTime;
    }

    public BattlefieldData getBattlefieldData()
    {
        return battlefieldData;
    }
    int replayIndex = 0;
    /// <summary>
    /// Called every frame during replay. It re-issues recorded card uses for the current second
    /// and, every 0.2 accumulated units, applies one state snapshot per team to the live elements.
    /// </summary>
    void rePlay()
    {
        soldierDictSync.Clear();
        foreach (KeyValuePair<TeamType, List<Element>> item in getInstance().gameManager.soldierManager.soldierDic)
        {
            soldierDictSync.Add(item.Key, item.Value);
        }
 
        Dictionary<int, List<UseCardRePlay>> tempCardDict = RePlayData.getInstance().useCardReplayDict;
        // Recorded uses are keyed by the whole second, so 57.8 uses key 57. Each is replayed back
        // to front and removed, so repeated frames in the same second don't replay it.
        if (tempCardDict.ContainsKey((int)gameRunTime))
        {
            List<UseCardRePlay> tempList = tempCardDict[(int)gameRunTime];
            for (int c= tempList.Count - 1; c >= 0; c--)
            {
                JalnoBexManager.defaultManager.useCard(tempList[c].playerIdInRoom,tempList[c].cardId,tempList[c].pos,tempList[c].cardLevel,tempList[c].useCardActionType,-1);
                tempList.Remove(tempList[c]);
            }
        }
        // This adds the fixed step once per Update call, so with a fixed step of 0.02 a snapshot
        // is applied on every 10th call.
        rePlayTime += Time.fixedDeltaTime;

        if (rePlayTime >= 0.2f)
        {
            foreach (KeyValuePair<TeamType, List<Element>> item in getInstance().gameManager.soldierManager.soldierDic)
            {
                List<Element> tempList = new List<Element>();
                // Each team consumes the next gameData entry in dictionary enumeration order, so
                // replayIndex advances by the team count per snapshot.
                byte[] dataTemp = JalnoBexManager.defaultManager.gameData[replayIndex];

                replayIndex++;
                int offset = 0; //记录当前的操作的位置
                // Reads one record per element until the array is used up; the header byte's bits
                // say which fields follow and in what order.
                for (int i = 0; offset < dataTemp.Length; i++)
                {
                    // Take the header byte's position, then step past it so the Deserialize calls
                    // start at the first field. For example, header 0x3 means position (three
                    // shorts) then health, with no status, target, buff or shield bytes.
                    int index = offset++;// 记录当前位置,递增偏移量,保证解析的兰辑正确性

                    SoldierBase tempSoldierBase = new SoldierBase();
                    // Positions, buff and shield are written as shorts (SoldierSyncPhotonViewObserver.SerializeSoldier).
                    short s0, s1, s2;
                    // Bits in order: 0x1 position, 0x2 health, 0x4 status, 0x8 target, 0x10 buff,
                    // 0x20 shield, 0x40 shield max. For example, header 0x2A carries health,
                    // target and shield, while position becomes INVALID_POS and status -1.
                    if ((dataTemp[index] & 0x1) > 0)
                    {
                        Protocol.Deserialize(out s0, dataTemp, ref offset);
                        Protocol.Deserialize(out s1, dataTemp, ref offset);
                        Protocol.Deserialize(out s2, dataTemp, ref offset);
                        tempSoldierBase.currentPos = new Vector3(s0, s1, s2);
                    }
                    else
                    {
                        tempSoldierBase.currentPos = INVALID_POS;
                    }
                    if ((dataTemp[index] & 0x2) > 0)
                    {
                        Protocol.Deserialize(out tempSoldierBase.health, dataTemp, ref offset);
                    }
                    if ((dataTemp[index] & 0x4) > 0)
                    {
                        Protocol.Deserialize(out tempSoldierBase.currentStatus, dataTemp, ref offset);
                    }
                    else
                    {
                        tempSoldierBase.currentStatus = -1;
                    }
                    if ((dataTemp[index] & 0x8) > 0)
                    {
                        Protocol.Deserialize(out s0, dataTemp, ref offset);
                        Protocol.Deserialize(out s1, dataTemp, ref offset);
                        Protocol.Deserialize(out s2, dataTemp, ref offset);
                        tempSoldierBase.targetPos = new Vector3(s0, s1, s2);
                    }
                    else
                    {
                        tempSoldierBase.targetPos = INVALID_POS;
                    }
                    if ((dataTemp[index] & 0x10) > 0)
                    {
                        Protocol.Deserialize(out s0, dataTemp, ref offset);
                        tempSoldierBase.currentBuffStatus = s0;
                    }
                    if ((dataTemp[index] & 0x20) > 0)
                    {
                        Protocol.Deserialize(out s0, dataTemp, ref offset);
                        tempSoldierBase.shieldNum = s0;
                    }
                    if ((dataTemp[index] & 0x40) > 0)
                    {
                        Protocol.Deserialize(out s0, dataTemp, ref offset);
                        tempSoldierBase.shieldNumMax = s0;
                    }
                    tempList.Add(tempSoldierBase);
                }  
                // Decoded records are matched to live elements by index, so a team whose counts
                // differ is skipped for this snapshot.
                soldierDictSync[item.Key] = tempList;
                if (soldierDictSync.ContainsKey(item.Key) && item.Value.Count == soldierDictSync[item.Key].Count)
                {
                    for (int i = 0; i < item.Value.Count; i++)
                    {
                        // This check compares the runtime type name exactly, so it matches only
                        // the class named Tower.
                        if (item.Value[i].GetType().ToString().Equals("Tower"))
                        {
                            // A tower with no decoded target faces along +x for Player1 or -x for
                            // Player2, then gets the same 90, 0, 180 rotation used for sprites
                            // elsewhere.
                            if (soldierDictSync[item.Key][i].targetPos.x == 9999 || soldierDictSync[item.Key][i].targetPos.x == 9999)
                            {
                                if (item.Value[i].teamType == TeamType.Player1)
                                {
                                    item.Value[i].spriteAnimator.transform.LookAt(item.Value[i].modelObject.transform.position + new Vector3(100, 0, 0));
                                }else if (item.Value[i].teamType == TeamType.Player2)
                                {
                                    item.Value[i].spriteAnimator.transform.LookAt(item.Value[i].modelObject.transform.position + new Vector3(-100, 0, 0));
                                }
                                item.Value[i].spriteAnimator.transform.Rotate(new Vector3(90, 0, 180));

                            }
                        }
                        // Moves a non-tower 10% of the way toward the decoded position each
                        // snapshot. For example, x 0 toward 100 gives 10, then 19; z is taken from
                        // the decoded value.
                        if (!item.Value[i].GetType().ToString().Equals("Tower") && soldierDictSync[item.Key][i].currentPos != INVALID_POS)
                        {
                            Vector3 vecol = item.Value[i].modelObject.transform.localPosition;
                            item.Value[i].modelObject.transform.localPosition = Vector3.Lerp(new Vector3(vecol.x, vecol.y, soldierDictSync[item.Key][i].currentPos.z), soldierDictSync[item.Key][i].currentPos, 0.1f);
                        }
                        if (soldierDictSync[item.Key][i].targetPos != INVALID_POS)
                        {
                            item.Value[i].targetPos = soldierDictSync[item.Key][i].targetPos;
                        }
                        // Each enabling buff turns on its overlay and lets buffSort move it to a
                        // slot. Each clearing buff turns it off; clearing the shield also zeroes
                        // the shield, takes the decoded maximum, and refreshes the bar if the
                        // value changed.
                        switch ((BuffStatus)(int)soldierDictSync[item.Key][i].currentBuffStatus)
                        {
                            case BuffStatus.ReduceSpeed:
                                if (item.Value[i].reduceSpeedSR != null)
                                {
                                    item.Value[i].reduceSpeedSR.enabled = true;
                                    buffSort(item.Value[i].reduceSpeedSR.gameObject);
                                }
                                break;
                            case BuffStatus.UnReduceSpeed:
                                if (item.Value[i].reduceSpeedSR != null)
                                {
                                    item.Value[i].reduceSpeedSR.enabled = false;
                                }
                                break;
                            case BuffStatus.Poisoning:
                                if (item.Value[i].poisoningSR != null)
                                {
                                    item.Value[i].poisoningSR.enabled = true;
                                    buffSort(item.Value[i].poisoningSR.gameObject);
                                }
                                break;
                            case BuffStatus.UnPoisoning:
                                if (item.Value[i].poisoningSR != null)
                                {
                                    item.Value[i].poisoningSR.enabled = false;
                                }
                                break;
                            case BuffStatus.Bloodthirsty:
                                if (item.Value[i].bloodthirstySR != null)
                                {
                                    item.Value[i].bloodthirstySR.enabled = true;
                                    buffSort(item.Value[i].bloodthirstySR.gameObject);
                                }
                                break;
                            case BuffStatus.UnBloodthirsty:
                                if (item.Value[i].bloodthirstySR != null)
                                {
                                    item.Value[i].bloodthirstySR.enabled = false;
                                }
                                break;
                            case BuffStatus.Blind:
                                if (item.Value[i].blindSR != null)
                                {
                                    item.Value[i].blindSR.enabled = true;
                                    buffSort(item.Value[i].blindSR.gameObject);
                                }
                                break;
                            case BuffStatus.UnBlind:
                                if (item.Value[i].blindSR != null)
                                {
                                    item.Value[i].blindSR.enabled = false;
                                }
                                break;
                            case BuffStatus.Frozen:
                                if (item.Value[i].FrozenSR != null)
                                {
                                    item.Value[i].FrozenSR.enabled = true;
                                    buffSort(item.Value[i].FrozenSR.gameObject);
                                }
                                break;
                            case BuffStatus.UnFrozen:
                                if (item.Value[i].FrozenSR != null)
                                {
                                    item.Value[i].FrozenSR.enabled = false;
                                }
                                break;
                            case BuffStatus.Shield:
                                if (item.Value[i].shieldSR != null)
                                {
                                    item.Value[i].shieldSR.enabled = true;
                                    buffSort(item.Value[i].shieldSR.gameObject);
                                }
                                break;
                            case BuffStatus.UnShield:
                                if (item.Value[i].shieldSR != null)
                                {
                                    item.Value[i].shieldSR.enabled = false;
                                    item.Value[i].elementScript.shieldNum = 0;
                                    item.Value[i].shieldNum = 0;
                                    item.Value[i].shieldNumMax = soldierDictSync[item.Key][i].shieldNumMax;
                                    item.Value[i].elementScript.shieldNumMax = soldierDictSync[item.Key][i].shieldNumMax;

                                    if (item.Value[i].elementScript.shieldNum != item.Value[i].elementScript.preShieldNum)
                                    {
                                        item.Value[i].elementScript.changeBlood();
                                    }
                                    item.Value[i].elementScript.preShieldNum = 0;
                                }
                                break;
                        }
                        // Move only re-aims and animates a non-tower when its integer x differs
                        // from the decoded one. Attack faces the target and plays the sound named
                        // by the element's type. SetUp leaves the attack flag as it was.
                        switch ((SoldierStatus)(int)soldierDictSync[item.Key][i].currentStatus)
                        {
                            case SoldierStatus.Move:
                                if (item.Value[i].spriteAnimator != null)
                                {
                                    if (!item.Value[i].GetType().ToString().Equals("Tower"))
                                    {
                                        if ((int)soldierDictSync[item.Key][i].currentPos.x != (int)item.Value[i].modelObject.transform.localPosition.x)
                                        {
                                            Debug.Log(soldierDictSync[item.Key][i].currentPos + "soldierDictSync [item.Key] [i].currentPos" + item.Value[i].modelObject.transform.localPosition);
                                            Vector3 vecIns = new Vector3(soldierDictSync[item.Key][i].currentPos.x, soldierDictSync[item.Key][i].currentPos.y, item.Value[i].modelObject.transform.localPosition.z);
                                            Vector3 vecPoint = item.Value[i].modelObject.transform.parent.transform.TransformPoint(vecIns);
                                            item.Value[i].spriteAnimator.transform.parent.LookAt(vecPoint);
                                            item.Value[i].spriteAnimator.transform.parent.Rotate(new Vector3(90, 0, 180));
                                            item.Value[i].spriteAnimator.SetBool("aidl", false);
                                            item.Value[i].spriteAnimator.SetBool("move", true);
                                            item.Value[i].spriteAnimator.SetBool("attack", false);
                                            item.Value[i].spriteAnimator.SetBool("setUp", false);
                                        }
                                    }
                                }
                                break;
                            case SoldierStatus.Attack:
                                if (item.Value[i].spriteAnimator != null)
                                {
                                    // targetPos is in the parent's local space, so it is converted
                                    // to a world point before LookAt.
                                    Vector3 vecPoint = item.Value[i].modelObject.transform.parent.transform.TransformPoint(item.Value[i].targetPos);

                                    if (item.Value[i].GetType().ToString().Equals("Tower"))
                                    {
                                        item.Value[i].spriteAnimator.transform.LookAt(vecPoint);
                                        item.Value[i].spriteAnimator.transform.Rotate(new Vector3(90, 0, 180));
                                    }
                                    else
                                    {
                                        item.Value[i].spriteAnimator.transform.parent.LookAt(vecPoint);
                                        item.Value[i].spriteAnimator.transform.parent.Rotate(new Vector3(90, 0, 180));
                                    }

                                    item.Value[i].spriteAnimator.SetBool("move", false);
                                    item.Value[i].spriteAnimator.SetBool("aidl", false);
                                    item.Value[i].spriteAnimator.SetBool("setUp", false);
                                    item.Value[i].spriteAnimator.SetBool("attack", true);

                                    AudioManager.defaultManager.PlayEffect(item.Value[i].GetType().ToString());
                                }
                                break;
                            case SoldierStatus.Aidl:
                                if (item.Value[i].spriteAnimator != null)
                                {
                                    item.Value[i].spriteAnimator.SetBool("move", false);
                                    item.Value[i].spriteAnimator.SetBool("aidl", true);
                                    item.Value[i].spriteAnimator.SetBool("setUp", false);
                                    item.Value[i].spriteAnimator.SetBool("attack", false);
                                }
                                break;
                            case SoldierStatus.SetUp:
                                if (item.Value[i].spriteAnimator != null)
                                {
                                    item.Value[i].spriteAnimator.SetBool("aidl", false);
                                    item.Value[i].spriteAnimator.SetBool("setUp", true);
                                    item.Value[i].spriteAnimator.SetBool("move", false);
                                }
                                break;
                        }
						// Only non-zero health is applied. changeBlood runs only when it differs
						// from preHealth, which is then updated so the next snapshot compares
						// against this one.
						if (soldierDictSync [item.Key] [i].health != 0)
						{
							item.Value[i].elementScript.health = soldierDictSync[item.Key][i].health;
							item.Value[i].health = soldierDictSync[item.Key][i].health;
							if (item.Value[i].elementScript.health != item.Value[i].elementScript.preHealth)
							{
								item.Value[i].elementScript.changeBlood();
							}
							item.Value[i].elementScript.preHealth = item.Value[i].health;
						}
						// A non-zero shield value also carries its maximum, and the bar refreshes
						// only when the value differs from preShieldNum.
						if (soldierDictSync [item.Key] [i].shieldNum != 0)
						{
							item.Value[i].elementScript.shieldNum = soldierDictSync[item.Key][i].shieldNum;
							item.Value[i].shieldNum = soldierDictSync[item.Key][i].shieldNum;
							item.Value[i].shieldNumMax = soldierDictSync[item.Key][i].shieldNumMax;
							item.Value[i].elementScript.shieldNumMax = soldierDictSync[item.Key][i].shieldNumMax;
							if (item.Value[i].elementScript.shieldNum != item.Value[i].elementScript.preShieldNum)
							{
								item.Value[i].elementScript.changeBlood ();
							}
							item.Value[i].elementScript.preShieldNum = item.Value[i].shieldNum;
						}
                      
                    }
                }
                rePlayTime = 0;
            }
        }
    }
                        /// <summary>
                        /// Six icon slots with x increasing left to right. buffSort indexes this
                        /// list by sibling position, so a buff parent with more than six children
                        /// would index past its end.
                        /// </summary>
                        List<Vector3> buffPosList = new List<Vector3> {
            new Vector3(14.8f,0,30),
            new Vector3(27.4f,0,30),

                new Vector3(41f,0,30),

                    new Vector3(54.8f,0,30),
                    new Vector3(69.9f,0,30),

            new Vector3(83.7f,0,30),
        };
    /// <summary>
    /// Packs enabled buff icons to the front. It finds the first sibling that is disabled before
    /// the buff itself, moves that sibling to the position of the next sibling, puts the buff in
    /// that slot and gives it that sibling index.
    /// </summary>
    void buffSort(GameObject buff)
    {
        for (int i = 0; i < buff.transform.parent.childCount; i++)
        {
            // The buff is found by name, so the first sibling with the same name counts as the
            // buff itself. If it is already enabled, which it is after the callers enable it,
            // nothing moves.
            if (buff.gameObject.name.Equals(buff.transform.parent.GetChild(i).gameObject.name))
            {
                if (!buff.transform.parent.GetChild(i).GetComponent<SpriteRenderer>().enabled)
                {
                    if (i < (buff.transform.parent.childCount - 1))
                    {
                        buff.transform.parent.GetChild(i).transform.localPosition = buff.transform.parent.GetChild(i + 1).transform.localPosition;
                    }
                    buff.gameObject.transform.localPosition = buffPosList[i];
                    buff.gameObject.transform.SetSiblingIndex(i);//规定位置
                }

                break;
            }
            // For example, with children A off, B on and C just enabled: at i = 0, A is disabled,
            // so A takes B's position and C goes to slot 0 (14.8, 0, 30) as sibling 0.
            if (!buff.transform.parent.GetChild(i).GetComponent<SpriteRenderer>().enabled)
            {
                if (i < (buff.transform.parent.childCount - 1))
                {
                    buff.transform.parent.GetChild(i).transform.localPosition = buff.transform.parent.GetChild(i + 1).transform.localPosition;
                }
                buff.gameObject.transform.localPosition = buffPosList[i];
                buff.gameObject.transform.SetSiblingIndex(i);
                break;
            }
        }
    }
                          
    /// <summary>
    /// Explodes the home's "Exploder" child. Each time the callback runs, it scales the pit prefab
    /// itself to 0.4 and places a copy at the home's position.
    /// </summary>
    void homeExploder(Element homeItem)
    {
        homeItem.modelObject.transform.FindChild("Exploder").gameObject.GetComponent<Exploder.ExploderObject>().Explode(
                         delegate (float timeMs, Exploder.ExploderObject.ExplosionState state)
                         {
                            
                            GameSceneResourScript.pitGo.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
                            GameObject _pitGo = (GameObject)Instantiate(GameSceneResourScript.pitGo, homeItem.modelObject.transform.position, GameSceneResourScript.pitGo.transform.rotation);
                            }
                     );

    }

}
