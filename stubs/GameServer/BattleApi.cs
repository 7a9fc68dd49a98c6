// The servers' stand-in: the HTTP side of the battle. detect_cheat records a cheat the client
// reports on the player's account (the match itself is settled by the room logic's event 7).
using BrareRa;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using static GameServer.Api;

namespace GameServer
{
    public static class BattleApi
    {
        public static void Map(WebApplication app, ServerOptions s, GameData data, AccountStore accounts)
        {
            app.MapGet("/api/player/detect_cheat", (HttpContext ctx) => WithPlayer(ctx, accounts, p =>
            {
                p.Cheats++;
                return Reply(StatusCode.POST_CHEATER_DETECTED_SUCCESS);
            }));
        }
    }
}
