/*
 * Builds and drives the in-match HUD. The constructor caches manager references and runs initUI,
 * which finds canvas children by name, picks the map surface sprite, fills both player panels and
 * wires click handlers for surrender, base upgrade, base details and the rule window. Per-frame
 * work comes through update, which eases the gold bar toward the self player's gold ratio and
 * forwards card checks to the card list once initCards has created it. Other public methods run on
 * game events to refresh gold and base levels, health bars, countdown or wave text, emote bubbles,
 * the lag indicator and the settlement. The surface index chosen at startup is kept so
 * showLastAttack can load the matching alternate sprite, and selfPlayer must be assigned from
 * outside before update, changeResource or the upgrade click run.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using DG.Tweening;
using Pathfinding;
using UnityEngine.UI;
using System;

public class GameUIManager1
{
    public Canvas canvas;
    /// <summary>
    /// Starts empty and is replaced in initCards by the self player's own buildingCardList, so both
    /// names then refer to one dictionary object.
    /// </summary>
    Dictionary<int, CardBase> cards = new Dictionary<int, CardBase>();
    /// <summary>
    /// Never assigned in this class; update, changeResource and the upgrade click all read it, so
    /// it must be set before any of them runs.
    /// </summary>
    public Player selfPlayer;
    GameObject miniMap;

    /// <summary>
    /// Refers to the same list object as the soldier manager's left list (set in the constructor),
    /// so additions and removals made there are seen here.
    /// </summary>
    List<Element> leftSoldier;

    List<Element> rightSoldier;

    /// <summary>
    /// Mini-map markers per side; removeMiniMapSoldier deletes by position, so the index a caller
    /// passes must refer to these lists.
    /// </summary>
    List<GameObject> leftMiniMapSoldiers = new List<GameObject>();
    List<GameObject> rightMiniMapSoldiers = new List<GameObject>();

    /// <summary>
    /// Copied from the map manager in the constructor; Vector2 is a value type, so later changes to
    /// the manager's value are not reflected here.
    /// </summary>
    Vector2 mapSize;

    /// <summary>
    /// Width and height of the MiniMap RectTransform's rect, filled by initMiniMap.
    /// </summary>
    Vector2 miniMapSize;

    /// <summary>
    /// The map background SpriteRenderer under the canvas's parent; initUI sets its sprite and
    /// showLastAttack swaps it to the "_0" variant of the same surface.
    /// </summary>
    SpriteRenderer biasmap;

    Text countDownText;
    Text countDownTextInfo;
    Text modelNameText;
    /// <summary>
    /// Top-bar container; initAccounts attaches the surrender click to it, so initCountDown must
    /// assign it first.
    /// </summary>
    GameObject CountDownTime;

    Button back;
    Manager manager;
    MapManager mapManager;
    /// <summary>
    /// Rebuilt by createObstacleTitle as (i, j) grid indices of obstacle tiles; null until that
    /// method runs.
    /// </summary>
    public List<Vector2> obstals;
    GameObject gameUI;
    //UI
    Image imageWhite;
    Text currentGoldNum;
    Button baseButton;
    /// <summary>
    /// Shows the base upgrade price, or the max-level label once the price reaches 9999.
    /// </summary>
    public Text baseGoldText;
    Image baseHealthLeft;
    Image baseHealthRight;
    Image baseResource;
    Text currentBaseLevel;
    Image upgradeBase;
    GameObject dialogBroder;
    Text selfDialogue;
    Text enemyDialogue;
    GameObject surrenderBroder;
    Image baseGoldImage;

    /// <summary>
    /// Reads the manager singletons before initUI because initUI uses mapManager.mapData for the
    /// surface list; cards are not set up here and need a separate initCards call.
    /// </summary>
    public GameUIManager1()
    {
        manager = Manager.getInstance();
        mapManager = manager.mapManager;
        leftSoldier = Manager.getInstance().gameManager.soldierManager.leftSoldierList;
        rightSoldier = Manager.getInstance().gameManager.soldierManager.rightSoldierList;
        mapSize = Manager.getInstance().mapManager.mapSize;
        initUI();
      
    }

    /// <summary>
    /// Creates the card list UI. Until this runs cardLisitUI is null, so useCardJudge,
    /// cardCountDown and checkCanBuyBuild do nothing, while createSpawn has no such check and must
    /// not be called earlier.
    /// </summary>
    public void initCards()
    {
        //创建卡片列表
        cardLisitUI = new CardListUI();
        cardLisitUI.initCardList();
        cards = Manager.getInstance().playerManager.getSelfPlayer().buildingCardList;  
        

    }

    /// <summary>
    /// Call order below matters: initCountDown assigns CountDownTime and modelNameText, which
    /// initAccounts and the tween callback in initRule then use.
    /// </summary>
    void initUI()
    { 
        canvas = ManagerBase<KeepForgotten.SceneManager>.Instance.uiRoot;
        biasmap = canvas.transform.parent.FindChild("MapBG/Biasmap").GetComponent<SpriteRenderer>();
        imageWhite = canvas.transform.FindChild("Image-White").GetComponent<Image>();
        imageWhite.enabled = false;

        // The same index picks both the pit prefab from mapPit and the surface picture name,
        // keeping the two choices paired.
        surfacePice = mapManager.mapData.Map.SurfacePics;

        // Explore takes the surface index from the current star data; other modes pick one at
        // random.
        if (GamePlayData.GetInstance().GetSelectGameMode() == GameMode.Explore)
        {
            StarData starData = GamePlayData.GetInstance().getCurrentStarData();
            Debug.Log(starData.aicardlv+"data.aicardlvdata.aicardlvdata.aicardlvdata.aicardlv");
            GameSceneResourScript.pitGo = GameSceneResourScript.mapPit[starData.mapTypeIndex];
            // The folder name drops the last six characters of the selected map name, e.g. a
            // 10-character name keeps its first 4; a name shorter than six characters makes
            // Substring throw.
            biasmap.sprite = Resources.Load<Sprite>("Map/" + GamePlayData.GetInstance().GetSelectMapName().Substring(0, GamePlayData.GetInstance().GetSelectMapName().Length - 6) + "/" + surfacePice[starData.mapTypeIndex]);
        }
        else
        {
            // Random.Range with ints excludes the upper bound, so with 4 surfaces this is 0 to 3;
            // it is kept in a field so showLastAttack can load the same surface's alternate
            // sprite.
            randomMapIndex = UnityEngine.Random.Range(0, surfacePice.Length);
            GameSceneResourScript.pitGo = GameSceneResourScript.mapPit[randomMapIndex];
            biasmap.sprite = Resources.Load<Sprite>("Map/" + GamePlayData.GetInstance().GetSelectMapName().Substring(0, GamePlayData.GetInstance().GetSelectMapName().Length - 6) + "/" + surfacePice[randomMapIndex]);
        }
        soldierCanvas = canvas.transform.parent.FindChild("SoldierCanvas").gameObject;
        gameUI = canvas.transform.FindChild("GameUI").gameObject;

        // The lag indicator lives under uiRootFrontMain, not this canvas, and stays hidden until
        // showLag.
        imageLag = UIGameController.GetInstance().uiRootFrontMain.transform.FindChild("Image-Lag").GetComponent<Image>();
        imageLagbg = UIGameController.GetInstance().uiRootFrontMain.transform.FindChild("Image-Lagbg").GetComponent<Image>();
        imageLag.enabled = false;
        imageLagbg.enabled = false;

        //获取资源UI
        this.initResource();
        //加载mimimap
        this.initMiniMap();
        //获取血量图片
        this.initBaseHealth();
        //获取base
        this.initBase();
        initCountDown();
        initAccounts();
        this.initRule();

    }

	void initAccounts()
	{
		back = GameUtility.FindDeepChild<Button>(canvas.gameObject,"TempButton");
		// Surrender is offered only while Manager.gameTime is at most 180; later clicks on the
		// countdown box do nothing.
		float surrenderTime = 180f;
		EventTriggerListener.Get(CountDownTime.gameObject).onClick = (go,pos)=>
        {
			if (Manager.getInstance().gameTime <= surrenderTime)
			{
				surrender();
			}
        };

        EventTriggerListener.Get(back.gameObject).onClick =  (go,pos)=>
		{
			// The detector object is looked up by name at click time, and OnCheaterDetected is
			// invoked on its AntiCheatDetectorEvents component.
			UnityEngine.GameObject.Find("Anti-Cheat Toolkit Detectors").GetComponent<AntiCheatDetectorEvents>().OnCheaterDetected(); 
		};

			
	}

    /// <summary>
    /// Sets the scrolling rule announcement for the selected game type, hooks the rule button, then
    /// plays a one-off intro of the game-type prefab.
    /// </summary>
    void initRule()
    {
        RollAnnouncement rollAnnouncement = GameUtility.FindDeepChild<RollAnnouncement>(canvas.gameObject, "Rule");
        AnnouncementData data;
        data = new AnnouncementData();
        data.content =KFConvert.ToRule2(GamePlayData.GetInstance().GetSelectGameType());
        data.type = AnnouncementType.Roll;

        rollAnnouncement.SetAnnouncement(new List<AnnouncementData>() { data });

        ruleBtnGo = GameUtility.FindDeepChild(canvas.gameObject, "Button-Rule").gameObject;
        EventTriggerListener.OnClickAdd(ruleBtnGo, OnRuleClick);

        GameObject go = GameSceneResourScript.GetGameTypePrefab(GamePlayData.GetInstance().GetSelectGameType());
        GameObject typeGo = GameObject.Instantiate(go);
        typeGo.transform.SetParent(canvas.gameObject.transform, false);
        // Starts four screen widths below centre in local units, slides to the canvas centre in
        // one second, then after a one-second pause shrinks to 0.15 and flies to the mode-name
        // text over 0.3 seconds before being destroyed.
        typeGo.transform.localPosition = new Vector2(0, -Screen.width* 4);
        Tweener t = typeGo.transform.DOLocalMove(new Vector3(0,0,0), 1f);
        t.OnComplete(() =>
        {
            var t1 = typeGo.transform.DOScale(0.15f, 0.3f);
            t1.SetDelay(1);
            // DOMove works in world space, so the target is modelNameText's world position;
            // modelNameText is set by initCountDown, which runs before initRule.
            var t3 = typeGo.transform.DOMove(modelNameText.transform.position, 0.3f);
            t3.SetDelay(1);
            t3.OnComplete(() =>
            {
                GameObject.Destroy(typeGo);
            });
        });
    }

    /// <summary>
    /// Plays the button sound, pushes the GameRule window and then fills it through InitGameType
    /// with the selected game type.
    /// </summary>
    void OnRuleClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        GameType type = GamePlayData.GetInstance().GetSelectGameType();
        UIGameController.GetInstance().Push(UIType.GameRule);
        UIWindowManager.GetInstance().GetWindow(UIType.GameRule).GetComponent<GameRule>().InitGameType(type);


    }


    void surrender()
    {
        UIGameController.GetInstance().Push(UIType.Surrender);
    }

    /// <summary>
    /// The countdown Text starts disabled and is enabled by timeCountDown or setTimeMax; the mode
    /// name is written once here.
    /// </summary>
    void initCountDown()
    {
        countDownText = canvas.transform.FindChild("Top/CountDownTime/Text").GetComponent<Text>();
        countDownTextInfo = canvas.transform.FindChild("Top/CountDownTime/Text-Time").GetComponent<Text>();
        modelNameText = canvas.transform.FindChild("Top/CountDownTime/ModeNameText").GetComponent<Text>();
        CountDownTime = canvas.transform.FindChild("Top/CountDownTime").gameObject;
        countDownText.enabled = false;

        modelNameText.text = KFConvert.ToString(GamePlayData.GetInstance().GetSelectGameType());
    }

    /// <summary>
    /// Collects base, dialogue and player-panel widgets, then lays out both panels. The master
    /// client shows itself on the left and the opponent on the right; other clients show themselves
    /// on the right, so sides follow network role rather than local identity.
    /// </summary>
    void initBase()
    {
        this.baseButton = GameUtility.FindDeepChild<Button>(canvas.gameObject, "Base");
        this.baseGoldText = GameUtility.FindDeepChild<Text>(canvas.gameObject, "BaseGoldText");
        this.currentGoldNum = GameUtility.FindDeepChild<Text>(canvas.gameObject, "CurrentGold");
        this.baseResource = GameUtility.FindDeepChild<Image>(canvas.gameObject, "BaseResource");
        this.currentBaseLevel = GameUtility.FindDeepChild<Text>(canvas.gameObject, "BaseLv");
        this.upgradeBase = GameUtility.FindDeepChild<Image>(canvas.gameObject, "BaseGold");

        dialogBroder = canvas.transform.FindChild("DialogBroder").gameObject;
        selfDialogue = GameUtility.FindDeepChild<Text>(canvas.gameObject, "SelfDialogueText");
        enemyDialogue = GameUtility.FindDeepChild<Text>(canvas.gameObject, "EnemyDialogueText");

        leftPlayerName = GameUtility.FindDeepChild<Text>(canvas.gameObject, "leftPlayerName");
        rightPlayerName = GameUtility.FindDeepChild<Text>(canvas.gameObject, "rightPlayerName");
        leftPlayerLevel = GameUtility.FindDeepChild<Text>(canvas.gameObject, "Text-LadderLevelLeft");
        rightPlayerLevel = GameUtility.FindDeepChild<Text>(canvas.gameObject, "Text-LadderLevelRight");
        leftPlayerImage = GameUtility.FindDeepChild<Image>(canvas.gameObject, "Image-IconLeft");
        rightPlayerImage = GameUtility.FindDeepChild<Image>(canvas.gameObject, "Image-IconRight");
        updateText = GameUtility.FindDeepChild<Text>(canvas.gameObject, "updateText");
       
        iconRight = canvas.transform.FindChild("IconRight").gameObject;
        iconLeft = canvas.transform.FindChild("IconLeft").gameObject;
        leftPlayerBg = GameUtility.FindDeepChild<Image>(iconLeft.gameObject, "Image-IconBottom");
        rightPlayerBg = GameUtility.FindDeepChild<Image>(iconRight.gameObject, "Image-IconBottom");


        leftPlayerFrame = GameUtility.FindDeepChild<Image>(iconLeft.gameObject, "Image-IconLeftFrame");
        rightPlayerFrame = GameUtility.FindDeepChild<Image>(iconRight.gameObject, "Image-IconRightFrame");

        rightLadderLevelRight =GameUtility.FindDeepChild<Image>(iconRight.gameObject, "Image-LadderLevelRight");
       

        baseGoldImage = GameUtility.FindDeepChild<Image>(canvas.gameObject, "BaseGoldImage");

        selfDialogueImage = GameUtility.FindDeepChild<Image>(canvas.gameObject, "SelfDialogue");
        enemyDialogueImage = GameUtility.FindDeepChild<Image>(canvas.gameObject, "EnemyDialogue");

        // The crystal icon next to the upgrade price matches the selected card race.
        baseGoldImage.sprite = UIResourceManager.GetInstance().GetCardCrystalSprite(GamePlayData.GetInstance().GetSelectCardRaceType());
        if (PhotonNetwork.isMasterClient)
        {

            leftPlayerName.text = GamePlayData.GetInstance().GetPlayerNickname();
            rightPlayerName.text = JalnoBexManager.defaultManager.enemyPlayerMatch.nickname;
            // Outside Ladder, panels use grade-level icons moved to sibling index 3, with the
            // frame hidden and the plain background shown; the Ladder branch reverses each of
            // these.
            if (GamePlayData.GetInstance().GetSelectGameMode() != GameMode.Ladder)
            {
                leftPlayerImage.sprite = UIResourceManager.GetInstance().GetPlayerGrdLvSpriteByGrdLvLeft(GamePlayData.GetInstance().GetPlayerGrdLv());
				leftPlayerName.text = GamePlayData.GetInstance().GetGradeLvDisByLevel(GamePlayData.GetInstance().GetPlayerGrdLv())+"  "+GamePlayData.GetInstance().GetPlayerNickname();
				leftPlayerImage.transform.SetSiblingIndex(3);
                rightPlayerImage.transform.SetSiblingIndex(3);
                leftPlayerFrame.enabled = false;
                rightPlayerFrame.enabled = false;
                leftPlayerBg.enabled = true;
                rightPlayerBg.enabled = true;

                // In Explore the opponent's icon comes from its race type, converted to a string
                // key; other modes use its grade level and prefix its name with the grade
                // description.
                if (GamePlayData.GetInstance().GetSelectGameMode() == GameMode.Explore)
                {
                    rightPlayerImage.sprite = UIResourceManager.GetInstance().GetLadderIconSprite(KFConvert.IntToString((int)JalnoBexManager.defaultManager.enemyPlayerMatch.raceType));
                    rightPlayerName.text = JalnoBexManager.defaultManager.enemyPlayerMatch.nickname;
                }
                else
                {
					rightPlayerImage.sprite = UIResourceManager.GetInstance().GetPlayerGrdLvSpriteByGrdLvRight(JalnoBexManager.defaultManager.enemyPlayerMatch.grdLv);
					rightPlayerName.text = GamePlayData.GetInstance().GetGradeLvDisByLevel(JalnoBexManager.defaultManager.enemyPlayerMatch.grdLv)+"  "+JalnoBexManager.defaultManager.enemyPlayerMatch.nickname;
                }
                
            }
            else
            {
				// Ladder icons are looked up by ladder level plus 16 for both players.
				leftPlayerImage.sprite = UIResourceManager.GetInstance().GetLadderIconSprite(GamePlayData.GetInstance().GetPlayerLadder() + 16);
                rightPlayerImage.sprite = UIResourceManager.GetInstance().GetLadderIconSprite(JalnoBexManager.defaultManager.enemyPlayerMatch.ladderLevel + 16);

                // Sibling index 0 moves each icon to the start of its parent's child list, so it
                // is drawn before its siblings.
                leftPlayerImage.transform.SetSiblingIndex(0);
                rightPlayerImage.transform.SetSiblingIndex(0);


                leftPlayerFrame.enabled = true;
                rightPlayerFrame.enabled = true;
                leftPlayerBg.enabled = false;
                rightPlayerBg.enabled = false;

                // Icon placement and size depend on the local player's card race, even for the
                // opponent's icon; only the Fear branch also mirrors the left icon with a negative
                // x scale.
                if (GamePlayData.GetInstance().GetSelectCardRaceType() == CardRaceType.Fear)
                {
                    leftPlayerImage.transform.localPosition = new Vector3(-7.2f, 40f, 0f);
                    leftPlayerImage.GetComponent<RectTransform>().sizeDelta = new Vector2(74,62);
                    leftPlayerImage.transform.localScale = new Vector3(-1, 1, 1);
                    rightPlayerImage.transform.localPosition = new Vector3(-40.7f, 53.5f, 0f);
                    rightPlayerImage.GetComponent<RectTransform>().sizeDelta = new Vector2(74, 72);
                }
                else if (GamePlayData.GetInstance().GetSelectCardRaceType() == CardRaceType.Nature)
                {
                    leftPlayerImage.transform.localPosition = new Vector3(-28.4f, 52.1f, 0f);
                    leftPlayerImage.GetComponent<RectTransform>().sizeDelta = new Vector2(74, 62);
                    rightPlayerImage.transform.localPosition = new Vector3(-40f, -115f, 0f);
                    rightPlayerImage.GetComponent<RectTransform>().sizeDelta = new Vector2(74, 72);
                }
                else
                {
                    leftPlayerImage.transform.localPosition = new Vector3(-32f, 65.5f, 0f);
                    leftPlayerImage.GetComponent<RectTransform>().sizeDelta = new Vector2(74, 62);
                    rightPlayerImage.transform.localPosition = new Vector3(-41.5f, 72f, 0f);
                    rightPlayerImage.GetComponent<RectTransform>().sizeDelta = new Vector2(74, 72);
                }
            }

        }
        else
        {
			

            // Non-master client: local player on the right, opponent on the left.
            rightPlayerName.text = GamePlayData.GetInstance().GetPlayerNickname();
            leftPlayerName.text = JalnoBexManager.defaultManager.enemyPlayerMatch.nickname;
            if (GamePlayData.GetInstance().GetSelectGameMode() != GameMode.Ladder)
            {
				leftPlayerImage.sprite = UIResourceManager.GetInstance().GetPlayerGrdLvSpriteByGrdLvLeft(JalnoBexManager.defaultManager.enemyPlayerMatch.grdLv);
				rightPlayerImage.sprite = UIResourceManager.GetInstance().GetPlayerGrdLvSpriteByGrdLvRight(GamePlayData.GetInstance().GetPlayerGrdLv());
				leftPlayerImage.transform.SetSiblingIndex(3);
				rightPlayerImage.transform.SetSiblingIndex(3);
				leftPlayerFrame.enabled = false;
				rightPlayerFrame.enabled = false;
				leftPlayerBg.enabled = true;
				rightPlayerBg.enabled = true;

                // Here Explore replaces only the local right-hand icon with the own race icon and
                // leaves names without grade prefixes; other non-Ladder modes add the grade
                // description to both names.
                if (GamePlayData.GetInstance().GetSelectGameMode() == GameMode.Explore)
                {
                    rightPlayerImage.sprite = UIResourceManager.GetInstance().GetCardRaceIconSprite(GamePlayData.GetInstance().GetSelectCardRaceType());
                }
                else
                {
					leftPlayerName.text = GamePlayData.GetInstance().GetGradeLvDisByLevel(JalnoBexManager.defaultManager.enemyPlayerMatch.grdLv)+"  "+JalnoBexManager.defaultManager.enemyPlayerMatch.nickname;
					rightPlayerName.text = GamePlayData.GetInstance().GetGradeLvDisByLevel(GamePlayData.GetInstance().GetPlayerGrdLv())+"  "+GamePlayData.GetInstance().GetPlayerNickname();
                }
                
            }
            else
            {
                leftPlayerImage.sprite = UIResourceManager.GetInstance().GetLadderIconSprite(JalnoBexManager.defaultManager.enemyPlayerMatch.ladderLevel + 16);
                rightPlayerImage.sprite = UIResourceManager.GetInstance().GetLadderIconSprite(GamePlayData.GetInstance().GetPlayerLadder() + 16);

                leftPlayerImage.transform.SetSiblingIndex(0);
                rightPlayerImage.transform.SetSiblingIndex(0);

                leftPlayerFrame.enabled = true;
                rightPlayerFrame.enabled = true;
                leftPlayerBg.enabled = false;
                rightPlayerBg.enabled = false;

                if (GamePlayData.GetInstance().GetSelectCardRaceType() == CardRaceType.Fear)
                {
                    leftPlayerImage.transform.localPosition = new Vector3(-7.2f, 40f, 0f);
                    leftPlayerImage.GetComponent<RectTransform>().sizeDelta = new Vector2(74, 62);
                    leftPlayerImage.transform.localScale = new Vector3(-1, 1, 1);
                    rightPlayerImage.transform.localPosition = new Vector3(-40.7f, 53.5f, 0f);
                    rightPlayerImage.GetComponent<RectTransform>().sizeDelta = new Vector2(74, 72);
                }
                else if (GamePlayData.GetInstance().GetSelectCardRaceType() == CardRaceType.Nature)
                {
                    leftPlayerImage.transform.localPosition = new Vector3(-28.4f, 52.1f, 0f);
                    leftPlayerImage.GetComponent<RectTransform>().sizeDelta = new Vector2(74, 62);
                    rightPlayerImage.transform.localPosition = new Vector3(-40f, -115f, 0f);
                    rightPlayerImage.GetComponent<RectTransform>().sizeDelta = new Vector2(74, 72);
                }
                else
                {
                    leftPlayerImage.transform.localPosition = new Vector3(-32f, 65.5f, 0f);
                    leftPlayerImage.GetComponent<RectTransform>().sizeDelta = new Vector2(74, 62);
                    rightPlayerImage.transform.localPosition = new Vector3(-41.5f, 72f, 0f);
                    rightPlayerImage.GetComponent<RectTransform>().sizeDelta = new Vector2(74, 72);
                }
            }

        }

        // Sends the upgrade request as Photon event code 2 carrying the self player's id,
        // reliable, with default options; the level itself is not changed here. It is sent only if
        // gold covers the price and baseLv is below maxBaseLv - 1, e.g. with maxBaseLv 5 clicks
        // work up to level 3.
        EventTriggerListener.Get(upgradeBase.gameObject).onClick = (GameObject go, int pos) =>
        {
            if (selfPlayer.gold >= selfPlayer.baseUpdataPrice && selfPlayer.baseLv < selfPlayer.maxBaseLv - 1)
            {
                byte evCode = 2;
                bool reliable = true;
                object[] content = new object[]{Manager.getInstance().playerManager.getSelfPlayer().playerId};
                PhotonNetwork.RaiseEvent(evCode, content, reliable, null);
            }
        };
        //显示base详情
        EventTriggerListener.Get(baseButton.gameObject).onClick = (GameObject go, int pos) =>
        {
            // Opens the base detail border.
            dialogBroder.SetActive(true);
        };

    }

    void initBaseHealth()
    {
        // Player1's bar is the left one and the other team's the right; changeBaseHealth writes
        // their fill.
        this.baseHealthLeft = this.canvas.transform.FindChild("Top/CountDownTime/SelfBaseHealth/Image").GetComponent<Image>();
        this.baseHealthRight = this.canvas.transform.FindChild("Top/CountDownTime/EnemyBaseHealth/Image").GetComponent<Image>();
    }

    void initMiniMap()
    {
        miniMap = GameUtility.FindDeepChild(canvas.gameObject, "MiniMap").gameObject;
		// Size is read once here, from the MiniMap image's RectTransform.
		miniMapSize = new Vector2(miniMap.GetComponent<Image>().GetComponent<RectTransform>().rect.width, miniMap.GetComponent<Image>().GetComponent<RectTransform>().rect.height);
    }

    void initResource()
    {
        // Finds the last-attack banner and the two Explore overlays; the show methods activate
        // them later.
        lastAttack = canvas.gameObject.transform.FindChild("LastAttack").gameObject;
        exploreTimeCountDown = canvas.gameObject.transform.FindChild("ExploreTimeCountDown").gameObject;

        exploreOver = canvas.gameObject.transform.FindChild("ExploreOver").gameObject;
    }

    public void update()
    {
        // Moves the gold bar 0.02 per call toward gold / goldMax, e.g. gold 50 of 100 (target 0.5)
        // from a fill of 0.4 climbs over about five calls. Both checks run in one call, so a step
        // that overshoots is undone at once and the bar settles within 0.02 below the target.
        if (this.baseResource.fillAmount < (float)selfPlayer.gold / (float)selfPlayer.goldMax)
        {
            this.baseResource.fillAmount += 0.02f;
        }
        if (this.baseResource.fillAmount > (float)selfPlayer.gold / (float)selfPlayer.goldMax)
        {
            this.baseResource.fillAmount -= 0.02f;
        }
        this.useCardJudge();
    }

    void useCardJudge()
    {
        // Forwards to the card list only after initCards has created it.
        if (this.cardLisitUI == null)
        {

        }
        else
        {
            this.cardLisitUI.useCardJudge();
        }
    }

    //倒计时显示
    public void cardCountDown()
    {
        // Same guard as useCardJudge: nothing happens before initCards.
        if (this.cardLisitUI == null)
        {

        }
        else
        {
            this.cardLisitUI.cardCountDown();
        }
    }

    public void changeResource()
    {

        // Refreshes the upgrade price, level label and gold counter, then the level label above
        // every home model.
        baseGoldText.text = (JalnoBexManager.defaultManager.baseUpdatePrice + "");

		// Base levels are shown only in DoubleLadder, MapRandom and GuideExplore; other types
		// clear the label.
		if (GamePlayData.GetInstance().GetSelectGameType() == GameType.DoubleLadder || GamePlayData.GetInstance().GetSelectGameType() == GameType.MapRandom || GamePlayData.GetInstance().GetSelectGameType() == GameType.GuideExplore)
        {
            currentBaseLevel.text = "LV" + selfPlayer.currentBaseLevel;
        }
        else
        {
            currentBaseLevel.text = string.Empty;
        }

        if (GamePlayData.GetInstance().GetSelectGameType() == GameType.Wheel)
        {
            // Wheel shows the unlimited-resources text instead of gold/goldMax.
            currentGoldNum.text = "无限资源";
        }
        else
        {
            currentGoldNum.text = selfPlayer.gold + "/" + selfPlayer.goldMax;
        }

       

        // A price of 9999 is treated as fully upgraded: the price text becomes the max-level label
        // and is re-centred, and the upgrade caption and crystal icon are hidden.
        if (JalnoBexManager.defaultManager.baseUpdatePrice == 9999)
        {
            baseGoldText.text = "已满级";
            baseGoldText.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
            updateText.gameObject.SetActive(false);
            baseGoldImage.gameObject.SetActive(false);
        }

        // Homes without a model object are skipped; for the rest the level Text is found again on
        // every call under blood/BaseLvText, and the level is read from the player whose id is the
        // dictionary key.
        foreach (KeyValuePair<int, Home> item in Manager.getInstance().gameManager.homeManager.homeIdDic)
        {
            if (item.Value == null || item.Value.modelObject == null)
            {
                continue;
            }
            item.Value.baseLvText = item.Value.modelObject.transform.FindChild("blood/BaseLvText").GetComponent<Text>();
            if (GamePlayData.GetInstance().GetSelectGameType() == GameType.DoubleLadder || GamePlayData.GetInstance().GetSelectGameType() == GameType.MapRandom || GamePlayData.GetInstance().GetSelectGameType() == GameType.GuideExplore)
            {
                item.Value.baseLvText.text = Manager.getInstance().playerManager.getPlayer(item.Key).currentBaseLevel + "级";
            }
            else
            {
                item.Value.baseLvText.text = string.Empty;
            }

        }
    }

    public void updataMiniMap()
    {
    }

    public void addMiniMapSoldier(Element element)
    {

    }

    public void removeMiniMapSoldier(Element element, int index)
    {
        if (element.teamType == TeamType.Player1)
        {
            // Player1 markers are in the left list and every other team's in the right. The entry
            // is destroyed before RemoveAt because removal shifts later markers down one place; an
            // index outside the list throws.
            UnityEngine.Object.Destroy(leftMiniMapSoldiers[index]);
            leftMiniMapSoldiers.RemoveAt(index);
        }
        else
        {
            UnityEngine.Object.Destroy(rightMiniMapSoldiers[index]);
            rightMiniMapSoldiers.RemoveAt(index);
        }
    }


    public CardListUI cardLisitUI;

    //放置建筑物
    public void checkCanBuyBuild()
    {
        // Same guard as useCardJudge: nothing happens before initCards.
        if (this.cardLisitUI == null)
        {

        }
        else
        {
            this.cardLisitUI.checkCanBuyBuild();
        }
    }
    public void changeBaseHealth(ElementScript home)
    {
        // Writes health / healthMax into the matching bar: Player1 to the left bar, any other team
        // to the right.
        if (home.teamType == TeamType.Player1)
        {
            baseHealthLeft.fillAmount = home.health / home.healthMax;
        }
        else
        {
            baseHealthRight.fillAmount = home.health / home.healthMax;
        }
    }

    public GameObject soldierCanvas;

    private int randomMapIndex;

    private string[] surfacePice;

    public void updataPlayerUI()
    {
    }






    public void timeCountDown(float time)
    {
		// Activates the countdown box and shows the time in yellow rich text. In Defence the same
		// Text is moved and shows the current wave number instead, and the info label is hidden.
		countDownText.transform.parent.gameObject.SetActive(true);

        countDownText.enabled = true;

        countDownText.text = "<color=#FFFF00>" + time + "</color>";

        if (GamePlayData.GetInstance().GetSelectGameType() == GameType.Defence)
        {
            countDownText.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(-18, 16);
            countDownTextInfo.enabled = false;
            countDownText.text = "第" + JalnoBexManager.defaultManager.wave + "波";
        }

    }

    public void setTimeMax()
    {
        countDownText.transform.parent.gameObject.SetActive(true);
        countDownText.enabled = true;
        // Shows the unlimited marker, in yellow, in place of a time.
        countDownText.text = "<color=#FFFF00>" + "无限" + "</color>";
    }

    public void gameOver(GameResult result)
    {
        // Result and mode are stored before the settlement event fires so its listeners can read
        // them; then the main camera's Blur effect is enabled and the manager's gameOver flag set.
        GamePlayData.GetInstance().GameSettlementData.result = result;
        GamePlayData.GetInstance().GameSettlementData.mode = GamePlayData.GetInstance().GetSelectGameMode();
        EventDispatcher.GetInstance().MainEventManager.TriggerEvent("event_settlement_result");
        Camera.main.gameObject.GetComponent<UnityStandardAssets.ImageEffects.Blur>().enabled = true;
        Manager.getInstance().gameOver = true;

    }

    public void createObstacleTitle()
    {
        // Rebuilds obstals from scratch by scanning every node, i over nodeWidth and j over
        // nodeDepth, and storing (i, j) for each non-null obstacle; e.g. an obstacle at
        // mapInfos[2, 5] adds (2, 5).
        obstals = new List<Vector2>();
        for (int i = 0; i < mapManager.nodeWidth; ++i)
        {
            for (int j = 0; j < mapManager.nodeDepth; ++j)
            {
                if (mapManager.mapInfos[i, j].obstacle != null)
                {
                    Vector3 pos = mapManager.tilePosToWorldPos(new Vector2(j, i));
                    obstals.Add(new Vector2(i, j));

                }
            }

        }
    }
    //生成兵营和城堡到卡片列表中
    public void createSpawn()
    {
        // No null check here, so initCards must already have run.
        cardLisitUI.createSpawn();
    }


    public void showLastAttack()
    {
        // Enters the final-attack presentation: shows the banner, plays the game UI's DOTween
        // animation, hides the rule button and flashes the white overlay.
        lastAttack.SetActive(true);
        gameUI.GetComponent<DOTweenAnimation>().DOPlay();
        ruleBtnGo.SetActive(false);
        imageWhite.enabled = true;
        // Fades toward full opacity over 0.25 s after a 0.2 s delay; Yoyo with two loops plays it
        // back out, giving a single flash.
        var t = imageWhite.GetComponent<Image>().DOFade(1, 0.25f);
        t.SetDelay(0.2f);
        t.SetLoops(2, LoopType.Yoyo);

        // Swaps the background to the "_0" variant of the surface chosen in initUI; Explore
        // re-reads the star data, other modes reuse randomMapIndex.
        if (GamePlayData.GetInstance().GetSelectGameMode() == GameMode.Explore)
        {
            StarData starData = GamePlayData.GetInstance().getCurrentStarData();
            GameSceneResourScript.pitGo = GameSceneResourScript.mapPit[starData.mapTypeIndex];
            biasmap.sprite = Resources.Load<Sprite>("Map/" + GamePlayData.GetInstance().GetSelectMapName().Substring(0, GamePlayData.GetInstance().GetSelectMapName().Length - 6) + "/" + surfacePice[starData.mapTypeIndex] + "_0");
        }
        else
        {
            GameSceneResourScript.pitGo = GameSceneResourScript.mapPit[randomMapIndex];
            biasmap.sprite = Resources.Load<Sprite>("Map/" + GamePlayData.GetInstance().GetSelectMapName().Substring(0, GamePlayData.GetInstance().GetSelectMapName().Length - 6) + "/" + surfacePice[randomMapIndex] + "_0");
        }
    }

    public void showSpeed()
    {
        // Reuses the last-attack banner for the speed notice: hides its text child, swaps in
        // speedImage, shows it and shrinks it to zero over 1.5 s.
        lastAttackText = GameUtility.FindDeepChild<Image>(canvas.gameObject, "LastAttackText");
        lastAttackText.gameObject.SetActive(false);
        lastAttack.GetComponent<Image>().sprite = GameSceneResourScript.speedImage;
        lastAttack.SetActive(true);
        lastAttack.GetComponent<Image>().rectTransform.DOScale(0, 1.5f); ;

    }




    public void showExpression(string expression, int teamType)
    {
        // teamType 1 fills the self bubble and 2 the enemy bubble; other values change neither. In
        // Defence the bubbles are moved and the enemy one reset to unit scale.
        switch (teamType)
        {
            case 1:
                selfDialogue.transform.parent.gameObject.SetActive(true);
                selfDialogue.text = expression;
                if (GamePlayData.GetInstance().GetSelectGameType() == GameType.Defence)
                {
                    selfDialogueImage.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(-495, -112);
                }
                break;
            case 2:
                enemyDialogue.transform.parent.gameObject.SetActive(true);
                enemyDialogue.text = expression;
                if (GamePlayData.GetInstance().GetSelectGameType() == GameType.Defence)
                {
                    enemyDialogueImage.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(-490, 255);
                    enemyDialogueImage.transform.localScale = new Vector3(1, 1, 1);
                    enemyDialogue.transform.localScale = new Vector3(1, 1, 1);
                }
                break;
            default: break;
        }
        // The border timer is reset to 3 only when the team matches the local player's team; an
        // expression for another team leaves it unchanged.
        if (teamType == (int)Manager.getInstance().playerManager.getSelfPlayer().teamType)
        {
            dialogBroder.GetComponent<GameDialogBroder>().currentTime = 3;
        }
    }


    public void inviableLastAttackText()
    {
        // Disables the two Image components rather than deactivating their objects, so children
        // and other components stay active.
        lastAttackBg = GameUtility.FindDeepChild<Image>(canvas.gameObject, "LastAttack");
        lastAttackText = GameUtility.FindDeepChild<Image>(canvas.gameObject, "LastAttackText");
        lastAttackBg.enabled = false;
        lastAttackText.enabled = false;
    }
    public void showExploreTimeCountDown()
    {
        exploreTimeCountDown.SetActive(true);
    }
    public void showExploreOver()
    {
        exploreOver.SetActive(true);
    }
    
    public void showLag()
    {
        // Both lag images are toggled together here and in hideLag.
        imageLag.enabled = true;
        imageLagbg.enabled = true;
    }
    public void hideLag()
    {
        imageLag.enabled = false;
        imageLagbg.enabled = false;
    }

    /// <summary>
    /// Set in initRule and hidden by showLastAttack.
    /// </summary>
    GameObject ruleBtnGo;

    Image lastAttackBg;
    Image lastAttackText;

    Image selfDialogueImage;
    Image enemyDialogueImage;

    Image imageLag;
    Image imageLagbg;

    GameObject lastAttack;

    GameObject exploreTimeCountDown;

    GameObject exploreOver;


   
	
	Dictionary<int,CardBase> buildingCardList ;

    Text updateText;

    Text leftPlayerName;
    Text rightPlayerName;
    Text leftPlayerLevel;
    Text rightPlayerLevel;
    Image leftPlayerImage;
    Image rightPlayerImage;

    Image leftPlayerBg;

    Image rightPlayerBg;

    Image leftPlayerFrame;

    Image rightPlayerFrame;
    GameObject iconRight;
    GameObject iconLeft;

    private bool showsurrender;

    Image rightLadderLevelRight;
}
