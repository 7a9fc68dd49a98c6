// The servers' stand-in: the achievements (each type's progress computed from the stored player,
// the targets and diamond rewards of KF.db's achievements table), the ladder history per season
// that the rank window shows, and the page the Advise window's web view loads.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using BrareRa;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using static GameServer.Api;

namespace GameServer
{
    public static class AchievementApi
    {
        /// <summary>The legend ranks the levels of the rank achievement (type 3) ask for, as its descriptions say.</summary>
        static readonly int[] RankLimits = { 100, 50, 10 };

        const string QuizPage = "<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>玩家问卷</title></head><body>"
            + "<h1>玩家问卷</h1><form method=\"get\"><p>1. 你最喜欢的种族？</p>"
            + "<label><input type=\"radio\" name=\"race\" value=\"1\">科技</label><label><input type=\"radio\" name=\"race\" value=\"2\">恐惧</label>"
            + "<label><input type=\"radio\" name=\"race\" value=\"3\">自然</label><p>2. 你的建议：</p><textarea name=\"advice\"></textarea>"
            + "<p><button type=\"submit\">提交</button></p></form></body></html>";

        public static void Map(WebApplication app, ServerOptions s, GameData data, AccountStore accounts)
        {
            app.MapGet("/api/player/achievements/", (HttpContext ctx) => WithPlayer(ctx, accounts, p =>
                Reply(StatusCode.GETPLAYERSTATE_SUCCESS, new Dictionary<string, object> { { "a", Progress(data, p) } })));

            // The reward of the level the player stands at, once it is reached; the next level then
            // waits for its own target.
            app.MapGet("/api/achievement/finish", (HttpContext ctx, string t) => WithPlayer(ctx, accounts, p =>
            {
                int.TryParse(t, out int type);
                var rows = Rows(data).Where(r => r.type == type).ToList();
                if (rows.Count == 0) return Reply(StatusCode.PARAMETER_ERROR, null, "没有这项成就");
                int level = Level(p, type);
                var row = rows.Find(r => r.level == level);
                if (row.type == 0) return Reply(StatusCode.QUERY_FAILED, null, "成就奖励已全部领取");
                if (Count(p, type) < row.target) return Reply(StatusCode.QUERY_FAILED, null, "成就尚未达成");
                p.Diamond += row.reward;
                p.AchievementLevels[row.type] = level + 1;
                return Reply(StatusCode.ACHIEVEMENTITEMCOMPLATE_SUCCESS, new Dictionary<string, object> { { "t", row.type }, { "l", level + 1 }, { "d", p.Diamond } });
            }));

            app.MapGet("/player/quiz/", () => Results.Content(QuizPage, "text/html; charset=utf-8"));
        }

        /// <summary>`ach` / `a`: {"type": {"n": progress, "l": level to claim}} for every type of the table.</summary>
        public static string Progress(GameData data, Account p)
            => JsonSerializer.Serialize(Rows(data).Select(r => r.type).Distinct().ToDictionary(type => type.ToString(),
                type => new Dictionary<string, int> { { "n", Count(p, type) }, { "l", Level(p, type) } }));

        /// <summary>`lhr`: {"season": [final ladder, record, top rank]}: the past seasons kept for the player and
        /// the season under way (the newest of KF.db's legend_ranks) from the player's ladder now; "" for none.</summary>
        public static string LadderHistory(GameData data, Account p)
        {
            var seasons = p.LadderHistory.ToDictionary(kv => kv.Key.ToString(), kv => kv.Value);
            int current = data.Query("SELECT MAX(season_num) FROM legend_ranks", r => r.IsDBNull(0) ? 0 : r.GetInt32(0)).First();
            if (current > 0) seasons[current.ToString()] = new[] { p.Ladder, p.LadderRecord, p.LadderTopRank };
            return seasons.Count == 0 ? "" : JsonSerializer.Serialize(seasons);
        }

        static int Level(Account p, int type) => p.AchievementLevels.TryGetValue(type, out int l) ? l : 1;

        /// <summary>A type's progress, the one number the client compares with each level's target, as the table's
        /// descriptions define it: the player's level, the ladder tier counted from the lowest (1) up, the legend rank limits met, wins, the phone
        /// bound and then a game and a win played since, games.</summary>
        static int Count(Account p, int type)
        {
            switch (type)
            {
                case 1: return p.Level;
                case 2: return AccountStore.LowestLadder + 1 - p.Ladder;
                case 3: return RankLimits.Count(limit => p.LadderTopRank > 0 && p.LadderTopRank <= limit);
                case 4: return p.CareerWin;
                case 5:
                    if (p.Phone.Length == 0) return 0;
                    // The games and wins when the binding was first seen count as before it.
                    p.PhoneBoundAt ??= new[] { p.CareerTotal, p.CareerWin };
                    return 1 + (p.CareerTotal > p.PhoneBoundAt[0] ? 1 : 0) + (p.CareerWin > p.PhoneBoundAt[1] ? 1 : 0);
                case 6: return p.CareerTotal;
                default: return 0;
            }
        }

        static List<(int type, int level, int target, int reward)> Rows(GameData data)
            => data.Query("SELECT type, level, target, reward_diamond FROM achievements", r => (r.GetInt32(0), r.GetInt32(1), r.GetInt32(2), r.GetInt32(3)));
    }
}
