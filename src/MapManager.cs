/*
 * Builds a match's tile map from a JSON map file. It sizes and scans a grid pathfinding graph,
 * stores each tile's block data, places hidden obstacle objects, portals and networked gold props,
 * and hands bases and towers to the shared Manager. Tiles are addressed as (row, column) vectors:
 * tilePosToWorldPos turns one into a world point, and worldPosToTilePos maps a point back as
 * (column, row). The constructor runs Start, createMap and createBrode in that order, each using
 * what the previous step found or computed. checkSpawn and checkDefenceSpawn then decide where a
 * card may be placed, and cleanMap undoes the obstacle and prop setup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Pathfinding;
using Pathfinding.RVO;
using KeepForgotten;
using DG.Tweening;

public class MapManager
{
    #region 缺省成员
    /// <summary>
    /// The MapCanvas object under the scene root, found in Start. createMap reaches the MapBG
    /// object through this object's parent, so it must be set first.
    /// </summary>
    private GameObject mapRoot;

    public Canvas mapCanvas;

    /// <summary>
    /// AstarPath component on the scene root; createMap adds and scans its grid graph.
    /// </summary>
    public AstarPath astartPath;

    public Vector2 basePosition;

    private GameObject mapGo;

    

    /// <summary>
    /// The MapBG object found in createMap. The obstacles parent, the spawn and gold-fly anchors,
    /// portals and gold props all sit under it.
    /// </summary>
    public GameObject bg;



    #endregion
    #region 地图数据

    /// <summary>
    /// World extent of the map, taken from the map file's mapsize pair. The tile math centres x on
    /// zero but runs y from -mapSize.y up to zero.
    /// </summary>
    public Vector2 mapSize;

    public Vector2 mapCenter;

    public Vector2 mapleftDown;

    public Vector2 mapleftUp;

    public Vector2 maprightDown;

    public Vector2 maprightUp;

    private Manager mlo;

    /// <summary>
    /// Node array of the scanned grid graph. indexToTileSize reads index i as column i % nodeWidth
    /// and row i / nodeWidth.
    /// </summary>
    public GridNode[] nodes;

    /// <summary>
    /// Edge length of one tile in world units, from the map file; it is also the grid graph's node
    /// size.
    /// </summary>
    public int tileSize;

    /// <summary>
    /// Column and row counts: the map size divided by tileSize and truncated, so any remainder of
    /// the map lies outside the grid.
    /// </summary>
    public int nodeWidth;
    public int nodeDepth;

    /// <summary>
    /// World extent actually covered by the grid, tileSize times the node count; it equals mapSize
    /// only when the map size divides evenly.
    /// </summary>
    public int astartX;
    public int astartY;

    /// <summary>
    /// Per-tile block data indexed [column, row]. Every grid tile gets a MapInfo, including tiles
    /// the map file does not list.
    /// </summary>
    public MapInfo[,] mapInfos;

    /// <summary>
    /// Gold props keyed by their (row, column) tile. createMap fills it only on the Photon master
    /// client.
    /// </summary>
    public Dictionary<Vector2, Prop> props = new Dictionary<Vector2, Prop>();

    /// <summary>
    /// Tile of each team's portal. Dictionary.Add throws if a second portal has the same team.
    /// </summary>
    public Dictionary<TeamType, Vector2> protals = new Dictionary<TeamType, Vector2>();

    #endregion
    public GameObject spawnGo;

    /// <summary>
    /// Empty holder created inactive under bg in createMap.
    /// </summary>
    public GameObject fullSpawnGo;

    GridGraph gridGraph;

    /// <summary>
    /// Parent of every hidden obstacle object; cleanMap destroys its children.
    /// </summary>
    public GameObject obstacles;

    RecastGraph recastGraph;

    /// <summary>
    /// Tiles that hold a hidden obstacle object: the border ring from createBrode plus the type 1
    /// and type 2 obstacle tiles from createMap, all in (row, column) order.
    /// </summary>
    public List<Vector2> obsTilePos = new List<Vector2>();

    public GameObject selfGoldFly;

    public GameObject selfHeadGoldFly;

    public GameObject enemyGoldFly;

    /// <summary>
    /// One false entry per grid node, added in node order by createMap so its indices line up with
    /// nodes.
    /// </summary>
    public List<bool> hasSoldier = new List<bool>();

    public Simulator sim;

    /// <summary>
    /// Parsed map file. Its mapdata table maps column-row keys to block data.
    /// </summary>
    public MapData mapData;

    /// <summary>
    /// Base data of the last base tile met in node order; each later base tile overwrites it.
    /// </summary>
    public MapBlockData.Base mbdBase;

    /// <summary>
    /// The order matters: Start finds the canvas that createMap climbs from, and createBrode needs
    /// the node counts and the obstacles parent that createMap sets.
    /// </summary>
    public MapManager()
    {
        mlo = Manager.getInstance();

        Start();

        createMap();

        createBrode();
        
    }

    /// <summary>
    /// Rings the grid with hidden obstacle objects one tile outside it. Rows -1 and nodeDepth get
    /// one across every column, and columns -1 and nodeWidth one down every row, so the four
    /// diagonal corners are left out. With 16 columns and 9 rows this adds 16 + 16 + 9 + 9 = 50
    /// tiles.
    /// </summary>
    void createBrode()
    {
        for (int i = 0;i < nodeWidth;i++)
        {
            Vector2 pos = new Vector2(-1, i);
            Vector3 worldPos = tilePosToWorldPos(pos);
            GameObject go = (GameObject)GameObject.Instantiate(GameSceneResourScript.obstacle, worldPos, mlo.gameObject.transform.rotation);
            // Turns the prefab 90 degrees about x on top of the Manager's rotation, the same turn
            // every object placed on the map receives.
            go.transform.Rotate(90, 0, 0);
            // With worldPositionStays false, the computed tile point becomes the local position
            // under the obstacles parent.
            go.transform.SetParent(obstacles.transform, false);
            go.transform.gameObject.SetActive(false);
            obsTilePos.Add(pos);
            // The object stays inactive with its sprite and its Cube child switched off; only its
            // tile in obsTilePos is used.
            go.GetComponent<SpriteRenderer>().enabled = false;
            go.transform.FindChild("Cube").gameObject.SetActive(false);
        }
        for (int i = 0; i < nodeWidth; i++)
        {
            Vector2 pos = new Vector2(nodeDepth, i);
            Vector3 worldPos = tilePosToWorldPos(pos);
            GameObject go = (GameObject)GameObject.Instantiate(GameSceneResourScript.obstacle, worldPos, mlo.gameObject.transform.rotation);
            go.transform.Rotate(90, 0, 0);
            go.transform.SetParent(obstacles.transform, false);
            go.transform.gameObject.SetActive(false);
            obsTilePos.Add(pos);
            go.GetComponent<SpriteRenderer>().enabled = false;
            go.transform.FindChild("Cube").gameObject.SetActive(false);
        }
        for (int i = 0; i < nodeDepth; i++)
        {
            Vector2 pos = new Vector2(i, -1);
            Vector3 worldPos = tilePosToWorldPos(pos);
            GameObject go = (GameObject)GameObject.Instantiate(GameSceneResourScript.obstacle, worldPos, mlo.gameObject.transform.rotation);
            go.transform.Rotate(90, 0, 0);
            go.transform.SetParent(obstacles.transform, false);
            go.transform.gameObject.SetActive(false);
            obsTilePos.Add(pos);
            go.GetComponent<SpriteRenderer>().enabled = false;
            go.transform.FindChild("Cube").gameObject.SetActive(false);
        }
        for (int i = 0; i < nodeDepth; i++)
        {
            Vector2 pos = new Vector2(i, nodeWidth);
            Vector3 worldPos = tilePosToWorldPos(pos);
            GameObject go = (GameObject)GameObject.Instantiate(GameSceneResourScript.obstacle, worldPos, mlo.gameObject.transform.rotation);
            go.transform.Rotate(90, 0, 0);
            go.transform.SetParent(obstacles.transform, false);
            go.transform.gameObject.SetActive(false);
            obsTilePos.Add(pos);
            go.GetComponent<SpriteRenderer>().enabled = false;
            go.transform.FindChild("Cube").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 创建地图
    /// </summary>
    void createMap()
    {
        // MapBG is looked up through the MapCanvas parent. If a named child is absent, FindChild
        // returns null and the following .gameObject access throws.
        bg = mapRoot.transform.parent.transform.FindChild("MapBG").gameObject.transform.gameObject;
        obstacles = bg.transform.FindChild("obstacles").gameObject;
        spawnGo = bg.transform.FindChild("Spawn").gameObject;
        selfGoldFly = bg.gameObject.transform.FindChild("SelfGoldFly").gameObject;
        selfHeadGoldFly = bg.gameObject.transform.FindChild("SelfHeadGoldFly").gameObject;
        enemyGoldFly = bg.gameObject.transform.FindChild("enemyGoldFly").gameObject;
        fullSpawnGo = new GameObject("fullSpawnGo");
        fullSpawnGo.transform.SetParent(bg.transform, false);
        fullSpawnGo.SetActive(false);
        // Reads the JSON for the selected map name from the map folder and deserializes it with
        // LitJson.
        string str = JsonUtils.fnLoadFile(GameDataBase.MapPath() + GamePlayData.GetInstance().GetSelectMapName());
        mapData = LitJson.JsonMapper.ToObject<MapData>(str);

        // Takes the local-avoidance simulator from the first RVOSimulator found in the scene.
        sim = (GameObject.FindObjectOfType(typeof(RVOSimulator)) as RVOSimulator).GetSimulator();


        mapSize = new Vector2(mapData.Map.mapsize[0], mapData.Map.mapsize[1]);


        astartPath = ((KeepForgotten.SceneManager)KeepForgotten.SceneManager.Instance).sceneRoot.transform.GetComponent<AstarPath>();
        // A new grid graph is added each time a MapManager is built. It uses eight-way neighbours
        // and one node per tile.
        gridGraph = astartPath.astarData.AddGraph("GridGraph") as GridGraph;
        gridGraph.neighbours = NumNeighbours.Eight;
        tileSize = mapData.Map.tileSize;

        // Example: a mapsize of 1600 by 900 with tileSize 100 gives 16 columns and 9 rows. A width
        // of 1650 would still give 16.
        nodeWidth = (int)(mapData.Map.mapsize[0] / tileSize);

        nodeDepth = (int)(mapData.Map.mapsize[1] / tileSize);
        gridGraph.nodeSize = tileSize;

        gridGraph.center = new Vector3(0, 0, 0);
        gridGraph.Width = nodeWidth;
        gridGraph.Depth = nodeDepth;

        astartX = tileSize * nodeWidth;
        astartY = tileSize * nodeDepth;

        // Recomputes the graph's world size from width, depth and node size before Scan builds the
        // nodes.
        gridGraph.UpdateSizeFromWidthDepth();

        // Scan creates the node array read next. Walkability is then set node by node in the loop
        // below.
        astartPath.Scan();

        nodes = astartPath.astarData.gridGraph.nodes;

        mapInfos = new MapInfo[nodeWidth, nodeDepth];
        // Walks every node in index order. Each node is first made walkable and given an empty
        // MapInfo, then filled from the map file if the file has an entry for its tile.
        for (int i = 0; i < nodes.Length; i++)
        {
            hasSoldier.Add(false);
            Vector2 index = indexToTileSize(i);
            // index is (row, column), so it is read as [index.y, index.x]. Index (2, 3) fills slot
            // [3, 2] and looks up key 3-2.
            mapInfos[(int)index.y, (int)index.x] = new MapInfo();
            astartPath.astarData.gridGraph.nodes[i].Walkable = true;
            if (mapData.Map.mapdata.ContainsKey(String.Format("{0}-{1}", (int)index.y, (int)index.x)))
            {

                MapBlockData mapBlockData = mapData.Map.mapdata[String.Format("{0}-{1}", (int)index.y, (int)index.x)];
                mapInfos[(int)index.y, (int)index.x].obstacle = mapBlockData.obstacle;

                mapInfos[(int)index.y, (int)index.x].baseData = mapBlockData.baseData;
                // A base tile first sets the shared health from the player's level. A team 1 base
                // sets leftPos; any other team sets rightPos. Each base tile rewrites health, so
                // the last base in node order decides it.
                if (mapBlockData.baseData != null)
                {
                    
                    mlo.baseEditor.health = GamePlayData.GetInstance().getPlayerLvInfo(GamePlayData.GetInstance().GetPlayerLevel()).base_hp;

                    mbdBase = mapBlockData.baseData;
                    if (mapBlockData.baseData.baseTeam == 1)
                    {
                        mlo.baseEditor.leftPos = tilePosToWorldPos(indexToTileSize(i));
                    }
                    else
                    {
                        mlo.baseEditor.rightPos = tilePosToWorldPos(indexToTileSize(i));
                        // The entry keyed by GetGdi() replaces that health only while GetGdi() is
                        // not above the dictionary's count.
                        if (GamePlayData.GetInstance().GetGdi() <= GamePlayData.GetInstance().GetGuidesDict().Count)
                        {
                            mlo.baseEditor.health = GamePlayData.GetInstance().GetGuidesDict()[GamePlayData.GetInstance().GetGdi()].BaseHp;
                        }
                    }
                }

                if (mapBlockData.tower != null)
                {
                    // Copies the tower's numbers into a new Tower placed at the tile's world point
                    // with a fixed size of 0.15.
                    Tower iosTower = new Tower();
                    iosTower.priorityClass = (int)mapBlockData.tower.priorityClass;
                    iosTower.hatRange = (float)mapBlockData.tower.hatRange;
                    iosTower.dieCrystal = (int)mapBlockData.tower.dieCrystal;
                    iosTower.attackTime = (float)mapBlockData.tower.attackTime;
                    iosTower.attackAround = (float)mapBlockData.tower.attackAround;
                    iosTower.modelName = mapBlockData.tower.modelName;
                    iosTower.spawnPos = tilePosToWorldPos(indexToTileSize(i));
                    iosTower.Size = 0.15f;
                    iosTower.elementModel = GameSceneResourScript.towerPrefab;
                    // A team 1 tower joins leftTowers as Player1. Any other team joins rightTowers
                    // as Player2 and takes its health and attack from the GetGdi() entry, under
                    // the same count check as the base.
                    if (mapBlockData.tower.towerTeam == 1)
                    {
                        iosTower.teamType = TeamType.Player1;
                        mlo.towerEditor.leftTowers.Add(iosTower);
                    }
                    else
                    {
                        iosTower.teamType = TeamType.Player2;
                        mlo.towerEditor.rightTowers.Add(iosTower);
                        if (GamePlayData.GetInstance().GetGdi() <= GamePlayData.GetInstance().GetGuidesDict().Count)
                        {
                            iosTower.health = GamePlayData.GetInstance().GetGuidesDict()[GamePlayData.GetInstance().GetGdi()].TowerHp;
                            iosTower.attackNum = GamePlayData.GetInstance().GetGuidesDict()[GamePlayData.GetInstance().GetGdi()].TowerAtt;
                        }
                    }
                }

                // Only types 1 and 2 create a hidden obstacle object, are listed in obsTilePos and
                // make the node unwalkable. Any other type is kept in mapInfos only, and the tile
                // stays walkable.
                if (mapBlockData.obstacle != null)
                {
                    if (mapBlockData.obstacle.type == 1)
                    {
                        GameObject go = (GameObject)GameObject.Instantiate(GameSceneResourScript.obstacle, tilePosToWorldPos(index), mlo.gameObject.transform.rotation);
                        go.transform.Rotate(90, 0, 0);
                        go.transform.SetParent(obstacles.transform, false);
                        go.transform.gameObject.SetActive(false);
                        obsTilePos.Add(index);
                        astartPath.astarData.gridGraph.nodes[i].Walkable = false;
                    }
                    else if (mapBlockData.obstacle.type == 2)
                    {
                        GameObject go = (GameObject)GameObject.Instantiate(GameSceneResourScript.sagobstacle, tilePosToWorldPos(index), mlo.gameObject.transform.rotation);
                        go.transform.Rotate(90, 0, 0);
                        go.transform.SetParent(obstacles.transform, false);
                        go.transform.gameObject.SetActive(false);
                        obsTilePos.Add(index);
                        astartPath.astarData.gridGraph.nodes[i].Walkable = false;
                    }
                }
                mapInfos[(int)index.y, (int)index.x].prop = mapBlockData.prop;
                
                // Only the Photon master client creates the prop, as a networked scene object
                // whose instantiation data carries the tile and both parameters. On other clients
                // props stays empty here.
                if (mapBlockData.prop != null && PhotonNetwork.isMasterClient)
                {
                    GameObject lj = PhotonNetwork.InstantiateSceneObject("Map/GoldProp", tilePosToWorldPos(index), mlo.gameObject.transform.rotation, 0, new object[] { index, mapBlockData.prop.parm1, mapBlockData.prop.parm2 });
                    lj.transform.SetParent(bg.transform, false);
                    lj.transform.Rotate(90, 0, 0);
                    Prop pr = lj.GetComponent<Prop>();
                    pr.parm1 = (float)mapBlockData.prop.parm1;
                    pr.parm2 = (float)mapBlockData.prop.parm2;
                    pr.propPos = index;
                    // Each node has its own index, so each tile adds to props at most once and Add
                    // does not meet a repeated key.
                    props.Add(index, pr);
                }
                mapInfos[(int)index.y, (int)index.x].spawn = mapBlockData.spawn;
                mapInfos[(int)index.y, (int)index.x].tower = mapBlockData.tower;
                mapInfos[(int)index.y, (int)index.x].portal = mapBlockData.portal;
                if (mapBlockData.portal != null)
                {
                    // Portals are created locally on every client, unlike props.
                    GameObject pot = (GameObject)GameObject.Instantiate(GameSceneResourScript.portal, tilePosToWorldPos(index), mlo.gameObject.transform.rotation);
                    pot.transform.Rotate(90, 0, 0);
                    pot.transform.SetParent(bg.transform, false);
                    // The portal's team number is cast to TeamType and used as the key.
                    protals.Add((TeamType)mapBlockData.portal.team, index);
                }
            }
        }
    }

    /// <summary>
    /// 清除地图数据
    /// </summary>
    public void cleanMap()
    {
        // Undoes createMap's obstacle setup: every node becomes walkable again, including nodes
        // the map file marked as obstacles.
        for (int i = 0; i < nodes.Length; i++)
        {
            nodes[i].Walkable = true;
        }

        // Destroy takes effect at the end of the frame, so childCount and the child indices stay
        // the same while this loop runs.
        for (int i = 0;i < obstacles.transform.childCount;i++)
        {
            GameObject.Destroy(obstacles.transform.GetChild(i).gameObject);
        }

        // Each prop removes itself through destoryProp. The props dictionary, obsTilePos and
        // mapInfos keep their entries.
        foreach(KeyValuePair<Vector2, Prop> item in props)
        {
            item.Value.destoryProp();
        }
    }


    public void Start()
    {
        // Sets mapRoot and mapCanvas, which createMap needs, from the MapCanvas child of the scene
        // root.
        mapRoot = KeepForgotten.SceneManager.Instance.sceneRoot.transform.FindChild("MapCanvas").transform.gameObject;

        mapCanvas = mapRoot.GetComponent<Canvas>();

        createBase();
    }

    public void createBase()
    {
    }

    public void Update()
    {
    }

    /// <summary>
    /// 获取当前方块在二维
    /// </summary>
    public Vector2 getTilePos(Vector3 pos)
    {
        // Divides the signed offset from pos to the corner (-mapSize.x / 2, -mapSize.y) by
        // tileSize, using world x and z, with no rounding. Example: mapSize (1600, 900), tileSize
        // 100 and pos (-700, 0, -800) give (-1, -1).
        float x = (-mapSize.x / 2 - pos.x) / tileSize;

        float y = ((-mapSize.y) - pos.z) / tileSize;
        return new Vector2(x, y);
    }

    public Vector3 getMapPos(Vector3 pos)
    {
        // Swaps y and z and shifts the new z by half the grid height. astartY / 2 is integer
        // division. Example: astartY 900 and pos (1, 2, 3) give (1, 3, 452).
        return new Vector3(pos.x, pos.z, pos.y + astartY / 2);
    }

    public Vector2 indexToTileSize(int index)
    {
        // Splits a node index into a column (the remainder) and a row (the quotient) and returns
        // them as (row, column). Example: nodeWidth 16 and index 35 give (2, 3).
        int x = (index) % (nodeWidth);
        int y = (index) / (nodeWidth);
        return new Vector2(y, x);
    }

    /// <summary>
    /// 方块坐标转世界坐标
    /// </summary>
    /// <param name="tilePos"></param>
    /// <returns></returns>
    public Vector3 tilePosToWorldPos(Vector2 tilePos)
    {
        // Takes a (row, column) tile and returns its centre. World x comes from the column,
        // measured from -mapSize.x / 2; world y comes from the row, measured from -mapSize.y; z is
        // fixed at -24.6. tileSize / 2 is integer division. Example: mapSize (1600, 900), tileSize
        // 100 and tile (2, 3) give (-450, -650, -24.6).
        Vector3 pos = new Vector3(-mapSize.x / 2 + tilePos.y * tileSize + tileSize / 2, -mapSize.y + tilePos.x * tileSize + tileSize / 2, -24.6f);

        return pos;
    }
    /// <summary>
    /// 世界坐标转方块坐标
    /// </summary>
    public Vector2 worldPosToTilePos(Vector3 pos)
    {
        // Returns (column, row), the reverse of the order tilePosToWorldPos takes. Each axis
        // subtracts one tile from the offset, truncates to int, divides, and adds one when a
        // positive remainder is left. So column c covers x in (-mapSize.x / 2 + c * tileSize,
        // -mapSize.x / 2 + (c + 1) * tileSize]. Example: x -450 gives 250, which becomes 2 and
        // then 3.
        int indexY = (int)(pos.x + mapSize.x / 2 - tileSize) / tileSize;
            if ((int)(pos.x + mapSize.x / 2 - tileSize) % tileSize > 0)
            {
                indexY += 1;
            }

        // The row comes from world y in the same way, measured from -mapSize.y. Example: y -650
        // with the sizes above gives 150, which becomes 1 and then 2.
        int indexX = (int)(pos.y + mapSize.y - tileSize)  / tileSize;
        if ((int)(pos.y + mapSize.y - tileSize) % tileSize > 0)
        {
            indexX += 1;
            }

        Vector2 vector2 = new Vector2(indexY, indexX);
        return vector2;
    }

    /// <summary>
    /// Decides whether a card may be placed at pos. If the card's level 1 data has isFullMapSpawn
    /// in extValue[9], any tile in allSpawns qualifies. Otherwise, or when no such tile matches,
    /// Player1 is checked against spawns and every other team against enemySpawns. A matched tile
    /// is refused if any soldier of any team stands on it or it is in the UI's obstals list; in the
    /// full-map case obstals is skipped in Defence games. No match returns false.
    /// </summary>
    public bool checkSpawn(Vector3 pos, int cardId, TeamType teamType)
    {
        Vector2 vector2 = worldPosToTilePos(pos);

        // Card data is always read at level 1 here, and extValue needs at least ten entries for
        // index 9.
        CardData cd = GamePlayData.GetInstance().GetCardData(cardId, 1);

        if (cd.currentLevelData.extValue[9].Equals("isFullMapSpawn"))
        {
            foreach (KeyValuePair<string, Vector2> item in Manager.getInstance().uiManager.cardLisitUI.allSpawns)
            {
                Vector2 vector = item.Value;
                // Tile values are compared after truncating to int.
                if ((int)vector.x == (int)vector2.x)
                {
                    vector = item.Value;
                    if ((int)vector.y == (int)vector2.y)
                    {
                        foreach (KeyValuePair<TeamType, List<Element>> item1 in Manager.getInstance().gameManager.soldierManager.soldierDic)
                        {
                            foreach (Element item2 in item1.Value)
                            {
                                // Soldiers are placed on tiles from their local position,
                                // converted the same way as pos.
                                Vector2 vt = worldPosToTilePos(item2.modelObject.transform.localPosition);
                                if ((int)vector2.x == (int)vt.x && (int)vector2.y == (int)vt.y)
                                {
                                    return false;
                                }
                            }
                        }
                        if (GamePlayData.GetInstance().GetSelectGameType() != GameType.Defence)
                        {
                            foreach (Vector2 item1 in Manager.getInstance().uiManager.obstals)
                            {
                                if ((int)item1.x == (int)vector2.x && (int)item1.y == (int)vector2.y)
                                {
                                    return false;
                                }
                            }
                        }
                        // The first matching spawn entry decides the result, and later entries are
                        // not examined.
                        return true;
                    }
                }
            }
        }

        if (teamType == TeamType.Player1)
        {
            foreach (Vector2 item in Manager.getInstance().uiManager.cardLisitUI.spawns)
            {
                if ((int)item.x == (int)vector2.x)
                {
                    if ((int)item.y == (int)vector2.y)
                    {
                        foreach (KeyValuePair<TeamType, List<Element>> item1 in Manager.getInstance().gameManager.soldierManager.soldierDic)
                        {
                            foreach (Element item2 in item1.Value)
                            {
                                Vector2 vt = worldPosToTilePos(item2.modelObject.transform.localPosition);
                                if ((int)vector2.x == (int)vt.x && (int)vector2.y == (int)vt.y)                                {
                                    return false;
                                }
                            }
                        }

                        foreach (Vector2 item1 in Manager.getInstance().uiManager.obstals)
                        {
                            if ((int)item1.x == (int)vector2.x && (int)item1.y == (int)vector2.y)
                            {
                                return false;
                            }
                        }
                        return true;
                    }
                }
            }
        }
        else
        {
            foreach (Vector2 item in Manager.getInstance().uiManager.cardLisitUI.enemySpawns)
            {
                if ((int)item.x == (int)vector2.x)
                {
                    if ((int)item.y == (int)vector2.y)
                    {
                        foreach (KeyValuePair<TeamType, List<Element>> item1 in Manager.getInstance().gameManager.soldierManager.soldierDic)
                        {
                            foreach (Element item2 in item1.Value)
                            {
                                Vector2 vt = worldPosToTilePos(item2.modelObject.transform.localPosition);
                                if ((int)vector2.x == (int)vt.x && (int)vector2.y == (int)vt.y)
                                {
                                    return false;
                                }
                            }
                        }
                        foreach (Vector2 item1 in Manager.getInstance().uiManager.obstals)
                        {
                            if ((int)item1.x == (int)vector2.x && (int)item1.y == (int)vector2.y)
                            {
                                return false;
                            }
                        }
                        return true;
                    }
                }
            }
        }

        // Reached when pos lies on none of the spawn tiles checked.
        return false;
    }

    /// <summary>
    /// Runs the same test as checkSpawn with two differences. The full-map case looks up allSpawns
    /// by a column-row key and always checks obstals. The normal case tries spawns and then
    /// enemySpawns whatever teamType is, and skips obstals for spawns only in Defence games.
    /// </summary>
    public bool checkDefenceSpawn(Vector3 pos, int cardId, TeamType teamType)
    {
        Dictionary<string, Vector2> cspawns = Manager.getInstance().uiManager.cardLisitUI.allSpawns;

        Vector2 vector2 = worldPosToTilePos(pos);

        CardData cd = GamePlayData.GetInstance().GetCardData(cardId, 1);

        if (cd.currentLevelData.extValue[9].Equals("isFullMapSpawn"))
        {
            // The key is built from the float tile values. worldPosToTilePos returns whole
            // numbers, so column 3, row 2 gives key 3-2.
            if (cspawns.ContainsKey(String.Format("{0}-{1}",vector2.x, vector2.y)) )
            {
                foreach (KeyValuePair<TeamType, List<Element>> item1 in Manager.getInstance().gameManager.soldierManager.soldierDic)
                {
                    foreach (Element item2 in item1.Value)
                    {
                        Vector2 vt = worldPosToTilePos(item2.modelObject.transform.localPosition);
                        if ((int)vector2.x == (int)vt.x && (int)vector2.y == (int)vt.y)
                        {
                            return false;
                        }
                    }
                }
                foreach (Vector2 item1 in Manager.getInstance().uiManager.obstals)
                {
                    if ((int)item1.x == (int)vector2.x && (int)item1.y == (int)vector2.y)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        // A full-map card whose tile is not in allSpawns also falls through to these lists.
        foreach (Vector2 item in Manager.getInstance().uiManager.cardLisitUI.spawns)
        {
            if ((int)item.x == (int)vector2.x)
            {
                if ((int)item.y == (int)vector2.y)
                {
                    foreach (KeyValuePair<TeamType, List<Element>> item1 in Manager.getInstance().gameManager.soldierManager.soldierDic)
                    {
                        foreach (Element item2 in item1.Value)
                        {
                            Vector2 vt = worldPosToTilePos(item2.modelObject.transform.localPosition);
                            if ((int)vector2.x == (int)vt.x && (int)vector2.y == (int)vt.y)
                            {
                                return false;
                            }
                        }
                    }
                    if (GamePlayData.GetInstance().GetSelectGameType() != GameType.Defence)
                    {
                        foreach (Vector2 item1 in Manager.getInstance().uiManager.obstals)
                        {
                            if ((int)item1.x == (int)vector2.x && (int)item1.y == (int)vector2.y)
                            {
                                return false;
                            }
                        }
                       
                    }
                    return true;
                }
            }
        }

        // Enemy spawn tiles check obstals in every game type.
        foreach (Vector2 item in Manager.getInstance().uiManager.cardLisitUI.enemySpawns)
        {
            if ((int)item.x == (int)vector2.x)
            {
                if ((int)item.y == (int)vector2.y)
                {
                    foreach (KeyValuePair<TeamType, List<Element>> item1 in Manager.getInstance().gameManager.soldierManager.soldierDic)
                    {
                        foreach (Element item2 in item1.Value)
                        {
                            Vector2 vt = worldPosToTilePos(item2.modelObject.transform.localPosition);
                            if ((int)vector2.x == (int)vt.x && (int)vector2.y == (int)vt.y)
                            {
                                return false;
                            }
                        }
                    }
                    foreach (Vector2 item1 in Manager.getInstance().uiManager.obstals)
                    {
                        if ((int)item1.x == (int)vector2.x && (int)item1.y == (int)vector2.y)
                        {
                            return false;
                        }
                    }
                    return true;
                }
            }
        }
        

        // Reached when no listed spawn tile matched pos.
        return false;
    }

    /// <summary>
    /// Block data for one tile, copied from the map file. A field is null when the file's entry
    /// lacks that part, and a tile the file does not list keeps every field null.
    /// </summary>
    public class MapInfo
    {
       
        public MapBlockData.Obstacle obstacle;
        public MapBlockData.Base baseData;
        public MapBlockData.Tower tower;
        public MapBlockData.Prop prop;
        public MapBlockData.Spawn spawn;
        public MapBlockData.Portal portal;

        public class Obstacle
        {
            public int type;
        }
    }
}
