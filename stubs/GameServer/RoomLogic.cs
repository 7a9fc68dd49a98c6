// The servers' stand-in: the room logic that Photon's server plugin plays for each room, with the
// events of notes/data.md §5. The clients send 4 on joining (account, race, mode); once two
// players are in, each gets 107 (the teams: the master on the left), 109 (game type and map) and
// 104 (the other's stored info). A player left alone asks for the AI with 8 (or 13 in the guide):
// 106 (the AI's deck and tree, unless the ladder's payload brings them), 109, 104 (the AI's info)
// and 107. 3 starts the game: 108 each second with the time left, 100 (and 111 with the AI) with
// the crystals on a timer, 110 the neutral waves where the game type has them. Card plays (1, and
// 10 for the AI) and base upgrades (2) are checked against the crystals and answered with 102 to
// the client that asked, 101 (11 for the AI) to the room. 7 (the result, from the master) gives
// each player the mode's rewards, stored on the account and sent back in 105. Rates, prices and
// rewards are the plain values of RoomSettings. A player is in a match (Account.InMatch) from 3 until
// the result or until leaving the room; one who leaves an AI match before its result has it recorded,
// and the compensation the client sends at its next AI match (7 with compensate) settles it as a loss
// in the mode of the match left.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace GameServer
{
    /// <summary>The room logic's values.</summary>
    public sealed class RoomSettings
    {
        public int GameSeconds = 180;
        public long StartCrystal = 5, CrystalMax = 10, CrystalPerTick = 1;
        public int CrystalTickSeconds = 2;
        /// <summary>The AI opponent's crystals each tick (-1: CrystalPerTick, as a player's).</summary>
        public long AiCrystalPerTick = -1;
        /// <summary>The price of each base upgrade in turn, and what each adds to the crystal maximum.</summary>
        public long[] BasePrices = { 6, 8, 10 };
        public long BaseMaxStep = 2;
        /// <summary>Game types (GameType) the Leisure mode deals out at random (LimitCrystal, Defence, Wheel, MapRandom), and the maps.</summary>
        public int[] LeisureTypes = { 1, 2, 3, 4 };
        public string[] Maps = { "normal.kfmap", "desert.kfmap", "forest.kfmap" };
        /// <summary>Game types with neutral waves (Defence), a wave every WaveSeconds: card, level, count.</summary>
        public int[] WaveTypes = { 2 };
        public int WaveSeconds = 30;
        public int[] WaveUnit = { 1, 1, 2 };
        public string[] AiNames = { "星际猎手", "暗影指挥官", "银河游侠", "钢铁守望" };
        public int WinCoins = 30, LoseCoins = 10, WinExp = 40, LoseExp = 15, LevelUpDiamonds = 10, LadderWinDiamonds = 0, WinDiamonds = 0;
        public int LadderExpFull = 5;
        /// <summary>Network trouble: each ping answered this many ms late, and the room's players dropped once its clock has run this many seconds (0: never).</summary>
        public int PingDelay, DropAfterSeconds;
    }

    public sealed class RoomLogic
    {
        sealed class Seat
        {
            public int Actor;
            public PhotonPeerConnection Peer;
            public Account Account;
            public int Race;
            public long Crystal, CrystalMax;
            public int BaseLevel;
        }

        readonly PhotonRoom m_Room;
        readonly PhotonServer m_Server;
        readonly AccountStore m_Accounts;
        readonly RoomSettings m_S;
        readonly GameTables m_Tables;
        readonly Random m_Random = new Random();
        readonly List<Seat> m_Seats = new List<Seat>();
        Seat m_Ai;
        Timer m_Timer;
        int m_Mode, m_GameType, m_StartTime, m_Second;
        bool m_Over;

        public RoomLogic(PhotonRoom room, PhotonServer server, AccountStore accounts, RoomSettings settings, GameTables tables)
        {
            m_Room = room; m_Server = server; m_Accounts = accounts; m_S = settings; m_Tables = tables;
        }

        /// <summary>The match is made (two players, or a player and the AI): no one else joins at random.</summary>
        public bool Matched { get; private set; }

        public void OnEvent(PhotonPeerConnection peer, byte code, object content)
        {
            object[] c = content as object[];
            switch (code)
            {
                case 4: Joined(peer, c); break;
                case 8:
                case 13: AddAi(peer, code, c); break;
                case 3: StartGame(); break;
                case 1: UseCard(peer, SeatOf(peer.ActorNr), c, (int)c[5], (int)c[6]); break;
                case 10: UseCard(peer, m_Ai, c, (int)c[5], (int)c[6]); break;
                case 2: UpgradeBase((int)c[0]); break;
                case 7: Result(peer, c); break;
            }
        }

        public void OnLeave(PhotonPeerConnection peer)
        {
            Seat seat = m_Seats.Find(s => s.Peer == peer);
            if (seat == null) return;
            m_Seats.Remove(seat);
            if (seat.Account != null) m_Accounts.Locked(() =>
            {
                seat.Account.InMatch = false;
                if (m_Ai != null && !m_Over) seat.Account.UnsettledAiMatch = m_Mode;
                return 0;
            });
        }

        public void Stop() { m_Timer?.Dispose(); m_Timer = null; }

        Seat SeatOf(int actor) => actor == -1 ? m_Ai : m_Seats.Find(s => s.Actor == actor);

        void Joined(PhotonPeerConnection peer, object[] c)
        {
            if (Matched || c == null) return;
            Account account = m_Accounts.Locked(() => m_Accounts.ById((int)c[0]));
            m_Seats.RemoveAll(s => s.Peer == peer);
            m_Seats.Add(new Seat { Actor = peer.ActorNr, Peer = peer, Account = account, Race = (int)c[1], Crystal = m_S.StartCrystal, CrystalMax = m_S.CrystalMax });
            m_Mode = (int)c[2];
            if (m_Seats.Count < 2) return;
            Matched = true;
            Seat left = m_Seats.Find(s => s.Actor == m_Room.MasterId) ?? m_Seats[0], right = m_Seats.First(s => s != left);
            SetGameType(null);
            foreach (Seat s in m_Seats)
            {
                s.Peer.SendEvent(107, new object[] { new object[] { left.Actor }, new object[] { right.Actor } });
                s.Peer.SendEvent(109, new object[] { m_GameType, MapName });
                s.Peer.SendEvent(101, BaseInfo(s, s.Actor));
                s.Peer.SendEvent(104, Info(s == left ? right : left));
            }
        }

        string MapName;
        bool m_Dropped;

        void SetGameType(string map)
        {
            m_GameType = m_Mode == 1 ? 0 : m_Mode == 4 || m_Mode == 5 ? 5 : m_S.LeisureTypes[m_Random.Next(m_S.LeisureTypes.Length)];
            MapName = map ?? m_S.Maps[m_Random.Next(m_S.Maps.Length)];
        }

        /// <summary>8 without a payload, 8 from the ladder (deck, tree, levels, map, race, mode) or 13 from the guide (deck, tree, levels, map).</summary>
        void AddAi(PhotonPeerConnection peer, byte code, object[] c)
        {
            Seat human = SeatOf(peer.ActorNr);
            if (Matched || human == null) return;
            Matched = true;
            bool payload = c != null && c.Length >= 4;
            int race;
            if (payload)
            {
                race = c.Length >= 5 ? (int)c[4] : m_Tables.AiRace((string)c[1]);
                if (code == 13) peer.SendEvent(106, new object[] { (int[])c[0], (int[])c[2], (string)c[1] });
            }
            else
            {
                var ai = m_Tables.PickAi(m_Mode, m_Random);
                race = ai.race;
                peer.SendEvent(106, new object[] { ai.deck, ai.deck.Select(_ => 1).ToArray(), ai.tree });
            }
            m_Ai = new Seat { Actor = -1, Race = race, Crystal = m_S.StartCrystal, CrystalMax = m_S.CrystalMax };
            SetGameType(payload ? (string)c[3] : null);
            peer.SendEvent(109, new object[] { m_GameType, MapName });
            object[] info = new object[13];
            info[1] = m_S.AiNames[m_Random.Next(m_S.AiNames.Length)];
            info[7] = human.Account?.Ladder ?? 1; info[8] = race; info[9] = -1; info[10] = human.Account?.Level ?? 1;
            info[11] = human.Account?.LadderTopRank ?? 0; info[12] = human.Account?.Grade ?? 1;
            peer.SendEvent(101, BaseInfo(human, human.Actor));
            peer.SendEvent(11, BaseInfo(m_Ai));
            peer.SendEvent(104, info);
            peer.SendEvent(107, new object[] { new object[] { human.Actor } });
        }

        /// <summary>A seat's base in 101's layout (11's without the player): crystals, maximum, next upgrade's price (0 at the
        /// top). Sent before the battle too: the game keeps it for the players it makes when LevelOne loads.</summary>
        object[] BaseInfo(Seat s, params object[] player)
            => new object[] { s.Crystal, s.CrystalMax, s.BaseLevel < m_S.BasePrices.Length ? m_S.BasePrices[s.BaseLevel] : 0 }.Concat(player).ToArray();

        /// <summary>104's layout: [1] nickname, [7] ladder, [8] race, [9] account id, [10] level, [11] top rank, [12] grade.</summary>
        static object[] Info(Seat s)
        {
            Account a = s.Account ?? new Account();
            object[] info = new object[13];
            info[1] = a.Nickname; info[7] = a.Ladder; info[8] = s.Race; info[9] = a.Id; info[10] = a.Level; info[11] = a.LadderTopRank; info[12] = a.Grade;
            return info;
        }

        IEnumerable<Seat> Players => m_Ai == null ? m_Seats : m_Seats.Append(m_Ai);

        void StartGame()
        {
            if (m_Timer != null || m_Over) return;
            m_StartTime = m_Server.Time;
            m_Second = 0;
            SetInMatch(true);
            m_Timer = new Timer(_ => { lock (m_Server.Lock) Tick(); }, null, 1000, 1000);
        }

        void Tick()
        {
            if (m_Timer == null) return;
            m_Second = (m_Server.Time - m_StartTime + 500) / 1000;
            // Once, at the first tick that far in (a late tick may skip a second).
            if (m_S.DropAfterSeconds > 0 && m_Second >= m_S.DropAfterSeconds && !m_Dropped) { m_Dropped = true; foreach (Seat s in m_Seats) s.Peer.Drop(); }
            int left = m_S.GameSeconds - m_Second;
            if (left >= 0) foreach (Seat s in m_Seats) s.Peer.SendEvent(108, left);
            if (m_Second % m_S.CrystalTickSeconds == 0)
            {
                foreach (Seat s in Players) s.Crystal = Math.Min(s.CrystalMax, s.Crystal + (s == m_Ai && m_S.AiCrystalPerTick >= 0 ? m_S.AiCrystalPerTick : m_S.CrystalPerTick));
                foreach (Seat s in m_Seats)
                {
                    s.Peer.SendEvent(100, s.Crystal);
                    if (m_Ai != null) s.Peer.SendEvent(111, new object[] { s.Crystal, m_Ai.Crystal });
                }
            }
            if (m_S.WaveTypes.Contains(m_GameType) && m_Second % m_S.WaveSeconds == 0)
            {
                int wave = m_Second / m_S.WaveSeconds;
                foreach (Seat s in m_Seats) s.Peer.SendEvent(110, new object[] { new object[] { m_S.WaveUnit[0], m_S.WaveUnit[1], m_S.WaveUnit[2], wave } });
            }
        }

        /// <summary>1 and 10: { card, x, y, z, level, action, road element, player }; 102 to the client that asked, if the crystals last.</summary>
        void UseCard(PhotonPeerConnection peer, Seat seat, object[] c, int action, int road)
        {
            if (seat == null || m_Over) return;
            long cost = m_Tables.CardCost((int)c[0]);
            if (seat.Crystal < cost) return;
            seat.Crystal -= cost;
            peer.SendEvent(102, new object[] { seat.Crystal, null, seat.Actor, (int)c[0], (float)c[1], (float)c[2], (float)c[3], (int)c[4], action, road });
        }

        /// <summary>2: { player }; 101 { gold, max, next price, player } to the room, 11 for the AI.</summary>
        void UpgradeBase(int actor)
        {
            Seat seat = SeatOf(actor);
            if (seat == null || m_Over || seat.BaseLevel >= m_S.BasePrices.Length) return;
            long price = m_S.BasePrices[seat.BaseLevel];
            if (seat.Crystal < price) return;
            seat.Crystal -= price;
            seat.BaseLevel++;
            seat.CrystalMax += m_S.BaseMaxStep;
            foreach (Seat s in m_Seats)
            {
                if (actor == -1) s.Peer.SendEvent(11, BaseInfo(seat));
                else s.Peer.SendEvent(101, BaseInfo(seat, actor));
            }
        }

        void SetInMatch(bool inMatch) => m_Accounts.Locked(() => { foreach (Seat s in m_Seats.Where(s => s.Account != null)) s.Account.InMatch = inMatch; return 0; });

        /// <summary>7: { winner, draw, seconds, surrender, cheat, compensate, explore star }; each player's rewards in 105.</summary>
        void Result(PhotonPeerConnection peer, object[] c)
        {
            // A compensation settles the sender's earlier AI match, left without a result, as a loss in its own mode; this match goes on.
            if ((bool)c[5])
            {
                Account a = SeatOf(peer.ActorNr)?.Account;
                if (a != null) m_Accounts.Locked(() =>
                {
                    if (a.UnsettledAiMatch is not int mode) return null;
                    a.UnsettledAiMatch = null;
                    return Reward(a, mode, false, -1);
                });
                return;
            }
            if (m_Over) return;
            m_Over = true;
            Stop();
            SetInMatch(false);
            int winner = (int)c[0];
            bool draw = (bool)c[1];
            foreach (Seat s in m_Seats)
            {
                if (s.Account == null) continue;
                bool win = !draw && winner == s.Actor;
                object[] reward = m_Accounts.Locked(() => Reward(s.Account, m_Mode, win, (int)c[6]));
                s.Peer.SendEvent(105, reward);
            }
        }

        object[] Reward(Account a, int mode, bool win, int star)
        {
            int coins = win ? m_S.WinCoins : m_S.LoseCoins;
            int levelBefore = a.Level, expBefore = a.Exp, fullBefore = 100 * a.Level;
            a.Coin += coins;
            a.Exp += win ? m_S.WinExp : m_S.LoseExp;
            int ddLv = 0;
            while (a.Exp >= 100 * a.Level) { a.Exp -= 100 * a.Level; a.Level++; ddLv += m_S.LevelUpDiamonds; }
            a.Diamond += ddLv;
            a.Gdi++;
            a.CareerTotal++;
            // The rank rises when the career wins reach its target, as the client's CheckUpDateGrade counts it.
            if (win && ++a.CareerWin == m_Tables.GradeWins(a.Grade) && a.Grade < 15) a.Grade++;
            object[] common = { coins, levelBefore, a.Level, expBefore, a.Exp, fullBefore, 100 * a.Level };
            if (mode == 1)
            {
                int ladderBefore = a.Ladder, ladderExpBefore = a.LadderExp, topBefore = a.LadderTopRank, ddLadder = 0, ddWin = win ? m_S.WinDiamonds : 0;
                if (win && a.Ladder > 0 && ++a.LadderExp >= m_S.LadderExpFull) { a.Ladder--; a.LadderExp = 0; ddLadder = m_S.LadderWinDiamonds; }
                else if (!win && a.LadderExp > 0) a.LadderExp--;
                a.Diamond += ddLadder + ddWin;
                return new object[] { a.Ladder, a.LadderExp, ladderBefore, ladderExpBefore, m_S.LadderExpFull, topBefore, a.LadderTopRank, m_S.LadderExpFull,
                    coins, levelBefore, a.Level, expBefore, a.Exp, fullBefore, 100 * a.Level, ddLv, ddLadder, ddWin };
            }
            if (mode == 4)
            {
                // A win brings a small box, and the galaxy's treasure box as the explore's extra bonus.
                if (win)
                {
                    a.Treasures[1]++;
                    a.Treasures[a.MissionTreasure]++;
                    if (star >= 0 && star < a.Missions.Count) a.Missions[star]["complete"] = true;
                }
                return common.Concat(new object[] { "", win ? "[1]" : "[]", win ? "[" + a.MissionTreasure + "]" : "[]" }).ToArray();
            }
            return common.Append(ddLv).ToArray();
        }
    }

    /// <summary>What the room logic reads from the game's data: the AIs (AImanager), the cards' crystal costs and the ranks' win targets.</summary>
    public sealed class GameTables
    {
        readonly List<(string tree, int race, int difficulty, int[] deck, int[] modes)> m_Ais = new List<(string, int, int, int[], int[])>();
        readonly Dictionary<int, long> m_Costs = new Dictionary<int, long>();
        readonly Dictionary<int, int> m_GradeWins = new Dictionary<int, int>();

        public GameTables(GameData data)
        {
            m_Ais.AddRange(data.Query("SELECT BehaviorTree, Race, Difficulty, Deck, GameMode FROM AImanager ORDER BY Num",
                r => (r.GetString(0), r.GetInt32(1), r.GetInt32(2), Ints(r.GetString(3)), Ints(r.GetString(4)))));
            foreach (var (card, cost) in data.Query("SELECT card_num, use_cost_crystal FROM cards", r => (r.GetInt32(0), r.GetInt64(1)))) m_Costs[card] = cost;
            foreach (var (grade, wins) in data.Query("SELECT GradeLevel, WinTime FROM Grade", r => (r.GetInt32(0), r.GetInt32(1)))) m_GradeWins[grade] = wins;
        }

        /// <summary>The career wins that promote a rank (Grade.WinTime).</summary>
        public int GradeWins(int grade) => m_GradeWins.TryGetValue(grade, out int wins) ? wins : int.MaxValue;

        static int[] Ints(string json) => System.Text.Json.JsonSerializer.Deserialize<int[]>(json);

        public long CardCost(int card) => m_Costs.TryGetValue(card, out long cost) ? cost : 0;

        /// <summary>The AIs that play this game mode.</summary>
        public List<(string tree, int race, int difficulty, int[] deck, int[] modes)> Ais(int mode) => m_Ais.Where(a => a.modes.Contains(mode)).ToList();

        public (string tree, int race, int[] deck) PickAi(int mode, Random random)
        {
            var fits = Ais(mode);
            if (fits.Count == 0) fits = m_Ais;
            var ai = fits[random.Next(fits.Count)];
            return (ai.tree, ai.race, ai.deck);
        }

        public int AiRace(string tree) => m_Ais.Where(a => a.tree == tree).Select(a => a.race).FirstOrDefault(1);
    }
}
