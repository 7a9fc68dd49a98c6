// The servers' stand-in: the players' accounts, kept in memory while the server runs, with what a new
// player starts with (level 1, the lowest ladder tier, coins, diamonds, a chest of each kind, the grade-1 cards of every
// race and three decks per race built from them, the novice guide at its first step, full energy
// and three explore missions). Energy comes back a point an hour up to 5.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
    public sealed class Account
    {
        public int Id;
        public string Username, Password, Uuid;
        public bool IsGuest;
        public string Nickname = "";
        public string Token;
        public int Level = 1, Exp, Coin = 1000, Diamond = 100;
        public int Ladder = AccountStore.LowestLadder, LadderExp, LadderTopRank, LadderRecord, CareerWin, CareerTotal;
        public string Email = "", Phone = "";
        public int Gdi = 1, Grade = 1, GuideStep;
        public int Energy = 5;
        /// <summary>Cheats the client has reported (detect_cheat).</summary>
        public int Cheats;
        /// <summary>The unix second from which the next energy point is counted (AccountStore.CountEnergy).</summary>
        public int EnergyTime;
        /// <summary>The explore missions, in the order of their ids "0".."n-1", and the chest they earn.</summary>
        public List<Dictionary<string, object>> Missions = AccountStore.StartMissions();
        public int MissionTreasure = 1;
        public Dictionary<int, int> Treasures = new Dictionary<int, int> { { 1, 1 }, { 2, 1 }, { 3, 0 }, { 4, 0 } };
        /// <summary>Owned cards: id → (count, level, bought early).</summary>
        public Dictionary<int, (int num, int level, int bought)> Cards = new Dictionary<int, (int, int, int)>();
        /// <summary>deck_&lt;race&gt;_&lt;1..3&gt; → "[ids]".</summary>
        public Dictionary<string, string> Decks = new Dictionary<string, string>();
        public int[] DefaultDeck = new int[3];
        /// <summary>The shop's daily card deals and when they are picked again.</summary>
        public int[] Deals = new int[0]; public DateTime DealsUntil;
        public HashSet<int> Friends = new HashSet<int>();
        public HashSet<int> FriendRequests = new HashSet<int>();
        /// <summary>Online on socket.io; in a battle of a Photon room (RoomLogic).</summary>
        public bool Online, InMatch;
        /// <summary>The game mode of an AI match the player left without a result (null: none), which the player's next
        /// compensation (event 7) settles as a loss in that mode.</summary>
        public int? UnsettledAiMatch;
        /// <summary>Achievements and seasons (AchievementApi): the level to claim next per achievement type (1 at
        /// first); the games and wins when the phone binding was first seen; the past seasons' [final ladder,
        /// record, top rank].</summary>
        public Dictionary<int, int> AchievementLevels = new Dictionary<int, int>();
        public int[] PhoneBoundAt;
        public Dictionary<int, int[]> LadderHistory = new Dictionary<int, int[]>();
        /// <summary>The Android pay points bought at least once (PayApi): the first-purchase flags.</summary>
        public HashSet<int> PayPointsBought = new HashSet<int>();
    }

    public sealed class AccountStore
    {
        readonly object m_Lock = new object();
        readonly List<Account> m_Players = new List<Account>();
        readonly GameData m_Data;
        int m_NextId = 10001;

        public AccountStore(GameData data) { m_Data = data; }

        public T Locked<T>(Func<T> f) { lock (m_Lock) return f(); }

        public Account ByUsername(string username) => m_Players.Find(p => p.Username == username);
        public Account ByUuid(string uuid) => m_Players.Find(p => p.IsGuest && p.Uuid == uuid);
        public Account ByToken(string token) => string.IsNullOrEmpty(token) ? null : m_Players.Find(p => p.Token == token);
        public Account ById(int id) => m_Players.Find(p => p.Id == id);
        public Account ByNickname(string nickname) => m_Players.Find(p => p.Nickname == nickname);
        public Account ByPhone(string phone) => m_Players.Find(p => p.Phone == phone);

        public Account Create(string username, string password, string uuid)
        {
            Account p = new Account { Id = m_NextId++, Username = username, Password = password, Uuid = uuid, IsGuest = uuid != null };
            foreach (int race in new[] { 1, 2, 3 })
            {
                List<int> ids = m_Data.Cards.Where(c => c.race == race && c.grade <= 1).Select(c => c.id).ToList();
                foreach (int id in ids) p.Cards[id] = (1, 1, 0);
                string deck = "[" + string.Join(",", ids.Take(6)) + "]";
                for (int i = 1; i <= 3; i++) p.Decks["deck_" + race + "_" + i] = deck;
            }
            m_Players.Add(p);
            return p;
        }

        /// <summary>The ladder's tiers run from 15, where a new player starts, up to 1, then legend (0).</summary>
        public const int LowestLadder = 15;

        public static string NewToken() => Guid.NewGuid().ToString("N");

        /// <summary>The paid orders the payment provider has reported (PayApi): order code → the player who
        /// paid, the pay point, whether it has been credited. Only PaidOrder records one, and nothing in a
        /// normal start calls it: a test does, standing in for the provider.</summary>
        public readonly Dictionary<string, (int player, int payPoint, bool credited)> Orders = new Dictionary<string, (int, int, bool)>();

        public string PaidOrder(Account p, int payPoint)
        {
            string code = "KF" + Guid.NewGuid().ToString("N").Substring(0, 16);
            Orders[code] = (p.Id, payPoint, false);
            return code;
        }

        // ---- the JSON-in-string fields of gamedata/info and gamedata/cards ----
        public static string TreasuresJson(Account p)
            => JsonSerializer.Serialize(p.Treasures.ToDictionary(kv => kv.Key.ToString(), kv => Enumerable.Repeat(kv.Key, kv.Value).ToArray()));

        public static string CardsJson(Account p)
            => JsonSerializer.Serialize(p.Cards.ToDictionary(kv => kv.Key.ToString(), kv => new[] { kv.Value.num, kv.Value.level, kv.Value.bought }));

        /// <summary>Three explore missions on the maps the server hands out, with the AI decks of KF.db.</summary>
        public static List<Dictionary<string, object>> StartMissions()
        {
            var missions = new List<Dictionary<string, object>>();
            string[] maps = { "desert.kfmap", "forest.kfmap", "normal.kfmap" };
            int[][] decks = { new[] { 1, 2, 3, 4, 5, 6 }, new[] { 11, 12, 13, 14, 15, 16 }, new[] { 21, 22, 23, 24, 25, 26 } };
            for (int i = 0; i < 3; i++)
                missions.Add(new Dictionary<string, object>
                {
                    { "name_num", i + 1 }, { "desc_num", i + 1 }, { "difficulty", i + 1 }, { "complete", false },
                    { "aitree", "AI_Easy" }, { "aideck", decks[i] }, { "map", maps[i] }, { "airace", i + 1 },
                    { "aicardlv", new[] { 1, 1, 1, 1, 1, 1 } },
                });
            return missions;
        }

        /// <summary>The player's missions as gamedata/info and the explore calls send them: {"Missions":{"0":…}, "Treasure":{"type"}}.</summary>
        public static string MissionsJson(Account p)
        {
            var missions = new Dictionary<string, object>();
            for (int i = 0; i < p.Missions.Count; i++) missions[i.ToString()] = p.Missions[i];
            return JsonSerializer.Serialize(new Dictionary<string, object> { { "Missions", missions }, { "Treasure", new Dictionary<string, int> { { "type", p.MissionTreasure } } } });
        }

        public const int EnergyMax = 5, EnergySeconds = 3600;

        /// <summary>Brings the player's energy up to now (a point each EnergySeconds below EnergyMax) and returns the unix second of the next point.</summary>
        public static int CountEnergy(Account p, int now)
        {
            if (p.Energy >= EnergyMax) p.EnergyTime = now;
            else
            {
                int points = (now - p.EnergyTime) / EnergySeconds;
                p.Energy = Math.Min(EnergyMax, p.Energy + points);
                p.EnergyTime = p.Energy >= EnergyMax ? now : p.EnergyTime + points * EnergySeconds;
            }
            return p.EnergyTime + EnergySeconds;
        }
    }
}
