/*
 * Drives the in-game HUD: countdown, gold, per-player rows for both teams, and the building slot
 * buttons with their two popups, a building list and a science panel. The constructor takes
 * players from Manager and runs initUI, which finds elements by path under the scene canvas,
 * records the slot buttons and builds the science grid. The per-player rows are built only by
 * initOtherPlayerResource through the two updata methods, and changeGold needs them first.
 * openBuildingList, the close methods and clickBuildingCard share currentSelectBuild,
 * preSelectBuild and isBuildList to toggle popups and mark slots as built.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GameUIManager
{

    public Canvas canvas;
    Manager manager;

    Text countDownText;
    Text goldText;
    ScrollRect selectBuildingScrollView;
    GameObject selectScience;
    Button closeBuildingListButton;
    /// <summary>
    /// Keys are read as consecutive indices 0 to Count-1, matching positions in
    /// buildingCardButtonList.
    /// </summary>
    Dictionary<int, CardBase> buildingList = new Dictionary<int, CardBase>();
    GameObject buildingCardPrefab;
    List<Button> buildingCardButtonList;
    List<Button> buildingButtonList;
    /// <summary>
    /// One flag per slot, parallel to buildingButtonList. False makes a click on the slot open the
    /// building list; true makes it open the science panel.
    /// </summary>
    List<bool> isBuildList;
    GameObject buildingPanel;

    /// <summary>
    /// Used as the number of cards per page when initScienctScrollRect works out how many pages to
    /// create.
    /// </summary>
    int selectBuildingScrollViewPageNum = 7;
    int currentSelectBuild = -1;
    /// <summary>
    /// Holds the slot whose popup is open, or -1 when none is, so a second click on the same slot
    /// closes the popup instead of reopening it.
    /// </summary>
    int preSelectBuild = -1;
    bool isOpenBuildingList;
    bool isOpenScience;

    int scienceDemolishPageNum = 4;

    /// <summary>
    /// Local copy of the player's gold. changeGold refreshes it, and clickBuildingCard decrements
    /// it before pushing it back through setGold.
    /// </summary>
    long gold = 5000;

    Button scienceCloseButton;
    Button scienceDemolishButton;
    Button selectBuildingDemolishButton;

    public Player selfPlayer;
    public Text gameResult;

    GameObject otherPlayerResource;
    List<GameObject> leftPlayersResource = new List<GameObject>();
    List<GameObject> rightPlayersResource = new List<GameObject>();
    List<GameObject> leftPlayerNameText = new List<GameObject>();
    List<GameObject> rightPlayerNameText = new List<GameObject>();
    List<GameObject> leftPlayerGoldText = new List<GameObject>();
    List<GameObject> rightPlayerGoldText = new List<GameObject>();
    List<GameObject> leftIsCurrent = new List<GameObject>();
    List<GameObject> rightIsCurrent = new List<GameObject>();
    List<Player> leftPlayers;
    List<Player> rightPlayers;
    Text buildingCardPrice;

    public GameUIManager(Manager manager)
    {
        this.manager = manager;
        this.selfPlayer = manager.gameManager.selfPlayer;
        this.leftPlayers = manager.playerManager.leftPlayer;
        this.rightPlayers = manager.playerManager.rightPlayer;
        // initUI calls checkCanBuyBuild, which walks buildingList; it starts empty, so the loop
        // reads nothing from buildingCardButtonList yet.
        initUI();
    }
    /// <summary>
    /// Replaces the list and rebuilds the rows for both teams, not just the left one.
    /// </summary>
    public void updataLeftPlayersInfo(List<Player> leftPlayers)
    {
        this.leftPlayers = leftPlayers;
        initOtherPlayerResource();
    }

    public void updataRightPlayersInfo(List<Player> rightPlayers)
    {
        this.rightPlayers = rightPlayers;
        initOtherPlayerResource();
    }

    void initUI()
    {
        // Every lookup below is an exact path under this canvas; if a path is missing, FindChild
        // yields null and the chained access fails.
        canvas = ManagerBase<KeepForgotten.SceneManager>.Instance.uiRoot;
        countDownText = canvas.transform.FindChild("GameUI/CountDownBg/CountDownText").gameObject.GetComponent<Text>();
        goldText = canvas.transform.FindChild("GameUI/ResourceNum/gold").gameObject.GetComponent<Text>();
        selectBuildingScrollView = canvas.transform.FindChild("GameUI/BuildPannel/SelectBuildingScrollView").gameObject.GetComponent<ScrollRect>();
        buildingPanel = canvas.transform.FindChild("GameUI/BuildPannel/BuildingPanel").gameObject;
        closeBuildingListButton = selectBuildingScrollView.gameObject.transform.FindChild("CloseButton").gameObject.GetComponent<Button>();

        selectScience = canvas.transform.FindChild("GameUI/BuildPannel/SelectScience").gameObject;
        scienceCloseButton = selectScience.transform.FindChild("CloseButton").gameObject.GetComponent<Button>();
        scienceDemolishButton = selectScience.transform.FindChild("RemoveButton").gameObject.GetComponent<Button>();
        gameResult = canvas.transform.FindChild("GameUI/GameResult").gameObject.GetComponent<Text>();

        otherPlayerResource = canvas.transform.FindChild("GameUI/OtherPlayerResource").gameObject;
        initSelectBuildingList();
        initScienctScrollRect();
        checkCanBuyBuild();
    }

    void initOtherPlayerResource()
    {
        leftPlayersResource.Clear();
        rightPlayersResource.Clear();
        GameObject PlayerResourcesLeft = otherPlayerResource.transform.FindChild("BG/LeftTeam").gameObject;
        // Object.Destroy is deferred to the end of the frame, so childCount does not shrink during
        // the loop and every old row is reached.
        for(int i = 0; i < PlayerResourcesLeft.transform.childCount; i++)
        {
            Object.Destroy(PlayerResourcesLeft.transform.GetChild(i).gameObject);
        }
        GameObject PlayerResourcesRight = otherPlayerResource.transform.FindChild("BG/RightTeam").gameObject;
        for (int i = 0; i < PlayerResourcesRight.transform.childCount; i++)
        {
            Object.Destroy(PlayerResourcesRight.transform.GetChild(i).gameObject);
        }
        leftPlayerNameText.Clear();
        leftPlayerGoldText.Clear();
        leftIsCurrent.Clear();
        rightPlayerNameText.Clear();
        rightPlayerGoldText.Clear();
        rightIsCurrent.Clear();

        // Rows are created in list order, so index i in the name, gold and marker lists matches
        // leftPlayers[i].
        foreach (Player player in leftPlayers)
        {

            GameObject playerResource = Object.Instantiate(GameSceneResourScript.ohterPlayerResourceItem);
            playerResource.transform.SetParent(PlayerResourcesLeft.transform, false);
            GameObject playerName = playerResource.transform.FindChild("PlayerName").gameObject;
            leftPlayerNameText.Add(playerName);
            GameObject playerGold = playerResource.transform.FindChild("GoldNum").gameObject;
            leftPlayerGoldText.Add(playerGold);
            GameObject isCurrentPlayer = playerResource.transform.FindChild("isCurrentPlayer").gameObject;
            leftIsCurrent.Add(isCurrentPlayer);
            leftPlayersResource.Add(playerResource);
        }
        foreach (Player player in rightPlayers)
        {
            GameObject playerResource = Object.Instantiate(GameSceneResourScript.ohterPlayerResourceItem);
            playerResource.transform.SetParent(PlayerResourcesRight.transform, false);
            GameObject playerName = playerResource.transform.FindChild("PlayerName").gameObject;
            rightPlayerNameText.Add(playerName);
            GameObject playerGold = playerResource.transform.FindChild("GoldNum").gameObject;
            rightPlayerGoldText.Add(playerGold);
            GameObject isCurrentPlayer = playerResource.transform.FindChild("isCurrentPlayer").gameObject;
            rightIsCurrent.Add(isCurrentPlayer);
            rightPlayersResource.Add(playerResource);
        }
    }

    void initScienctScrollRect()
    {
        GameObject horizontalGridPanelPrefab = GameSceneResourScript.buildingCardPanelPrefab;
        GameObject content = selectScience.transform.FindChild("Viewport/BuildingListSelectPanel").gameObject;
        buildingCardPrefab = GameSceneResourScript.cardScienceSoldierPrefab;

        int horizontalPageNum = 0;
        // Ceiling division: with 4 cards and 7 per page, 4 % 7 is 4, so the result is 4 / 7 + 1 =
        // 1 page, and the content becomes 619 wide.
        if (scienceDemolishPageNum % selectBuildingScrollViewPageNum == 0)
        {
            horizontalPageNum = scienceDemolishPageNum / selectBuildingScrollViewPageNum;
        }
        else
        {
            horizontalPageNum = scienceDemolishPageNum / selectBuildingScrollViewPageNum + 1;
        }

        content.GetComponent<RectTransform>().sizeDelta = new Vector2(horizontalPageNum * 619, 448);
        for (int i = 0; i < horizontalPageNum; i++)
        {
            GameObject horizontalGridPanel = Object.Instantiate(horizontalGridPanelPrefab);
            horizontalGridPanel.transform.SetParent(content.transform, false);
            // Each page is filled with scienceDemolishPageNum cards, which is 4 here.
            for (int j = 0; j < scienceDemolishPageNum; j++)
            {
                Button cardItem = Object.Instantiate(buildingCardPrefab).GetComponent<Button>();
                cardItem.transform.SetParent(horizontalGridPanel.transform, false);
            }
        }
    }

    public void clickScienceClose(GameObject go,int pos)
    {
        closeScience(pos);
    }

    public void changeCountDown(int num)
    {
        // num is put between fixed prefix and suffix labels without any clamping.
        countDownText.text = "下一次出兵:" + (num) + "秒";
    }

    public void changeGold()
    {
        gold = selfPlayer.gold;

        goldText.text = selfPlayer.gold + "";

        // Indexes the row lists by player position, so initOtherPlayerResource must already have
        // run for the current player lists.
        for(int i=0; i < leftPlayers.Count; i++)
        {
            leftPlayerNameText[i].GetComponent<Text>().text = leftPlayers[i].playerId + "";
            leftPlayerGoldText[i].GetComponent<Text>().text = "" + leftPlayers[i].gold + "";
        }

        for (int i = 0; i < rightPlayers.Count; i++)
        {
            rightPlayerNameText[i].GetComponent<Text>().text = rightPlayers[i].playerId + "";
            rightPlayerGoldText[i].GetComponent<Text>().text = "" + rightPlayers[i].gold + "";
        }

        checkCanBuyBuild();
    }

    public void openBuildingList(GameObject go,int pos)
    {
        // A second click on the open slot closes its popup, chosen by isBuildList. For example,
        // with slot 2's building list open, clicking slot 2 calls closeBuildingList,
        // preSelectBuild becomes -1, and the next click on slot 2 opens it again.
        if (preSelectBuild == pos)
        {
            if (isBuildList[pos] == true)
            {
                closeScience(pos);
            }
            else
            {
                closeBuildingList(pos);
            }
        }
        else
        {
            currentSelectBuild = pos;
            // Only the clicked slot gets the pressed sprite; SetNativeSize resizes each button to
            // its new sprite.
            for(int i = 0; i < buildingButtonList.Count; i++)
            {
                if (i == pos)
                {
                    buildingButtonList[i].image.sprite = GameSceneResourScript.buildingButtonPressSprite;
                    buildingButtonList[i].image.SetNativeSize();
                }
                else
                {
                    buildingButtonList[i].image.sprite = GameSceneResourScript.buildingButtonNormalSprite;
                    buildingButtonList[i].image.SetNativeSize();
                }
            }
            if (isBuildList[pos] == false)
            {
                selectBuildingScrollView.gameObject.SetActive(true);
                // Tweens the popup's scale to 1 over half a second. The close methods shrink it to
                // 0 but leave it active, so reopening relies on this tween.
                var sequence = selectBuildingScrollView.gameObject.GetComponent<Image>().rectTransform.DOScale(1f, 0.5f);
            }
            else
            {
                selectScience.SetActive(true);
                var sequence = selectScience.gameObject.GetComponent<Image>().rectTransform.DOScale(1f, 0.5f);
            }
            preSelectBuild = currentSelectBuild;
        }
    }

    public void checkCanBuyBuild()
    {

        // An affordable entry gets a fully transparent shade; an unaffordable one gets a gray
        // shade at 0.8 alpha. For example, with 5000 gold, a price of 6000 is shaded.
        for (int i = 0; i < buildingList.Count; i++)
        {
            if (gold >= buildingList[i].crystalPrice)
            {
                buildingCardButtonList[i].transform.FindChild("Shade").gameObject.GetComponent<Image>().color = new Color(0,0,0,0);
            }
            else
            {
                buildingCardButtonList[i].transform.FindChild("Shade").gameObject.GetComponent<Image>().color = new Color(0.8f,0.8f,0.8f,0.8f);
            }

        }
    }

    public void clickCloseBuildingList(GameObject go,int pos)
    {
        closeBuildingList(pos);
    }

    void closeBuildingList(int pos)
    {
        // With preSelectBuild at -1, the next click on any slot goes through the opening branch of
        // openBuildingList.
        preSelectBuild = -1;

        var sequence = selectBuildingScrollView.gameObject.GetComponent<Image>().rectTransform.DOScale(0, 0.5f);
        sequence.OnComplete(() => { });

        // The pos argument is not used; the button restored to its normal sprite is the one at
        // currentSelectBuild.
        buildingButtonList[currentSelectBuild].image.sprite = GameSceneResourScript.buildingButtonNormalSprite;
        buildingButtonList[currentSelectBuild].image.SetNativeSize();
    }

    void closeScience(int pos)
    {
        preSelectBuild = -1;

        // Same steps as closeBuildingList, applied to the science panel.
        var sequence = selectScience.gameObject.GetComponent<Image>().rectTransform.DOScale(0, 0.5f);
        sequence.OnComplete(() => { });

        buildingButtonList[currentSelectBuild].image.sprite = GameSceneResourScript.buildingButtonNormalSprite;
        buildingButtonList[currentSelectBuild].image.SetNativeSize();
    }

    void initSelectBuildingList()
    {
       
        // One slot per child of BuildingPanel, in child order, each starting unbuilt.
        isBuildList = new List<bool>();
        buildingButtonList = new List<Button>();
        for (int i = 0; i < buildingPanel.transform.childCount; i++)
        {
            Button cardItem = buildingPanel.transform.GetChild(i).gameObject.GetComponent<Button>();
            buildingButtonList.Add(cardItem);
            isBuildList.Add(false);
        }
    }

    /// <summary>
    /// Buys only when gold covers crystalPrice; otherwise nothing changes. For example, 5000 gold
    /// and a price of 1200 leave 3800. The slot's Image overlay is then shown, the list closes, and
    /// the slot flips to built, so its next click opens the science panel.
    /// </summary>
    public void clickBuildingCard(GameObject go,int pos)
    {
        if (gold >= buildingList[pos].crystalPrice)
        {
            gold -= buildingList[pos].crystalPrice;
            manager.gameManager.setGold(gold);
            buildingButtonList[currentSelectBuild].transform.FindChild("Image").transform.gameObject.SetActive(true);

            closeBuildingList(pos);
            Debug.Log(currentSelectBuild);
            isBuildList[currentSelectBuild] = true;
        }
    }

    public void gameOver(TeamType lostTeamType)
    {
        if (selfPlayer.teamType == lostTeamType)
        {
            gameResult.text = "你输了";
        }
        else {
            gameResult.text = "你赢了";
        }
        gameResult.gameObject.SetActive(true);
        // A timeScale of 0 stops Time.deltaTime-driven timers, such as the auto-hide in the dialog
        // scripts, until it is restored.
        Time.timeScale = 0;
    }

    /// <summary>
    /// Shows the given string in the result text without changing timeScale, unlike gameOver.
    /// </summary>
    public void setSeeee(string team)
    {
        gameResult.gameObject.SetActive(true);
        gameResult.text = team;
    }

    /// <summary>
    /// The same index lights the marker on both teams. For example, index 0 marks the first left
    /// row and the first right row, and an index past both lists clears every marker.
    /// </summary>
    public void setCurrentPlayer(int index)
    {
        for(int i = 0; i < leftIsCurrent.Count; i++)
        {
            if (index == i)
            {
                leftIsCurrent[i].SetActive(true);
            }
            else
            {
                leftIsCurrent[i].SetActive(false);
            }
        }

        for (int i = 0; i < rightIsCurrent.Count; i++)
        {
            if (index == i)
            {
                rightIsCurrent[i].SetActive(true);
            }
            else
            {
                rightIsCurrent[i].SetActive(false);
            }
        }
    }



}
