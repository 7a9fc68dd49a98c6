/*
 * Central loader for UI assets, held as a lazily created singleton. Most getters build a Resources
 * path from fixed text plus an enum name, number or string argument, and return either the loaded
 * prefab or the sprite of its SpriteRenderer, loading again on each call. LoadUIResources must run
 * first: it fills the explore fields that the explore getters return and builds the card cache
 * that GetCardGo, RecycleAllCard and GetAllCardGo read. That cache maps each card ID to one live
 * card object, parked under a container that survives scene loads and moved back there by
 * RecycleCard.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIResourceManager
{
    /// <summary>
    /// These explore sprites and prefabs stay null until loadExporeResource runs, so their getters
    /// return null if called earlier.
    /// </summary>
    private Sprite exploreStarBorderUnselect;
    private Sprite exploreStarBorderselect;
    private Sprite exploreStarBroderSuccess;

    private GameObject exploreStarDifficultyUnselect;
    private GameObject exploreStarDifficultyselect;

    private Sprite exploreStarAttackSuccess;
    private Sprite exploreStarAttack;

    /// <summary>
    /// Shared instance handed out by GetInstance, created on the first request and never replaced.
    /// </summary>
    private static UIResourceManager urmIst = null;

    /// <summary>
    /// One card object per card ID, filled by InstantiateAllCard and extended by GetCardGo; it is
    /// null until InstantiateAllCard first runs.
    /// </summary>
    private Dictionary<int, GameObject> cardGoDic;

    /// <summary>
    /// Parent for parked cards, created as "CardContainer" on the first card build if unset, and
    /// the target of RecycleCard.
    /// </summary>
    public Transform cardContainerTF;

    /// <summary>
    /// Every call after the first returns the same object, so the card cache and explore fields are
    /// shared by all callers.
    /// </summary>
    public static UIResourceManager GetInstance()
    {
        if (urmIst == null)
        {
            urmIst = new UIResourceManager();
        }

        return urmIst;
    }

    public void LoadUIResources()
    {
        // Cards are built before the explore assets, and both steps overwrite earlier results, so
        // calling this again rebuilds every card object.
        InstantiateAllCard();
        loadExporeResource();
    }

    private void loadExporeResource()
    {
        // Each load takes the sprite off the prefab's SpriteRenderer; a missing path makes
        // Resources.Load return null and the chained GetComponent throw, which stops the loads
        // after it. The two difficulty entries are kept as prefabs, not sprites.
        exploreStarBorderUnselect = Resources.Load<GameObject>("UIInterface/Explore/Explore-Border-unselect").GetComponent<SpriteRenderer>().sprite;
        exploreStarDifficultyUnselect = Resources.Load<GameObject>("UIInterface/Explore/difficulty-star-unselect");
        exploreStarDifficultyselect = Resources.Load<GameObject>("UIInterface/Explore/difficulty-star-select");
        exploreStarBorderselect = Resources.Load<GameObject>("UIInterface/Explore/Explore-Border-select").GetComponent<SpriteRenderer>().sprite;
        exploreStarBroderSuccess = Resources.Load<GameObject>("UIInterface/Explore/639").GetComponent <SpriteRenderer>().sprite;
        exploreStarAttackSuccess = Resources.Load<GameObject>("UIInterface/Explore/exploreStarAttackSuccess").GetComponent<SpriteRenderer>().sprite;
        exploreStarAttack = Resources.Load<GameObject>("UIInterface/Explore/exploreStarAttack").GetComponent<SpriteRenderer>().sprite;
    }

    public Sprite getExporeStarBorderUnSelect()
    {
        return exploreStarBorderUnselect;
    }

    public Sprite getExporeStarBorderSelect()
    {
        return exploreStarBorderselect;
    }

    public Sprite getExporeStarBorderSuccess()
    {
        return exploreStarBroderSuccess;
    }

    public GameObject getExporeStarDiffcultyUnselect()
    {
        return exploreStarDifficultyUnselect;
    }

    public GameObject getExporeStarDiffcultyselect()
    {
        return exploreStarDifficultyselect;
    }

    public Sprite getExploreStarAttackSuccess()
    {
        return exploreStarAttackSuccess;
    }

    public Sprite getExploreStarAttack()
    {
        return exploreStarAttack;
    }

    public void UnloadUIResources()
    {
    }

    //加载窗口面板预制件
    public GameObject GetUIWindowPanelPrefab()
    {
        // UIWindowManager.GetWindow uses this prefab as the wrapper panel for every window.
        return Resources.Load<GameObject>("UIInterface/Common/UIWindowPanel");
    }

    public Sprite GetMapTypeSprite(string mapTypeName)
    {
        // mapTypeName is appended directly to the Explore folder, so it must match an asset name
        // there.
        Sprite sp =  Resources.Load<GameObject>("UIInterface/Explore/" + mapTypeName).GetComponent<SpriteRenderer>().sprite;
        return sp;
    }
    public Material GetUIGrayMaterail()
    {
        return Resources.Load<Material>("shade/GrayscaleMaterialBg");
    }

    public GameObject GetLoadingOnceGo()
    {
        return Resources.Load<GameObject>("Loading/LoadingOnce");
    }

    /// <summary>
    /// Rebuilds the card cache from scratch: it destroys the old card objects, makes sure a
    /// container exists, then instantiates the card prefab once per ID returned for all races and
    /// functions, initialises it with that ID and parents it under the container.
    /// </summary>
    void InstantiateAllCard()
    {
        if (cardGoDic == null)
        {
            cardGoDic = new Dictionary<int, GameObject>();
        }

        foreach (KeyValuePair<int, GameObject> kvp in cardGoDic)
        {
            // Destroy takes effect at the end of the frame, while the dictionary is cleared at
            // once, so the old objects are no longer reachable through the cache.
            MonoBehaviour.Destroy(kvp.Value);
        }
        cardGoDic.Clear();

        if (cardContainerTF == null)
        {
            GameObject newGo = new GameObject();
            newGo.name = "CardContainer";
            // DontDestroyOnLoad keeps the container, and with it every parked card, alive across
            // scene changes.
            MonoBehaviour.DontDestroyOnLoad(newGo);
            cardContainerTF = newGo.transform;
        }

        GameObject cardPrefab = UIResourceManager.GetInstance().GetCardPrefab();
        // IDs in this list must be unique: Dictionary.Add throws on a repeated key, which would
        // end the loop with the remaining cards unbuilt.
        List<int> allCardIDList = GamePlayData.GetInstance().GetAllCardIDList(CardRaceType.All, CardFuncType.All);
        foreach (int id in allCardIDList)
        {
            GameObject cardGo = MonoBehaviour.Instantiate(cardPrefab);
            cardGo.name = "Card";
            cardGo.transform.GetComponent<Card>().Init(id);
            // With worldPositionStays false the card keeps its prefab-local layout instead of its
            // world position.
            cardGo.transform.SetParent(cardContainerTF, false);
            cardGoDic.Add(id, cardGo);
        }
    }
    /// <summary>
    /// Returns the cached card for cardID, building and caching one when the ID was not in the list
    /// used at load time. InstantiateAllCard must have run, since the cache is null before that. A
    /// card built here stays outside cardContainerTF until RecycleCard is called on it.
    /// </summary>
    public GameObject GetCardGo(int cardID)
    {
        GameObject cardPrefabGo = UIResourceManager.GetInstance().GetCardPrefab();

        if (!cardGoDic.ContainsKey(cardID))
        {
            GameObject cardGo = MonoBehaviour.Instantiate(cardPrefabGo);
            cardGo.name = "Card";
            cardGo.transform.GetComponent<Card>().Init(cardID);
            cardGoDic.Add(cardID, cardGo);
        }

        return cardGoDic[cardID];
    }

    // 回收战场中的卡牌
    public void RecycleAllCard()
    {
        // Every cached card goes back under the container, whether it is in play or not;
        // RecycleCard never changes the dictionary, so iterating its values here is allowed.
        foreach (GameObject cardGo in cardGoDic.Values)
        {
            RecycleCard(cardGo);
        }
    }

    //回收卡牌，设置父容器
    public void RecycleCard(GameObject card)
    {
        // Does nothing when the card is null or no container exists yet; otherwise it resets both
        // Card flags to false and re-parents with local layout kept.
        if (card != null && cardContainerTF != null)
        {
            card.GetComponent<Card>().isInthePocket = false;
            card.GetComponent<Card>().isChangeParent = false;
            card.transform.SetParent(cardContainerTF, false);
        }
    }

    public Dictionary<int, GameObject> GetAllCardGo()
    {
        // Returns the live cache, not a copy, so a caller's changes alter what GetCardGo and
        // RecycleAllCard see.
        return cardGoDic;
    }

    public GameObject GetWindowPrefab(UIType type)
    {
        // UIResourceDefines turns the window type into the prefab path; UIWindowManager.GetWindow
        // instantiates the result.
        string path = UIResourceDefines.GetUIPrefabPath(type);
        GameObject windowPrefab = Resources.Load<GameObject>(path);
        return windowPrefab;
    }

    public Sprite GetCardIconSprite(string basename)
    {
        GameObject go = Resources.Load<GameObject>("UIInterface/CardIcons/" + basename );
        // GetCardIconSprite is the only getter here that tolerates a missing asset, returning null
        // instead of throwing, so its callers must handle a null sprite.
        if ( go == null)
        {
            return null;
        }
        return go.GetComponent<SpriteRenderer>().sprite;
    }

    public Sprite GetCardFrameSprite(CardRaceType crt, CardQuality cq)
    {
        // The race and quality enum names are joined with no separator after "Frame";
        // GetSupplyCardFrameSprite builds the same name in the Supply folder.
        return Resources.Load<GameObject>("UIInterface/CardIcons/Frame" + crt.ToString() + cq.ToString()).GetComponent<SpriteRenderer>().sprite;
    }

    public GameObject GetCardPrefab()
    {
        return Resources.Load<GameObject>("UIInterface/CardBag/Card");
    }

    public Sprite GetCardCrystalSprite(CardRaceType crt)
    {
        return Resources.Load<GameObject>("UIInterface/CardBag/Crystal" + crt.ToString()).GetComponent<SpriteRenderer>().sprite;
    }

    public GameObject GetPointPrefab()
    {
        return Resources.Load<GameObject>("UIInterface/CardBag/Point");
    }

    public Sprite GetPointSelectSprite()
    {
        return Resources.Load<GameObject>("UIInterface/CardBag/PointSelect").GetComponent<SpriteRenderer>().sprite;
    }

    public Sprite GetPointUnSelectSprite()
    {
        return Resources.Load<GameObject>("UIInterface/CardBag/PointUnSelect").GetComponent<SpriteRenderer>().sprite;
    }

    public Sprite GetNewCardTipsSprite()
    {
        return Resources.Load<GameObject>("UIInterface/CardBag/newCardTips").GetComponent<SpriteRenderer>().sprite;
    }

    public Sprite GetUpGradeTipsSprite()
    {
        return Resources.Load<GameObject>("UIInterface/CardBag/upGradeTips").GetComponent<SpriteRenderer>().sprite;
    }

    public GameObject GetDoMoveTipsObj()
    {
        // .gameObject on a GameObject returns the object itself, so this is simply the loaded
        // prefab.
        return Resources.Load<GameObject>("UIInterface/Tip/DoMoveTips").gameObject;
    }

    public Sprite GetRaceDecideRaceIconSprite(CardRaceType crt)
    {
        return Resources.Load<GameObject>("UIInterface/CardIcons/Icon" + crt.ToString()).GetComponent<SpriteRenderer>().sprite;
    }

    public Sprite GetRaceDecideRaceNameSprite(CardRaceType crt)
    {
        return Resources.Load<GameObject>("UIInterface/CardIcons/Name" + crt.ToString()).GetComponent<SpriteRenderer>().sprite;
    }

    public Sprite GetCardRaceIconSprite(CardRaceType crt)
    {
        return Resources.Load<GameObject>("UIInterface/CardIcons/MatchRace" + crt.ToString()).GetComponent<SpriteRenderer>().sprite;
    }

    public GameObject GetCountdownNumPrefab()
    {
        return Resources.Load<GameObject>("UIInterface/Matching/CountdownNum");
    }

    public Sprite GetCountdownNumSprite(int num)
    {
        // num is appended as decimal text, so num 3 loads "UIInterface/Matching/Number3".
        return Resources.Load<GameObject>("UIInterface/Matching/Number"+num).GetComponent<SpriteRenderer>().sprite;
    }

    public Sprite GetPlayerGrdLvSpriteByGrdLv(int Level)
    {
        return Resources.Load<GameObject>("UIInterface/GradeLv/" + Level).GetComponent<SpriteRenderer>().sprite;
    }

    public Sprite GetPlayerGrdLvSpriteByGrdLvLeft(int Level)
    {
        // Same path as GetPlayerGrdLvSpriteByGrdLv; the left variant uses the level unchanged.
        return Resources.Load<GameObject>("UIInterface/GradeLv/" + Level).GetComponent<SpriteRenderer>().sprite;
    }

    public Sprite GetPlayerGrdLvSpriteByGrdLvRight(int Level)
    {
        // The right variant offsets the asset index by 15, so Level 3 loads
        // "UIInterface/GradeLv/18"; the compound assignment only changes the local parameter.
        return Resources.Load<GameObject>("UIInterface/GradeLv/" + (Level += 15)).GetComponent<SpriteRenderer>().sprite;
    }

    public Sprite GetSettlementResultTitle(GameResult result)
    {
        // Draw and Lose have their own titles; every other result falls through to the win title.
        if (result == GameResult.Draw)
        {
            return Resources.Load<GameObject>("UIInterface/Settlement/DrawTitle").GetComponent<SpriteRenderer>().sprite;
        }
        else if (result == GameResult.Lose)
        {
            return Resources.Load<GameObject>("UIInterface/Settlement/LoseTitle").GetComponent<SpriteRenderer>().sprite;
        }
        return Resources.Load<GameObject>("UIInterface/Settlement/WinTitle").GetComponent<SpriteRenderer>().sprite;
    }

    public Sprite GetSettlementEffect(GameResult result)
    {
        // Only Lose has a separate effect; Draw shares the win asset.
        if (result == GameResult.Lose)
        {
            return Resources.Load<GameObject>("UIInterface/Settlement/LoseEffect").GetComponent<SpriteRenderer>().sprite;
        }
        return Resources.Load<GameObject>("UIInterface/Settlement/WinEffect").GetComponent<SpriteRenderer>().sprite;
    }

    public Sprite GetSettlementBg(GameResult result)
    {
        // As with the effect, only Lose picks a separate background.
        if (result == GameResult.Lose)
        {
            return Resources.Load<GameObject>("UIInterface/Settlement/LoseBg").GetComponent<SpriteRenderer>().sprite;
        }
        return Resources.Load<GameObject>("UIInterface/Settlement/WinBg").GetComponent<SpriteRenderer>().sprite;
    }

    public Sprite GetSettlementCardBg(GameResult result)
    {
        if (result == GameResult.Lose)
        {
            return Resources.Load<GameObject>("UIInterface/Settlement/CardBgLose").GetComponent<SpriteRenderer>().sprite;
        }
        return Resources.Load<GameObject>("UIInterface/Settlement/CardBgWin").GetComponent<SpriteRenderer>().sprite;
    }

    public GameObject GetSettleSupplyCardPrefab()
    {
        return Resources.Load<GameObject>("UIInterface/Settlement/SettleSupplyCard");
    }

    public Sprite GetLadderIconSprite(int ladderLv)
    {
        // The int overload turns the level into decimal text, so 5 loads
        // "UIInterface/LadderIcons/5", the same path the string overload builds for "5".
        return Resources.Load<GameObject>("UIInterface/LadderIcons/"+ladderLv).GetComponent<SpriteRenderer>().sprite;
    }

    public Sprite GetLadderIconSprite(string ladderLv)
    {
        return Resources.Load<GameObject>("UIInterface/LadderIcons/" + ladderLv).GetComponent<SpriteRenderer>().sprite;
    }

    public Sprite GetLadderBgSprite(int ladderLv,bool blue = true)
    {
        // blue false selects the red set; in both colours ladderLv 0 selects the Legend asset and
        // any other value, negatives included, the Normal one.
        if (!blue)
        {
            if (ladderLv == 0)
            {
                return Resources.Load<GameObject>("UIInterface/LadderIcons/LadderBgLegendRed").GetComponent<SpriteRenderer>().sprite;
            }
            else
            {
                return Resources.Load<GameObject>("UIInterface/LadderIcons/LadderBgNormalRed").GetComponent<SpriteRenderer>().sprite;
            }
        }
        if (ladderLv == 0)
        {
            return Resources.Load<GameObject>("UIInterface/LadderIcons/" + "LadderBgLegendBlue").GetComponent<SpriteRenderer>().sprite;
        }
        return Resources.Load<GameObject>("UIInterface/LadderIcons/"+"LadderBgNormalBlue").GetComponent<SpriteRenderer>().sprite;
    }
    
    public Sprite GetLadderFrameSprite(int ladderLv, bool blue = true)
    {
        if (!blue)
        {
            if (ladderLv == 0)
            {
                return Resources.Load<GameObject>("UIInterface/LadderIcons/LadderFrameLegendRed").GetComponent<SpriteRenderer>().sprite;
            }
            else
            {
                return Resources.Load<GameObject>("UIInterface/LadderIcons/LadderFrameNormalRed").GetComponent<SpriteRenderer>().sprite;
            }
        }

        if (ladderLv == 0)
        {
            return Resources.Load<GameObject>("UIInterface/LadderIcons/" + "LadderFrameLegendBlue").GetComponent<SpriteRenderer>().sprite;
        }
        return Resources.Load<GameObject>("UIInterface/LadderIcons/"+"LadderFrameNormalBlue").GetComponent<SpriteRenderer>().sprite;
    }

    public Sprite GetLadderLevelBgSprite(int ladderLv,bool blue = true)
    {
        // The red level background ignores ladderLv; only the blue set has a separate level-0
        // asset.
        if (!blue)
        {
            return Resources.Load<GameObject>("UIInterface/LadderIcons/LadderLevelBgRed").GetComponent<SpriteRenderer>().sprite;
        }
        if (ladderLv == 0)
        {
            return Resources.Load<GameObject>("UIInterface/LadderIcons/LadderLvFrameLegenBlue").GetComponent<SpriteRenderer>().sprite;
        }
        return Resources.Load<GameObject>("UIInterface/LadderIcons/LadderLevelBgBlue").GetComponent<SpriteRenderer>().sprite;
    }

    public GameObject GetSupplyPrefab()
    {
        return Resources.Load<GameObject>("UIInterface/Supply/SupplyBox");
    }

    public Sprite GetSupplyBoxBg(SupplyQuality quality)
    {
        return Resources.Load<GameObject>("UIInterface/Supply/BoxBg"+quality.ToString()).GetComponent<SpriteRenderer>().sprite;
    }

    public Sprite GetSupplyBox(SupplyType type)
    {
        return Resources.Load<GameObject>("UIInterface/Supply/Box"+type.ToString()).GetComponent<SpriteRenderer>().sprite;
    }

    public GameObject GetSupplyCardPrefab()
    {
        return Resources.Load<GameObject>("UIInterface/Supply/SupplyCard");
    }

    public Sprite GetSupplyCardFrameSprite(CardRaceType crt, CardQuality cq)
    {
        return Resources.Load<GameObject>("UIInterface/Supply/Frame" + crt.ToString() + cq.ToString()).GetComponent<SpriteRenderer>().sprite;
    }

    public GameObject GetSupplySpecialEffects(string cardQuality)
    {
        // cardQuality is already a string, so ToString returns it unchanged before it is appended
        // to the fixed prefix.
        return Resources.Load<GameObject>("UIInterface/Supply/CFXM4_Firework_A_"+ cardQuality.ToString());
    }

    public GameObject GetShopItemPrefab()
    {
        return Resources.Load<GameObject>("UIInterface/Shop/ShopItem");
    }

    public GameObject GetShopCardItemPrefab()
    {
        return Resources.Load<GameObject>("UIInterface/Shop/ShopItemBuyCard");
    }

    public GameObject GetStrShopItemPrefab()
    {
        return Resources.Load<GameObject>("UIInterface/Shop/StrShopItem");
    }

    public Sprite GetShopItemBg(ShopItemQuality quality)
    {
        // Shop item backgrounds come from the Supply folder, so a BoxBg asset named after each
        // ShopItemQuality value must exist there.
        return Resources.Load<GameObject>("UIInterface/Supply/BoxBg" + quality.ToString()).GetComponent<SpriteRenderer>().sprite;
    }

    public Sprite GetShopItemIconSprite(ShopItemKey key)
    {
        // The four supply keys reuse the supply box sprites through GetSupplyBox; any other key
        // leaves the type Unknown and loads a Shop asset named after the key itself.
        SupplyType supplyType = SupplyType.Unknown;
        switch (key)
        {
            case ShopItemKey.SupplySmall:
                supplyType = SupplyType.Small;
                break;
            case ShopItemKey.SupplyMedium:
                supplyType = SupplyType.Medium;
                break;
            case ShopItemKey.SupplyLarge:
                supplyType = SupplyType.Large;
                break;
            case ShopItemKey.SupplySuper:
                supplyType = SupplyType.Super;
                break;
        }
        if (supplyType != SupplyType.Unknown)
        {
            return GetSupplyBox(supplyType);
        }

        Sprite sp = Resources.Load<GameObject>("UIInterface/Shop/" + key.ToString()).GetComponent<SpriteRenderer>().sprite;
        return sp;
    }

    public GameObject GetCardDetailInfoItemPrefab()
    {
        return Resources.Load<GameObject>("UIInterface/CardDetail/InfoItem");
    }

    public Sprite GetHelpImage(int page)
    {
        // page is appended as decimal text, so page 2 loads "HelpPreview2".
        return Resources.Load<GameObject>("UIInterface/Help/HelpPreview" + page.ToString()).GetComponent<SpriteRenderer>().sprite;
    }

    public GameObject GetAchievementItemPrefab()
    {
        return Resources.Load<GameObject>("UIInterface/Achievement/AchievementItem");
    }

    public Sprite GetAchievementItemBgSprite(AchievementItemState state)
    {
        return Resources.Load<GameObject>("UIInterface/Achievement/Bg" + state.ToString()).GetComponent<SpriteRenderer>().sprite;
    }

    public GameObject GetRankItemPrefab()
    {
        return Resources.Load<GameObject>("UIInterface/Rank/RankItem");
    }

    public Sprite GetRankItemBgSprite(int num)
    {
        // Clamp limits the index to three assets, so rank 7 uses ItemBg3 and 0 or a negative value
        // uses ItemBg1.
        num = Mathf.Clamp(num, 1, 3);
        return Resources.Load<GameObject>("UIInterface/Rank/ItemBg" + num.ToString()).GetComponent<SpriteRenderer>().sprite;
    }

    public Sprite GetRankItemIconSprite(int num)
    {
        num = Mathf.Clamp(num, 1, 3);
        // Same clamp as the background, so every rank past the third shares icon 3.
        return Resources.Load<GameObject>("UIInterface/Rank/ItemIcon" + num.ToString()).GetComponent<SpriteRenderer>().sprite;
    }

    public GameObject GetFriendsListItemPrefab()
    {
        return Resources.Load<GameObject>("UIInterface/Friends/FriendsItem");
    }

    public Sprite GetFriendsItemBgAdd()
    {
        return Resources.Load<GameObject>("UIInterface/Friends/BgAdd").GetComponent<SpriteRenderer>().sprite;
    }

    public Sprite GetFriendsItemBg(FriendState state)
    {
        // The background and the invite button both append the FriendState name to a prefix in the
        // Friends folder.
        return Resources.Load<GameObject>("UIInterface/Friends/Bg"+state.ToString()).GetComponent<SpriteRenderer>().sprite;
    }

    public Sprite GetInviteBtnSprite(FriendState state)
    {
        return Resources.Load<GameObject>("UIInterface/Friends/Invite" + state.ToString()).GetComponent<SpriteRenderer>().sprite;
    }

    public Sprite GetRaceSprite(string spriteName)
    {
        return Resources.Load<GameObject>("UIInterface/Friends/" + spriteName).GetComponent<SpriteRenderer>().sprite;
    }

    public GameObject GetGalaxyPrefab()
    {
        return Resources.Load<GameObject>("UIInterface/Explore/ExploreGalaxy");
    }

    public GameObject GetGalaxyStarPrefab()
    {
        return Resources.Load<GameObject>("UIInterface/Explore/Star");
    }

    public GameObject GetNoviceGuide()
    {
        return Resources.Load<GameObject>("UIInterface/NoviceGuide/NoviceGuide");
    }
}
