// The servers' stand-in: the HTTP side of matching. ladder_ai_data gives the ladder's stand-in
// opponent for the AI fallback (an AI of the AImanager table with the ladder mode, its deck at
// level 1 and a map), which the client hands back to the room logic in event 8.
using System;
using System.Collections.Generic;
using System.Linq;
using BrareRa;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using static GameServer.Api;

namespace GameServer
{
    public static class MatchingApi
    {
        public static void Map(WebApplication app, ServerOptions s, GameData data, AccountStore accounts)
        {
            GameTables tables = data.Tables;
            Random random = new Random();
            app.MapGet("/api/player/ladder_ai_data", (HttpContext ctx) => WithPlayer(ctx, accounts, p =>
            {
                var ai = tables.PickAi(1, random);
                var laidata = new Dictionary<string, object>
                {
                    { "map", s.Room.Maps[random.Next(s.Room.Maps.Length)] }, { "aideck", "[" + string.Join(",", ai.deck) + "]" },
                    { "aicardlv", "[" + string.Join(",", ai.deck.Select(_ => 1)) + "]" }, { "airace", ai.race }, { "aitree", ai.tree },
                };
                return Reply(StatusCode.QUERY_LADDER_SUCCESS, new Dictionary<string, object> { { "laidata", laidata } });
            }));
        }
    }
}
