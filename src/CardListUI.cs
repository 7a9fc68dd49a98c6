/*
 * Builds and drives the bottom card bar of a match, then turns a drag from a card onto the map
 * into a networked "use card" event. initCardList caches the player, map and canvas and builds the
 * bar for the selected game type: a fixed row of cards for most modes, or a moving belt fed by a
 * CardCreatTimer in Wheel mode. While the mouse is held, useCardJudge moves a preview of the card
 * over the map. On release, it checks cooldown, price and the placement tile, then calls useCard,
 * which raises the Photon event. createSpawn must run before any drag, because checkSpawn reads
 * the spawn tables it builds.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using KeepForgotten;
using System;
using DG.Tweening;
using DG.Tweening.Plugins.Core.PathCore;

/// <summary>
/// Plain class that is not a MonoBehaviour: its per-frame methods (cardCountDown, useCardJudge, the
/// belt updates) only run when a caller invokes them.
/// </summary>
public class CardListUI
{
    //种植卡牌列表
    Dictionary<int, CardBase> cards;
    //正在种植的卡牌数据
    Dictionary<int, Image> cardCountDowns;
    /// <summary>
    /// Optional background image per card key; only filled for prefabs that have a "CountDownBg"
    /// child.
    /// </summary>
    Dictionary<int, Image> cardCountDownBgs;
    /// <summary>
    /// Card key to its UI object in the fixed bar; checkCanBuyBuild uses it to shade cards the
    /// player cannot afford.
    /// </summary>
    Dictionary<int, GameObject> cardGos;
    GameObject cardListContent;
    ScrollRect cardListScroll;
    Player selfPlayer;
    Canvas canvas;
    /// <summary>
    /// Key into cards of the card being dragged; showUseCard, checkSpawn and useCard all read it
    /// rather than taking it as a parameter.
    /// </summary>
    int currentCardId;
    int currentCardLevel;
    /// <summary>
    /// Preview object that follows the mouse over the map; null when no drag is in progress, which
    /// is what useCardJudge tests.
    /// </summary>
    GameObject currentCard;
    /// <summary>
    /// UI object of the card that was pressed; in Wheel mode useCard removes and destroys it once
    /// the card is played.
    /// </summary>
    GameObject currnetCardGo;
    MapManager mapManager;
    /// <summary>
    /// Tile coordinates where this player may place soldiers, filled by createSpawn and searched by
    /// checkSpawn.
    /// </summary>
    public List<Vector2> spawns;
    public List<Vector2> enemySpawns;
    /// <summary>
    /// Same tiles as spawns and enemySpawns, keyed as "x-y"; for example tile (3, 7) becomes "3-7".
    /// </summary>
    public Dictionary<string, Vector2> spawnsDic;
    public Dictionary<string, Vector2> enemySpawnsDic;
    /// <summary>
    /// Every tile of the map, used by checkSpawn for cards flagged "isFullMapSpawn".
    /// </summary>
    public Dictionary<string, Vector2> allSpawns;
    /// <summary>
    /// Guide step flags: canGuide turns false once the guide finishes, and useKejiZhiGuang records
    /// that the ImperialGuard step has happened so the MedicVehicle step can close the guide.
    /// </summary>
    private bool canGuide = true;
    private bool useKejiZhiGuang = false;
    /// <summary>
    /// Belt cards in Wheel mode, left to right; a card's list index is its target slot, so removing
    /// one makes every later card slide one slot left.
    /// </summary>
    List<GameObject> cardList = new List<GameObject>();
    /// <summary>
    /// Local UI units per second for both the belt texture and the belt cards; at 120 and a 0.02 s
    /// frame, each moves 2.4 units.
    /// </summary>
    public float beltMoveSpeed = 120f;
    CardCreatTimer cardTimer;
    Transform beltTf;
    /// <summary>
    /// Wrap bounds for the belt texture, set in createType4CardList: it scrolls left to beltPosXEnd
    /// and jumps back toward beltPosXStart.
    /// </summary>
    float beltPosXStart;
    float beltPosXEnd;

    public void initCardList()
    {
        // Must run before any other method, since they all use these cached references.
        selfPlayer = Manager.getInstance().playerManager.getSelfPlayer();
        mapManager = Manager.getInstance().mapManager;
        canvas = ManagerBase<KeepForgotten.SceneManager>.Instance.uiRoot;
        // Shares the player's dictionary instead of copying it, so cooldowns and prices read
        // through cards are the player's live values.
        cards = Manager.getInstance().playerManager.getSelfPlayer().buildingCardList;
        createCardList();
    }

    /// <summary>
    /// Refreshes cooldown overlays: in Wheel mode it zeroes each card's countDownCurrent so belt
    /// cards can always be played; elsewhere it sets each overlay's fill to remaining/total, e.g. 3
    /// of 10 gives 0.3. Nothing changes once isLastAttack is set.
    /// </summary>
    public void cardCountDown()
    {
        if (GamePlayData.GetInstance().GetSelectGameType() == GameType.Wheel)
        {
            if (cards != null)
            {
                foreach (KeyValuePair<int, CardBase> card in cards)
                {
                    if (!Manager.getInstance().isLastAttack)
                    {
                        // Wheel mode builds no cardCountDowns table, so only the data is touched
                        // here.
                        Manager.getInstance().playerManager.getSelfPlayer().buildingCardList[card.Key].countDownCurrent = 0;
                    }
                }
            }
        }
        else
        {
            if (cards != null)
            {
                foreach (KeyValuePair<int, CardBase> card in cards)
                {
                    if (!Manager.getInstance().isLastAttack)
                    {
                        // Every key in cards has an entry in cardCountDowns, because the fixed-bar
                        // builders add one per card.
                        cardCountDowns[card.Key].fillAmount =
                            Manager.getInstance().playerManager.getSelfPlayer().buildingCardList[card.Key].countDownCurrent /
                            Manager.getInstance().playerManager.getSelfPlayer().buildingCardList[card.Key].countDown;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Greys out cards the player cannot pay for, comparing only gold against crystalPrice. Wheel
    /// mode returns at once because its belt cards are not in cardGos.
    /// </summary>
    public void checkCanBuyBuild()
    {
        if (GamePlayData.GetInstance().GetSelectGameType() == GameType.Wheel)
        {
            return;
        }

        foreach (KeyValuePair<int, CardBase> card in cards)
        {
            if (selfPlayer.gold >= card.Value.crystalPrice)
            {
                cardGos[card.Key].transform.FindChild("Shade").gameObject.SetActive(false);
                cardGos[card.Key].gameObject.GetComponent<GameCard>().setWhite();
            }
            else
            {
                cardGos[card.Key].transform.FindChild("Shade").gameObject.SetActive(true);
                cardGos[card.Key].gameObject.GetComponent<GameCard>().setGay();
            }
        }
    }

    /// <summary>
    /// Picks the bar builder by game type: Defence and Wheel have their own, and Normal,
    /// LimitCrystal, MapRandom and any other type share the normal builder.
    /// </summary>
    private void createCardList()
    {
        switch (GamePlayData.GetInstance().GetSelectGameType())
        {
            case GameType.Normal:
                createNomalCardList();
                break;
            case GameType.LimitCrystal:
                createNomalCardList();
                break;
            case GameType.Defence://升级模式
                createDefenceCardList();
                break;
            case GameType.Wheel:
                createType4CardList();
                break;
            case GameType.MapRandom://随机地图
                createNomalCardList();
                break;
            default:
                createNomalCardList();
                break;
        }
    }

    /// <summary>
    /// Pointer-down handler set on each card by the builders; pos is the card key. A drag starts
    /// only when the game is running and not in its last attack, and outside Wheel mode only when
    /// the card is off cooldown and both gold and gas cover its prices.
    /// </summary>
    public void clickCard(GameObject go, int pos)
    {
        if (GamePlayData.GetInstance().GetSelectGameType() == GameType.Wheel)
        {
            if (!Manager.getInstance().isLastAttack
                && Manager.getInstance().gameIsRun)
            {
                // Set before showUseCard, which reads currentCardId to choose the card type.
                currentCardId = pos;
                currentCardLevel = GamePlayData.GetInstance().GetPlayerCardLevel(pos);
                showUseCard(pos);
                // The preview stays hidden until useCardJudge finds a map hit to put it on.
                currentCard.SetActive(false);
                currnetCardGo = go;
            }
            return;
        }
        if (!Manager.getInstance().isLastAttack 
            && Manager.getInstance().gameIsRun 
            && Manager.getInstance().playerManager.getSelfPlayer().buildingCardList[pos].countDownCurrent <= 0
            && selfPlayer.gold >= Manager.getInstance().playerManager.getSelfPlayer().buildingCardList[pos].crystalPrice
            && selfPlayer.gas >= Manager.getInstance().playerManager.getSelfPlayer().buildingCardList[pos].gasPrice)
        {
            currentCardId = pos;
            currentCardLevel = GamePlayData.GetInstance().GetPlayerCardLevel(pos);
            showUseCard(pos);
            currentCard.SetActive(false);
            currnetCardGo = go;
        }
    }

    /// <summary>
    /// Makes the drag preview and shows the matching placement overlay. Soldiers get a flat copy of
    /// their model's sprite; magic cards get an area marker sized to the spell range.
    /// </summary>
    void showUseCard(int cardId)
    {
        switch (selfPlayer.buildingCardList[currentCardId].funcType)
        {
            //选择卡牌类型
            case CardFuncType.Soldier:
                // Level 1 data is read only for the name and the spawn flag in extValue[9];
                // checkSpawn reads the same flag later.
                CardData _card = GamePlayData.GetInstance().GetCardData(currentCardId, 1);
                if (GamePlayData.GetInstance().GetSelectGameType() == GameType.Defence)
                {
                    if (_card.genericData.name2 == "ImperialParatrooper")
                    {
                        // In Defence mode ImperialParatrooper loses the full-map flag, so it falls
                        // back to the player's own spawn tiles; in other modes the flag is set so
                        // it can land on any tile.
                        _card.currentLevelData.extValue[9] = string.Empty;
                    }
                }
                else
                {
                    if (_card.genericData.name2 == "ImperialParatrooper")
                    {
                        _card.currentLevelData.extValue[9] = "isFullMapSpawn";
                    }
                }

                if (_card.currentLevelData.extValue[9].Equals("isFullMapSpawn"))
                {
                    // fullSpawnGo holds markers on every tile and spawnGo only this side's and the
                    // enemy's; useCardJudge hides both on release.
                    mapManager.fullSpawnGo.SetActive(true);
                }
                else
                {
                    mapManager.spawnGo.SetActive(true);
                }
                // Only one preview exists at a time; a new press replaces the old one.
                if (currentCard != null)
                {
                    UnityEngine.GameObject.Destroy(currentCard);
                }
                currentCard = UnityEngine.GameObject.Instantiate(cards[cardId].soldierModel.transform.FindChild("Sprite").GetComponent<SpriteRenderer>().gameObject);
                currentCard.layer = 14;
                // Turned 90 degrees about X so the sprite lies flat on the map, at 0.3 scale.
                currentCard.transform.Rotate(90, 0, 0);
                currentCard.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
                break;
            case CardFuncType.Magic:
                if (currentCard != null)
                {
                    UnityEngine.GameObject.Destroy(currentCard);
                }
                currentCard = UnityEngine.GameObject.Instantiate(GameSceneResourScript.magicAreaPrefab);
                float factor = cards[cardId].range;
                // Scales the area marker to the card range, dividing by 113; a range of 226 gives
                // scale 2.
                float scale = factor / 113;
                currentCard.transform.localScale = new Vector3(scale, scale, scale);
                currentCard.transform.Rotate(90, 0, 0);
                break;
        }

    }

    /// <summary>
    /// Sends the placement to all players as Photon event code 1, sent reliably, with an eight-item
    /// payload: card key, the three map-space coordinates, card level, two constant 1 values and
    /// the sender's playerId. The spawn itself is not done here; it depends on whoever handles
    /// event 1.
    /// </summary>
    void useCard(Vector3 pos)
    {
        byte evCode = 1;
        bool reliable = true;
        object[] eventContent = new object[8] { 
            currentCardId, 
            pos.x, 
            pos.y, 
            pos.z, 
            currentCardLevel, 
            1, 
            1, 
            Manager.getInstance().playerManager.getSelfPlayer().playerId 
        };
        PhotonNetwork.RaiseEvent(evCode, eventContent, reliable, null);

        if (GamePlayData.GetInstance().GetSelectGameType() == GameType.Wheel)
        {
            // Wheel cards are used up: the pressed belt card leaves the list, so later cards slide
            // into its slot, and the count check may resume the timer.
            cardList.Remove(currnetCardGo);
            GameObject.Destroy(currnetCardGo);
            currnetCardGo = null;
            UpdateCardNum();
            //道具消耗计时
            cardTimer.SetBeltEnable(true);
        }

        // Novice guide: after a very short delay, while guide id is 0, playing ImperialGuard
        // points the guide at the first card, and a later MedicVehicle ends the guide for the rest
        // of the match through canGuide.
        if (GamePlayData.GetInstance().IsNeedGuide())
        {
            GameUtility.GetInstance().DelayTime(0.001f, () =>
            {
                if (GamePlayData.GetInstance().GetNoviceGuideId() == 0 && canGuide)
                {
                    if (cards[currentCardId].name2 == "ImperialGuard")
                    {
                        // ClearnAnimation is called both before and after ClearGuideBackAll, as
                        // the code requires.
                        NoviceGuide.instance.ClearnAnimation(true);
                        GamePlayData.GetInstance().ClearGuideBackAll();
                        NoviceGuide.instance.ClearnAnimation(true);
                        NoviceGuide.instance.CreateGuidePanel(
                            canvas.transform, cardListContent.transform,
                            cardListContent.transform.GetChild(0).gameObject,
                            null, false, true, false);
                        GameUtility.GetInstance().DelayTime(0.01f, () =>
                        {
                            NoviceGuide.instance.GameScenesDoAnimation(new Vector3(-110f, 320, 0));
                        });
                        useKejiZhiGuang = true;
                    }
                    else if (cards[currentCardId].name2 == "MedicVehicle")
                    {
                        if (useKejiZhiGuang)
                        {
                            NoviceGuide.instance.ClearnAnimation(false);
                            GamePlayData.GetInstance().ClearGuideBackAll();
                            canGuide = false;
                            UnityEngine.GameObject.Destroy(NoviceGuide.instance.noviceGuidePanel, 0.01f);
                        }
                    }
                }
            });
        }
    }

    void OnDisable()
    {

    }

    /// <summary>
    /// Handles the drag each time it is called. While the left button is held, the preview follows
    /// the map hit and is shown only over a valid tile. On release it removes the preview and
    /// overlays, checks the card is still affordable, and plays it if the tile suits the card type.
    /// </summary>
    public void useCardJudge()
    {
        if (Input.GetMouseButton(0) && currentCard != null)
        {
            Vector2 mouseScreenPos = Input.mousePosition;
            Vector3 mouseWorldPos = Camera.main.ScreenToWorldPoint(new Vector3(mouseScreenPos.x, mouseScreenPos.y, 2));
            Ray ray = Camera.allCameras[0].ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            // Only colliders on "biasmap_layer" count as map hits.
            if (Physics.Raycast(ray, out hit, float.MaxValue, 1 << LayerMask.NameToLayer("biasmap_layer")))
            {
                // Places the preview at the hit point plus 10 on Y and 50 on Z; the release branch
                // uses the same offset for the sent position.
                currentCard.transform.position = new Vector3(hit.point.x, hit.point.y + 10, hit.point.z + 50);
                currentCard.SetActive(true);
            }

            //移动物品的位置
            if (cards[currentCardId].funcType == CardFuncType.Soldier)
            {
                // Soldiers are checked in spawnGo's local space against the tile tables.
                if (checkSpawn(
                    mapManager.spawnGo.transform.InverseTransformPoint(currentCard.transform.position)
                    ))
                {
                    currentCard.SetActive(true);
                }
                else
                {
                    currentCard.SetActive(false);
                }
            }

            if (cards[currentCardId].funcType == CardFuncType.Magic)
            {
                // Magic only needs the point inside the map band, |y| <= astartY in the
                // background's local space; no tile check.
                if (Mathf.Abs(mapManager.bg.transform.InverseTransformPoint(hit.point).y) <= mapManager.astartY)
                {
                    currentCard.SetActive(true);
                }
                else
                {
                    currentCard.SetActive(false);
                }
            }
        }

        //松起鼠标时使用卡牌
        if (Input.GetMouseButtonUp(0) && currentCard != null)
        {
            // Released: overlays and preview go first, whether or not the card ends up being
            // played.
            mapManager.spawnGo.SetActive(false);
            mapManager.fullSpawnGo.SetActive(false);
            Vector2 mouseScreenPos = Input.mousePosition;
            UnityEngine.GameObject.Destroy(currentCard);
            currentCard = null;

            bool canUseCard = false;
            if (GamePlayData.GetInstance().GetSelectGameType() == GameType.Wheel)
            {
                if (!Manager.getInstance().isLastAttack
                    && Manager.getInstance().gameIsRun)
                {
                    canUseCard = true;
                }
            }
            else
            {
                // Checked again on release because gold, gas or cooldown may have changed during
                // the drag.
                if (!Manager.getInstance().isLastAttack 
                    && Manager.getInstance().gameIsRun
                    && Manager.getInstance().playerManager.getSelfPlayer().buildingCardList[currentCardId].countDownCurrent <= 0
                    && selfPlayer.gold >= Manager.getInstance().playerManager.getSelfPlayer().buildingCardList[currentCardId].crystalPrice
                    && selfPlayer.gas >= Manager.getInstance().playerManager.getSelfPlayer().buildingCardList[currentCardId].gasPrice)
                {
                    canUseCard = true;
                }
            }

            if (canUseCard)
            {
                Vector3 pos = new Vector3(mouseScreenPos.x, mouseScreenPos.y, 2);
                Vector3 posWorld = Camera.main.ScreenToWorldPoint(pos);
                Transform baseContent = Manager.getInstance().mapManager.mapCanvas.transform.parent.transform.FindChild("MapBG");
                Vector3 mapPos = baseContent.InverseTransformPoint(posWorld);

                Ray ray = Camera.allCameras[0].ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit, float.MaxValue, 1 << LayerMask.NameToLayer("biasmap_layer")))
                {
                    // Soldier validity uses the hit point shifted 50 on Z, matching where the
                    // preview was drawn.
                    if (checkSpawn(
                        mapManager.spawnGo.transform.InverseTransformPoint(new Vector3(hit.point.x, hit.point.y, hit.point.z + 50))) &&
                        cards[currentCardId].funcType == CardFuncType.Soldier)
                    {
                        // The sent position is in the local space of the "MapBG" sibling of the
                        // map canvas.
                        useCard(
                            baseContent.InverseTransformPoint(new Vector3(hit.point.x, hit.point.y + 10, hit.point.z + 50))
                            );
                    }

                    if (Mathf.Abs(mapManager.spawnGo.transform.InverseTransformPoint(hit.point).y) <= mapManager.astartY
                        && cards[currentCardId].funcType == CardFuncType.Magic)
                    {
                        // Magic cards are tagged with this player's team before sending, on the
                        // shared CardBase.
                        cards[currentCardId].actTeam = Manager.getInstance().playerManager.getSelfPlayer().teamType;
                        useCard(
                            baseContent.InverseTransformPoint(new Vector3(hit.point.x, hit.point.y + 10, hit.point.z + 50))
                            );
                    }
                }
            }
        }
    }

    //检查放卡位置是否在可放置范围
    bool checkSpawn(Vector3 pos)
    {
        if (Mathf.Abs(pos.y) <= mapManager.astartY)
        {
            CardData _card = GamePlayData.GetInstance().GetCardData(currentCardId, 1);
            if (_card.currentLevelData.extValue[9].Equals("isFullMapSpawn"))
            {
                // The world point is converted to a tile and compared coordinate by coordinate.
                Vector2 tilePos = mapManager.worldPosToTilePos(pos);
                foreach (KeyValuePair<string,Vector2> _value in allSpawns)
                {
                    if (_value.Value.x == tilePos.x && _value.Value.y == tilePos.y)
                    {
                        return true;
                    }
                }
            }
            foreach (var _value in spawns)
            {
                if (_value.x == mapManager.worldPosToTilePos(pos).x 
                    && _value.y == mapManager.worldPosToTilePos(pos).y
                    )
                {
                    return true;
                }
            }
        }
        return false;
    }

    //生成可放置区域
    public void createSpawn()
    {
        spawns = new List<Vector2>();
        enemySpawns = new List<Vector2>();
        spawnsDic = new Dictionary<string, Vector2>();
        enemySpawnsDic = new Dictionary<string, Vector2>();
        allSpawns = new Dictionary<string, Vector2>();
        mapManager.spawnGo.SetActive(false);
        // Player1 owns team 1 spawn tiles and sees team 2 as enemy. Any other team owns team 2
        // tiles, and every other tile, even one with no spawn, is listed and marked as enemy.
        if (selfPlayer.teamType == TeamType.Player1)
        {
            for (int i = 0; i < mapManager.nodeWidth; i++)
            {
                for (int j = 0; j < mapManager.nodeDepth; j++)
                {
                    if (mapManager.mapInfos[i, j].spawn != null
                        && mapManager.mapInfos[i, j].spawn.team == 1)
                    {
                        Vector3 worldPosition = mapManager.tilePosToWorldPos(new Vector2(j, i));
                        GameObject newObstacle = (GameObject)GameObject.Instantiate(GameSceneResourScript.spawn,
                            new Vector3(worldPosition.x, worldPosition.y, 0), GameSceneResourScript.obstacle.transform.rotation);
                        newObstacle.transform.SetParent(mapManager.spawnGo.transform, false);
                        spawns.Add(new Vector2(i, j));
                        // Green with alpha 100/255 marks own tiles; the red below uses the same
                        // alpha.
                        Color iniColor = new Color(77f / 255f, 1f, 88f / 255f, 100f / 255f);
                        newObstacle.GetComponent<SpriteRenderer>().color = iniColor;
                    }

                    if (mapManager.mapInfos[i, j].spawn != null
                        && mapManager.mapInfos[i, j].spawn.team == 2)
                    {
                        Vector3 worldPosition = mapManager.tilePosToWorldPos(new Vector2(j, i));
                        GameObject newObstacle = (GameObject)GameObject.Instantiate(GameSceneResourScript.spawn,
                            new Vector3(worldPosition.x, worldPosition.y, 0), GameSceneResourScript.obstacle.transform.rotation);
                        newObstacle.transform.SetParent(mapManager.spawnGo.transform, false);
                        enemySpawns.Add(new Vector2(i, j));
                        Color iniColor = new Color(1f, 0, 0, 100f / 255f);
                        newObstacle.GetComponent<SpriteRenderer>().color = iniColor;
                    }
                }
            }
        }
        else
        {
            for (int i = 0; i < mapManager.nodeWidth; i++)
            {
                for (int j = 0; j < mapManager.nodeDepth; j++)
                {
                    if (mapManager.mapInfos[i, j].spawn != null
                        && mapManager.mapInfos[i, j].spawn.team == 2)
                    {
                        Vector3 worldPosition = mapManager.tilePosToWorldPos(new Vector2(j, i));
                        GameObject newObstacle = (GameObject)GameObject.Instantiate(GameSceneResourScript.spawn,
                            new Vector3(worldPosition.x, worldPosition.y, 0), GameSceneResourScript.obstacle.transform.rotation);
                        newObstacle.transform.SetParent(mapManager.spawnGo.transform, false);
                        Color iniColor = new Color(77f / 255f, 1f, 88f / 255f, 100f / 255f);
                        newObstacle.GetComponent<SpriteRenderer>().color = iniColor;
                        spawns.Add(new Vector2(i, j));
                    }
                    else
                    {
                        Vector3 worldPosition = mapManager.tilePosToWorldPos(new Vector2(j, i));
                        GameObject newObstacle = (GameObject)GameObject.Instantiate(GameSceneResourScript.spawn,
                            new Vector3(worldPosition.x, worldPosition.y, 0), GameSceneResourScript.obstacle.transform.rotation);
                        newObstacle.transform.SetParent(mapManager.spawnGo.transform, false);
                        enemySpawns.Add(new Vector2(i, j));
                        Color iniColor = new Color(1f, 0, 0, 100f / 255f);
                        newObstacle.GetComponent<SpriteRenderer>().color = iniColor;
                    }
                }
            }
        }

        for (int i = 0; i < mapManager.nodeWidth; i++)
        {
            for (int j = 0; j < mapManager.nodeDepth; j++)
            {
                Vector3 worldPosition = mapManager.tilePosToWorldPos(new Vector2(j, i));
                GameObject newObstacle = (GameObject)GameObject.Instantiate(GameSceneResourScript.spawn,
                    new Vector3(worldPosition.x, worldPosition.y, 0), GameSceneResourScript.obstacle.transform.rotation);
                newObstacle.transform.SetParent(mapManager.fullSpawnGo.transform, false);
                Color iniColor = new Color(77f / 255f, 1f, 88f / 255f, 100f / 255f);
                newObstacle.GetComponent<SpriteRenderer>().color = iniColor;
            }
        }

        // Keys are unique because each tile is visited once; Dictionary.Add would throw on a
        // repeat.
        for (int i = 0; i < spawns.Count; i++)
        {
            spawnsDic.Add(spawns[i].x + "-" + spawns[i].y, spawns[i]);
        }
        for (int i = 0; i < enemySpawns.Count; i++)
        {
            enemySpawnsDic.Add(enemySpawns[i].x + "-" + enemySpawns[i].y, enemySpawns[i]);
        }

        // Every tile of the grid, so full-map cards can land anywhere inside the band.
        for (int i = 0; i < mapManager.nodeWidth; i++)
        {
            for (int j = 0; j < mapManager.nodeDepth; j++)
            {
                allSpawns.Add(i + "-" + j, new Vector2(i, j));
            }
        }

    }

    //生成卡片 升级游戏
    void createDefenceCardList()
    {
        cardCountDowns = new Dictionary<int, Image>();
        cardCountDownBgs = new Dictionary<int, Image>();

        cardGos = new Dictionary<int, GameObject>();
        cardListContent = GameUtility.FindDeepChild(canvas.gameObject, "CardListContent").gameObject;
        cardListScroll = GameUtility.FindDeepChild<ScrollRect>(canvas.gameObject, "CardList");

        // Content width is 1000 + (count - 5) * 148 + 254; 8 cards give 1698 and 5 give 1254, so
        // each card past five widens the scroll area.
        cardListContent.GetComponent<RectTransform>().sizeDelta =
            new Vector2(1000 + (cards.Count - 5) * 148 + 254, 400);

        foreach (KeyValuePair<int, CardBase> card in cards)
        {
            GameObject go = UnityEngine.GameObject.Instantiate(GameSceneResourScript
                .CardPrefab(
                GamePlayData.GetInstance().GetSelectCardRaceType(), 
                card.Value.funcType) );
            Image cardFrameImage = GameUtility.FindDeepChild<Image>(go, "bg");
            Text cardLevelText = GameUtility.FindDeepChild<Text>(go, "CardLevelText");
            cardLevelText.text = string.Empty;
            CardData _card = GamePlayData.GetInstance().GetCardData(card.Key, 1);
            cardFrameImage.sprite = UIResourceManager.GetInstance().GetCardFrameSprite(_card.genericData.raceType,_card.genericData.cardQuality);
            cardGos.Add(card.Key, go);

            // A card with no crystal price shows its gas price in the same slot; both branches use
            // the same price icon.
            if(card.Value.crystalPrice == 0)
            {
                go.transform.FindChild("GoldNum/Text").transform.GetComponent<Text>().text = card.Value.gasPrice + string.Empty;
                go.transform.FindChild("GoldNum/GoldImage").GetComponent<Image>().sprite = UIResourceManager.GetInstance().GetCardCrystalSprite(GamePlayData.GetInstance().GetSelectCardRaceType());
            }
            else
            {
                go.transform.FindChild("GoldNum/Text").transform.GetComponent<Text>().text = card.Value.crystalPrice + string.Empty;
                go.transform.FindChild("GoldNum/GoldImage").GetComponent<Image>().sprite = UIResourceManager.GetInstance().GetCardCrystalSprite(GamePlayData.GetInstance().GetSelectCardRaceType());
            }

            go.transform.FindChild("CardImage").transform.GetComponent<Image>().sprite = UIResourceManager.GetInstance().GetCardIconSprite(card.Value.name2);
            cardCountDowns.Add(card.Key, go.transform.FindChild("CountDown").gameObject.GetComponent<Image>());

            Transform cardCountDownBg = go.transform.FindChild("CountDownBg");
            // The background overlay is optional, so cardCountDownBgs may have fewer entries than
            // cards.
            if (cardCountDownBg != null)
            {
                cardCountDownBgs.Add(card.Key, cardCountDownBg.gameObject.GetComponent<Image>());
            }

            EventTriggerListener eventListener = EventTriggerListener.Get(go);
            eventListener.pos = card.Key;
            eventListener.onPointDown = clickCard;
        }

        int i = 0;
        // Cards are laid out in dictionary enumeration order at x = 89 + 163 * i: slot 0 at 89,
        // slot 2 at 415.
        foreach (GameObject go in cardGos.Values)
        {
            go.transform.SetParent(cardListContent.transform, false);
            go.transform.localPosition = new Vector2(89 + 163 * i, -64);
            i++;
        }

        // Logs each card key with its name at error level.
        foreach (int key in cardGos.Keys)
        {
            Debug.LogError(key + "      " + cards[key].name2);
        }
    }

    //生成卡片 普通游戏
    void createNomalCardList()
    {
        cardCountDowns = new Dictionary<int, Image>();
        cardCountDownBgs = new Dictionary<int, Image>();

        cardGos = new Dictionary<int, GameObject>();
        cardListContent = GameUtility.FindDeepChild(canvas.gameObject, "CardListContent").gameObject;
        cardListScroll = GameUtility.FindDeepChild<ScrollRect>(canvas.gameObject, "CardList");
        
        cardListContent.GetComponent<RectTransform>().sizeDelta =
            new Vector2(1000 + (cards.Count - 5) * 148 + 254, 400);

        foreach (KeyValuePair<int, CardBase> card in cards)
        {
            GameObject go = UnityEngine.GameObject.Instantiate(GameSceneResourScript
                .CardPrefab(
                GamePlayData.GetInstance().GetSelectCardRaceType(),
                card.Value.funcType));
            Image cardFrameImage = GameUtility.FindDeepChild<Image>(go, "bg");
            Text cardLevelText = GameUtility.FindDeepChild<Text>(go, "CardLevelText");
            cardLevelText.text = GamePlayData.GetInstance().GetPlayerCardLevel(card.Key) + "级";
            CardData _card = GamePlayData.GetInstance().GetCardData(card.Key, 1);
            cardFrameImage.sprite = UIResourceManager.GetInstance().GetCardFrameSprite(_card.genericData.raceType, _card.genericData.cardQuality);
            cardGos.Add(card.Key, go);

            if (card.Value.crystalPrice == 0)
            {
                go.transform.FindChild("GoldNum/Text").transform.GetComponent<Text>().text = card.Value.gasPrice + string.Empty;
                go.transform.FindChild("GoldNum/GoldImage").GetComponent<Image>().sprite = UIResourceManager.GetInstance().GetCardCrystalSprite(GamePlayData.GetInstance().GetSelectCardRaceType());
            }
            else
            {
                go.transform.FindChild("GoldNum/Text").transform.GetComponent<Text>().text = card.Value.crystalPrice + string.Empty;
                go.transform.FindChild("GoldNum/GoldImage").GetComponent<Image>().sprite = UIResourceManager.GetInstance().GetCardCrystalSprite(GamePlayData.GetInstance().GetSelectCardRaceType());
            }

            go.transform.FindChild("CardImage").transform.GetComponent<Image>().sprite = UIResourceManager.GetInstance().GetCardIconSprite(card.Value.name2);
            cardCountDowns.Add(card.Key, go.transform.FindChild("CountDown").gameObject.GetComponent<Image>());

            Transform cardCountDownBg = go.transform.FindChild("CountDownBg");
            if (cardCountDownBg != null)
            {
                cardCountDownBgs.Add(card.Key, cardCountDownBg.gameObject.GetComponent<Image>());
            }

            EventTriggerListener eventListener = EventTriggerListener.Get(go);
            eventListener.pos = card.Key;
            eventListener.onPointDown = clickCard;        
        }

        int i = 0;
        foreach (GameObject go in cardGos.Values)
        {
            go.transform.SetParent(cardListContent.transform, false);
            go.transform.localPosition = new Vector2(89 + 163 * i, -64);
            i++;
        }

        // Guide start: after a short delay, if guide id is 0 it marks the game scene, points the
        // guide panel at the first card at 1.1 s, and starts its animation at 1.2 s.
        if (GamePlayData.GetInstance().IsNeedGuide())
        {
            GameUtility.GetInstance().DelayTime(0.001f, () =>
            {
                if (GamePlayData.GetInstance().GetNoviceGuideId() == 0)
                {
                    Debug.Log("jinruleyouxi   sdfdf    d");
                    NoviceGuide.isInTheGameScene = true;
                    GameUtility.GetInstance().DelayTime(1.1f, () =>
                    {
                        NoviceGuide.instance.CreateGuidePanel(
                            canvas.transform, cardListContent.transform,
                            cardListContent.transform.GetChild(0).gameObject,
                            null, false, true, false);
                    });
                    GameUtility.GetInstance().DelayTime(1.2f, () =>
                    {
                        NoviceGuide.instance.GameScenesDoAnimation(new Vector3(40f, 320, 0));
                    });
                }
            });
        }
    }


    /// <summary>
    /// Makes one belt card for Wheel mode. It starts in the affordable look: shade off, white,
    /// cooldown fill 0 and no CardImage material. It is not added to cardGos or cardCountDowns, so
    /// the cost and cooldown refreshers never touch it.
    /// </summary>
    GameObject CreateCard(CardBase cardBase)
    {
        GameObject go = UnityEngine.GameObject.Instantiate(GameSceneResourScript
                .CardPrefab(
                GamePlayData.GetInstance().GetSelectCardRaceType(),
                cardBase.funcType));
        Image cardFrameImage = GameUtility.FindDeepChild<Image>(go, "bg");
        Text cardLevelText = GameUtility.FindDeepChild<Text>(go, "CardLevelText");
        cardLevelText.text = GamePlayData.GetInstance().GetPlayerCardLevel(cardBase.cardId) + "级";

        CardData cardData = GamePlayData.GetInstance().GetCardData(cardBase.cardId, 1);
        cardFrameImage.sprite = UIResourceManager.GetInstance()
            .GetCardFrameSprite(cardData.genericData.raceType, cardData.genericData.cardQuality);

        if (cardBase.crystalPrice == 0)
        {
            go.transform.FindChild("GoldNum/Text").transform.GetComponent<Text>().text = cardBase.gasPrice + string.Empty;
            go.transform.FindChild("GoldNum/GoldImage").GetComponent<Image>().sprite = UIResourceManager.GetInstance().GetCardCrystalSprite(GamePlayData.GetInstance().GetSelectCardRaceType());
        }
        else
        {
            go.transform.FindChild("GoldNum/Text").transform.GetComponent<Text>().text = cardBase.crystalPrice + string.Empty;
            go.transform.FindChild("GoldNum/GoldImage").GetComponent<Image>().sprite = UIResourceManager.GetInstance().GetCardCrystalSprite(GamePlayData.GetInstance().GetSelectCardRaceType());
        }

        go.transform.FindChild("CardImage").transform.GetComponent<Image>().sprite = UIResourceManager.GetInstance().GetCardIconSprite(cardBase.name2);

        go.transform.FindChild("Shade").gameObject.SetActive(false);
        go.GetComponent<GameCard>().setWhite();
        go.transform.FindChild("CountDown").gameObject.GetComponent<Image>().fillAmount = 0;

        GameUtility.FindDeepChild<Image>(go, "CardImage").material = null;

        EventTriggerListener eventListener = EventTriggerListener.Get(go);
        // The pointer handler gets cardId, so cardId must match the card's key in cards for
        // clickCard and useCard to find it.
        eventListener.pos = cardBase.cardId;
        eventListener.onPointDown = clickCard;

        return go;
    }

    /// <summary>
    /// Wheel mode bar: a looping belt image inside the content area plus a CardCreatTimer component
    /// that receives this instance and drives card creation and movement.
    /// </summary>
    void createType4CardList()
    {
        cardListContent = GameUtility.FindDeepChild(canvas.gameObject, "CardListContent").gameObject;
        GameObject prefab = GameSceneResourScript.GetBeltPrefab(GamePlayData.GetInstance().GetSelectCardRaceType());
        GameObject beltGo = GameObject.Instantiate(prefab);
        beltTf = beltGo.transform;
        beltTf.SetParent(cardListContent.transform, false);

        var beltSize = GameUtility.GetRectTransformSize(beltTf);
        float beltHalfWidth = beltSize.x * 0.5f;
        float worldAreaWidth = GameUtility.GetRectTransformSize(cardListContent.transform).x;
        // The texture starts one content width to the right and wraps after moving half its own
        // width; with content 1200 and belt 400, the bounds are 1200 and 1000.
        beltPosXStart = worldAreaWidth;
        beltPosXEnd = worldAreaWidth - beltHalfWidth;

        // Belt is centred horizontally and dropped by half the content height.
        beltTf.transform.localPosition = new Vector2(0,
            - GameUtility.GetRectTransformSize(cardListContent.transform).y * 0.5f);

        //开启计时器
        cardTimer = cardListContent.gameObject.AddComponent<CardCreatTimer>();
        cardTimer.StartTimer(this);
    }

    /// <summary>
    /// Keeps at most six belt cards: the timer pauses at six or more and resumes below six.
    /// </summary>
    void UpdateCardNum()
    {
        if (cardList.Count >= 6)
        {
            cardTimer.PauseTimer();
        }
        else
        {
            cardTimer.ResumeTimer();
        }
    }

    /// <summary>
    /// Adds one uniformly random card from cards to the belt, entering at x = 1100 to the right of
    /// the slots. Needs at least one card: with none, Range(0, 0) gives 0 and indexing the empty
    /// list throws.
    /// </summary>
    public void CreateRandCard()
    {
        List<CardBase> randList = new List<CardBase>();
        foreach (var card in cards.Values)
        {
            randList.Add(card);
        }
        int rand = UnityEngine.Random.Range(0, randList.Count);
        CardBase cardBase = randList[rand];

        GameObject go = CreateCard(cardBase);
        go.transform.SetParent(cardListContent.transform, false);
        go.transform.localPosition = new Vector2(1100, -64);
        cardList.Add(go);
        UpdateCardNum();
    }

    /// <summary>
    /// Slides each belt card left by speed times frame time, never past its slot at 89 + 163 *
    /// index, so a new card travels from 1100 down to its slot.
    /// </summary>
    public void UpdateCardPosition()
    {
        int i = 0;
        foreach (var item in cardList)
        {
            float x = Mathf.Max(item.transform.localPosition.x - Time.deltaTime * beltMoveSpeed, 89 + 163 * i);
            item.transform.localPosition = new Vector2(x, item.transform.localPosition.y);
            i++;
        }

        // The sixth card's slot is 89 + 163 * 5 = 904; Mathf.Max clamps to exactly that value, so
        // the equality holds once it arrives and the belt stops.
        if (cardList.Count == 6 && cardList[5].transform.localPosition.x == 89 + 163 * 5)
        {
            cardTimer.SetBeltEnable(false);
        }
    }
    
    /// <summary>
    /// Scrolls the belt texture left and wraps it by the overshoot, so the motion has no visible
    /// jump.
    /// </summary>
    public void UpdateBeltPosition()
    {
        float x = beltTf.transform.localPosition.x - Time.deltaTime * beltMoveSpeed;
        if (x < beltPosXEnd)
        {
            // With start 1200 and end 1000, an x of 997 overshoots by 3 and becomes 1197.
            x = beltPosXStart - (beltPosXEnd - x);
        }
        beltTf.transform.localPosition = new Vector2(x, beltTf.transform.localPosition.y);
    }
}
