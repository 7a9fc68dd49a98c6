using UnityEngine;
using System.Collections.Generic;

// Resources paths (GameObject unless marked Sprite):
//   Game/AIManager                       AIManager (AiManager + BehaviorTree)
//   Game/SoldierDieEffect, Game/FearDieEffect, Game/NatureDieEffect
//   Game/Apocalypse                      apocalypsePrefab (the model of every magic card)
//   Game/Blood                           bloodPrefab
//   Game/Home, Game/Tower                homePrefab, towerPrefab
//   Game/MagicArea                       magicAreaPrefab
//   Game/Obstacle, Game/SagObstacle, Game/Portal, Game/Spawn
//   Game/Pit<mapTypeName>                mapPit[i] for mapTypeName[i] (Game/PitMapType1...); pitGo starts as mapPit[0]
//   Game/BuildingCardPanel, Game/OtherPlayerResourceItem
//   Game/BuildingButtonNormal, Game/BuildingButtonPress, Game/SpeedImage   (Sprite)
//   Game/Card<race><funcType>            CardPrefab(race, funcType), e.g. Game/CardScienceSoldier (also cardScienceSoldierPrefab)
//   Game/Belt<race>                      GetBeltPrefab(race), e.g. Game/BeltFear
//   Game/CountdownNum<n>                 GetCountdownNumSprite(n)   (Sprite)
//   Game/GameType<type>                  GetGameTypePrefab(type), e.g. Game/GameTypeNormal
//   SoldierModel/[Fear/|Nature/]<name2>  soldierModels[name2]: the soldier's network prefab (SoldierCard)
//   SoldierModel/Bullet/Bullet@<name2>, SoldierModel/BeAttackEffect/BeAttackEffect@<name2>,
//   SoldierModel/AttackEffect/AttackEffect@<name2>, SoldierModel/MagicEffect/MagicEffect@<name2>
//                                        a card's CardPrefab fields (loadBullet; towers' bullets sit beside them)

/// <summary>
/// The battle's prefabs and sprites, loaded from Resources during start-up (Loading) and read by
/// the LevelOne code. A missing file leaves its field null; only the battle that needs it fails.
/// </summary>
public static class GameSceneResourScript
{
    const string PATH = "Game/";

    public static GameObject AIManager;
    public static GameObject SoldierDieEffect;
    public static GameObject FearDieEffect;
    public static GameObject NatureDieEffect;
    public static GameObject apocalypsePrefab;
    public static GameObject bloodPrefab;
    public static GameObject homePrefab;
    public static GameObject towerPrefab;
    public static GameObject magicAreaPrefab;
    public static GameObject obstacle;
    public static GameObject sagobstacle;
    public static GameObject portal;
    public static GameObject spawn;
    /// <summary>
    /// The crater of the map type being played; the battle UI sets it from mapPit.
    /// </summary>
    public static GameObject pitGo;
    public static GameObject buildingCardPanelPrefab;
    public static GameObject cardScienceSoldierPrefab;
    public static GameObject ohterPlayerResourceItem;
    public static Sprite buildingButtonNormalSprite;
    public static Sprite buildingButtonPressSprite;
    public static Sprite speedImage;

    /// <summary>
    /// The map types (floor variants). Index i goes with mapPit[i] and with a map file's
    /// SurfacePics[i], so a map has at most this many surface pictures.
    /// </summary>
    public static string[] mapTypeName = new string[] { "MapType1", "MapType2", "MapType3" };
    public static GameObject[] mapPit = new GameObject[mapTypeName.Length];

    /// <summary>
    /// Soldier models by card name2, for every card that is not a magic card. An entry is there
    /// even when its file is missing (null), so the lookups do not throw.
    /// </summary>
    public static Dictionary<string, GameObject> soldierModels = new Dictionary<string, GameObject>();

