// The servers' stand-in: the explore galaxy's endpoints. displace_mission deals new missions for the
// stars the client names as stale (an AI tree or a map it lacks); consume_exp_mode_one_hp spends a
// point of energy, or with none the diamond price `expcd`, on a whole new galaxy. New missions are
// drawn from KF.db: the AIs that play explore games (AImanager rows whose GameMode holds 4), the
// planets that have a description, and the maps the server hands out.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using BrareRa;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using static GameServer.Api;

namespace GameServer
{
    public static class ExploreApi
    {
        /// <summary>The diamonds a refresh costs when there is no energy left.</summary>
        public const int RefreshPrice = 20;
        /// <summary>The chests a galaxy may earn: SupplyType Small, Medium, Large.</summary>
        const int TreasureTypes = 3;
        static readonly Random s_Random = new Random();

        public static void Map(WebApplication app, ServerOptions s, GameData data, AccountStore accounts)
        {
            var ais = data.Tables.Ais(4);
            List<int> planets = data.Query("SELECT num FROM planet_info WHERE \"desc\" <> '' ORDER BY num", r => r.GetInt32(0));
            List<string> maps = Directory.GetFiles(Path.Combine(s.DataDir, "maps"), "*.kfmap").Select(Path.GetFileName).OrderBy(m => m, StringComparer.Ordinal).ToList();

            // A mission against one of the explore AIs, on a planet no other star of the galaxy shows.
            Dictionary<string, object> NewMission(List<Dictionary<string, object>> galaxy)
            {
                var ai = ais[s_Random.Next(ais.Count)];
                List<int> free = planets.Except(galaxy.Select(m => (int)m["name_num"])).ToList();
                int planet = free.Count > 0 ? free[s_Random.Next(free.Count)] : planets[s_Random.Next(planets.Count)];
                return new Dictionary<string, object>
                {
                    { "name_num", planet }, { "desc_num", planet }, { "difficulty", ai.difficulty }, { "complete", false },
                    { "aitree", ai.tree }, { "aideck", ai.deck }, { "map", maps[s_Random.Next(maps.Count)] }, { "airace", ai.race },
                    { "aicardlv", Enumerable.Repeat(ai.difficulty, ai.deck.Length).ToArray() },
                };
            }

            app.MapGet("/api/player/displace_mission", (HttpContext ctx) => WithPlayer(ctx, accounts, p =>
            {
                int[] ids;
                try { ids = JsonSerializer.Deserialize<int[]>(ctx.Request.Query["ids"].ToString()); }
                catch (JsonException) { ids = null; }
                if (ids == null || ids.Any(i => i < 0 || i >= p.Missions.Count))
                    return Reply(StatusCode.PARAMETER_ERROR, null, "任务编号错误");
                // A completed star isn't stale: it keeps its mission until the galaxy is refreshed.
                foreach (int i in ids.Distinct())
                    if (!(bool)p.Missions[i]["complete"]) p.Missions[i] = NewMission(p.Missions);
                return Reply(StatusCode.RELOAD_GALAXY_DATA_SUCCESS, new Dictionary<string, object> { { "missions", AccountStore.MissionsJson(p) } });
            }));

            app.MapGet("/api/player/consume_exp_mode_one_hp", (HttpContext ctx) => WithPlayer(ctx, accounts, p =>
            {
                int now = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                AccountStore.CountEnergy(p, now);
                if (p.Energy > 0) p.Energy--;
                else if (p.Diamond >= RefreshPrice) p.Diamond -= RefreshPrice;
                else return Reply(901);   // not enough diamonds: the client offers a diamond pack
                var galaxy = new List<Dictionary<string, object>>();
                for (int i = 0; i < p.Missions.Count; i++) galaxy.Add(NewMission(galaxy));
                p.Missions = galaxy;
                p.MissionTreasure = 1 + s_Random.Next(TreasureTypes);
                return Reply(StatusCode.CONSUME_ENERGY_SUCCESS, new Dictionary<string, object>
                {
                    { "exphpnt", AccountStore.CountEnergy(p, now) }, { "exphp", p.Energy }, { "timestamp", now },
                    { "missions", AccountStore.MissionsJson(p) }, { "expcd", RefreshPrice }, { "diamonds", p.Diamond },
                });
            }));
        }
    }
}
