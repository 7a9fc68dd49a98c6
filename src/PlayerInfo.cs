/*
 * Holds the client-side player model. PlayerInfo covers profile, level and ladder progress,
 * currency, supplies, ranks and exploration data; the other types cover per-card ownership, an
 * opponent summary for matching and the settlement of a finished game. SettlementData carries
 * before and after values, and UpdateDisplay pushes the after values and supply gains into
 * GamePlayData. Ladder fields are written only in ladder games.
 */
using System.Collections.Generic;

public class PlayerInfo
{
    public int id;
    public string nickname;
    public int level;
    public int levelExp;
    public int levelExpFull;
    public int ladder;
    public int ladderExp;
    public int ladderExpFull;
    public int ladderTopRank;
    public int ladderRecord;
    public int coin;
    public int diamond;
    public int careerWin;
    public int careerTotal;

    public int grdLv;
    public int toGradeUpNeedWintTime;

    public  Dictionary<SupplyType, int> supplyDic;

    public bool bindingEmail;
    public bool bindingAccount;
    public bool bindingPhone;
    public bool rootAccount;

    public Dictionary<string, PlayerRankInfo> rankInfoDic;

    public int friendsLimit;

    //星际探险数据
    public GalaxyData galaxyData;
    public bool isAnewPlayer;
    public int stepTipsId;
    public bool isAddTips;

    // 军衔等级
    public int gdi;
    // 星际探险体力值
    public int energy;
    // 体力值回复的CD
    public int expcd;
    // 体力值下一次会回复的时间
    public int energyUnix;

    public bool is1yg;
    public bool isb1980d;
    public bool isb300d;
    public bool isb3280d;
    public bool isb60d;
    public bool isb6480d;
    public bool isb980d;
    //photon前缀
    public string photon_c;

    public PlayerInfo()
    {
        // The constructor creates every collection and the galaxy data, so a fresh instance has no
        // null collections.
        supplyDic = new Dictionary<SupplyType, int>();
        rankInfoDic = new Dictionary<string, PlayerRankInfo>();
        galaxyData = new GalaxyData();
    }
}

public class PlayerCardData
{
    public int level = 1;
    public int num;
    public int beBought;
}

public class PlayerMatch
{
    public int id;
    public string nickname;
    public int ladderLevel;
    public int ladderTopRank;
    public CardRaceType raceType;
    public int playerLevel;
    public int ladderRank;
    public int grdLv;
    public PlayerMatch()
    {
        // Until real data arrives, an opponent shows as 未知 with ladder level 0 and an Unknown
        // race.
        nickname = "未知";
        ladderLevel = 0;
        raceType = CardRaceType.Unknown;
    }
}

public class SettlementData
{
    public struct PlayerLvInfo
    {
        public int id;
        public int player_level;
        public int base_hp;
        public int tower_hp;
        public int tower_atk;
    }

    public GameMode mode;
    public GameResult result;

    public int coinAdd;

    public int levelBefore;
    public int levelAfter;

    public int levelExpBefore;
    public int levelExpAfter;

    public int levelExpFullBefore;
    public int levelExpFullAfter;

    public int ladderBefore;
    public int ladderAfter;

    public int ladderExpBefore;
    public int ladderExpAfter;

    public int ladderExpFullBefore;
    public int ladderExpFullAfter;

    public int ladderTopRankBefore;
    public int ladderTopRankAfter;

    public Dictionary<SupplyType, int> normalSupplyDic = new Dictionary<SupplyType, int>();
    public Dictionary<SupplyType, int> exploreSupplyDic = new Dictionary<SupplyType, int>();

    public int dd_lv;
    public int dd_ladder;
    public int dd_win;

    public SettlementData()
    {
    }

    /// <summary>
    /// Reset clears only the gains and the dd_ counters; the before and after level and ladder
    /// fields keep their last values until they are overwritten.
    /// </summary>
    public void Reset()
    {
        coinAdd = 0;
        dd_lv = 0;
        dd_ladder = 0;
        dd_win = 0;
        normalSupplyDic.Clear();
        exploreSupplyDic.Clear();
    }

    public void UpdateDisplay()
    {
        // Coins are added as a delta, while level, exp and exp-full are overwritten with the after
        // values.
        GamePlayData.GetInstance().AddPlayerCoin(coinAdd);
        GamePlayData.GetInstance().SetPlayerLevel(levelAfter);
        GamePlayData.GetInstance().SetPlayerLevelExp(levelExpAfter);
        GamePlayData.GetInstance().SetPlayerLevelExpFull(levelExpFullAfter);
        // Normal and exploration supply gains are both added to the same player totals.
        foreach (var data in normalSupplyDic)
        {
            GamePlayData.GetInstance().AddPlayerSupply(data.Key, data.Value);
        }

        foreach (var data in exploreSupplyDic)
        {
            GamePlayData.GetInstance().AddPlayerSupply(data.Key, data.Value);
        }

        if (mode == GameMode.Ladder)
        {
            GamePlayData.GetInstance().SetPlayerLadder(ladderAfter);
            GamePlayData.GetInstance().SetPlayerLadderExp(ladderExpAfter);
            GamePlayData.GetInstance().SetPlayerLadderExpFull(ladderExpFullAfter);
            GamePlayData.GetInstance().SetPlayerLadderTopRank(ladderTopRankAfter);
            // A lower ladder value replaces the record, so the record keeps the minimum; e.g. a
            // record of 10 and ladderAfter 8 stores 8.
            if (ladderAfter < GamePlayData.GetInstance().GetPlayerLadderRecord())
            {
                GamePlayData.GetInstance().SetPlayerLadderRecord(ladderAfter);
            }
        }
        // Friend games are left out of both the career total and career wins.
        if (mode != GameMode.Friend)
        {
            GamePlayData.GetInstance().AddPlayerCarrerTotal();
        }
        if (result == GameResult.Win && mode != GameMode.Friend)
        {
            GamePlayData.GetInstance().AddPlayerCarrerWin();
        }

        // Unlock tips fire only on an exact one-level step across these thresholds, and at most
        // one per settlement; a jump from 5 to 7 sets none.
        if (levelBefore == 5 && levelAfter == 6)
        {
            GamePlayData.GetInstance().leisureModeUnlockTip = true;
        }
        else if (levelBefore == 6 && levelAfter == 7)
        {
            GamePlayData.GetInstance().fearUnlockTip = true;
        }
        else if (levelBefore == 3 && levelAfter == 4)
        {
            GamePlayData.GetInstance().rankModeUnlockTip = true;
        }
        else if (levelBefore == 9 && levelAfter == 10)
        {
            GamePlayData.GetInstance().natureUnlockTip = true;
        }
    }
}