    /// <summary>
    /// Loads every field. The soldier models need the card table, so GamePlayData must exist.
    /// </summary>
    public static void loadResource()
    {
        AIManager = Load("AIManager");
        SoldierDieEffect = Load("SoldierDieEffect");
        FearDieEffect = Load("FearDieEffect");
        NatureDieEffect = Load("NatureDieEffect");
        apocalypsePrefab = Load("Apocalypse");
        bloodPrefab = Load("Blood");
        homePrefab = Load("Home");
        towerPrefab = Load("Tower");
        magicAreaPrefab = Load("MagicArea");
        obstacle = Load("Obstacle");
        sagobstacle = Load("SagObstacle");
        portal = Load("Portal");
        spawn = Load("Spawn");
        buildingCardPanelPrefab = Load("BuildingCardPanel");
        cardScienceSoldierPrefab = CardPrefab(CardRaceType.Science, CardFuncType.Soldier);
        ohterPlayerResourceItem = Load("OtherPlayerResourceItem");
        buildingButtonNormalSprite = Resources.Load<Sprite>(PATH + "BuildingButtonNormal");
        buildingButtonPressSprite = Resources.Load<Sprite>(PATH + "BuildingButtonPress");
        speedImage = Resources.Load<Sprite>(PATH + "SpeedImage");

        for (int i = 0; i < mapTypeName.Length; i++)
        {
            mapPit[i] = Load("Pit" + mapTypeName[i]);
        }
        pitGo = mapPit[0];

        soldierModels.Clear();
        if (GamePlayData.GetInstance() != null)
        {
            foreach (CardPlayData cpd in GamePlayData.GetInstance().getAllCardData().Values)
            {
                if (cpd.genericData.funcType != CardFuncType.Magic)
                {
                    // The same prefab SoldierCard instantiates over the network.
                    soldierModels[cpd.genericData.name2] = Resources.Load<GameObject>("SoldierModel/" + RaceFolder(cpd.genericData.raceType) + cpd.genericData.name2);
                }
            }
        }
    }

    /// <summary>
    /// Fills each card's CardPrefab with its bullet and effects; a card without one keeps null.
    /// </summary>
    public static void loadBullet(Dictionary<int, CardPlayData> cards)
    {
        foreach (CardPlayData cpd in cards.Values)
        {
            if (cpd.cardPrefab == null)
            {
                continue;
            }
            string name2 = cpd.genericData.name2;
            cpd.cardPrefab.bulletGo = Resources.Load<GameObject>("SoldierModel/Bullet/Bullet@" + name2);
            cpd.cardPrefab.beAttackEffect = Resources.Load<GameObject>("SoldierModel/BeAttackEffect/BeAttackEffect@" + name2);
            cpd.cardPrefab.attackEffect = Resources.Load<GameObject>("SoldierModel/AttackEffect/AttackEffect@" + name2);
            cpd.cardPrefab.magicEffect = Resources.Load<GameObject>("SoldierModel/MagicEffect/MagicEffect@" + name2);
        }
    }

    /// <summary>
    /// The in-game card button of the race and function type.
    /// </summary>
    public static GameObject CardPrefab(CardRaceType raceType, CardFuncType funcType)
    {
        return Load("Card" + raceType + funcType);
    }

    /// <summary>
    /// The conveyor belt of the Wheel mode card bar.
    /// </summary>
    public static GameObject GetBeltPrefab(CardRaceType raceType)
    {
        return Load("Belt" + raceType);
    }

    /// <summary>
    /// The digit of the last-attack countdown.
    /// </summary>
    public static Sprite GetCountdownNumSprite(int num)
    {
        return Resources.Load<Sprite>(PATH + "CountdownNum" + num);
    }

    /// <summary>
    /// The banner that names the game type at the start of a battle.
    /// </summary>
    public static GameObject GetGameTypePrefab(GameType gameType)
    {
        return Load("GameType" + gameType);
    }

    static GameObject Load(string name)
    {
        return Resources.Load<GameObject>(PATH + name);
    }

    /// <summary>
    /// The folder of a race's soldier prefabs, as in SoldierCard.
    /// </summary>
    static string RaceFolder(CardRaceType raceType)
    {
        switch (raceType)
        {
            case CardRaceType.Fear:
                return "Fear/";
            case CardRaceType.Nature:
                return "Nature/";
            default:
                return string.Empty;
        }
    }
}
