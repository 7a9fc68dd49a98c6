// The servers' stand-in: the Android purchases' verification. The device's billing hands the game
// an order code, which the client posts to /api/player/offer/purchase/android/alipay {code,
// channel, price}. The server credits an order once, to the player who paid it, with the goods of
// its pay point (AndroidPayClass's numbering), and answers 704 with the player's boxes, coins and
// diamonds and isfp (this pay point's first purchase):
//   0      the one-yuan box: a medium supply box
//   1-6    60, 300, 980, 1980, 3280, 6480 diamonds, and the extra the shop's badge shows: as many
//          again the first time a pack is bought, else 6, 33, 120, 280, 588, 1288
//   7-15   the gift bags (GiftBagPanel's pay points), the server's own table: boxes of a type and coins
// An unknown order, another player's, or one already credited is refused (708) and nothing changes.
// Paid orders are the payment provider's to report (AccountStore.PaidOrder); none is here otherwise.
using System.Collections.Generic;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using BrareRa;
using static GameServer.Api;

namespace GameServer
{
    public static class PayApi
    {
        static readonly int[] Packs = { 0, 60, 300, 980, 1980, 3280, 6480 };
        static readonly int[] PackExtras = { 0, 6, 33, 120, 280, 588, 1288 };
        const int OneYuanBox = 2;
        /// <summary>Pay point → (box type, boxes, coins).</summary>
        static readonly Dictionary<int, (int box, int count, int coins)> GiftBags = new Dictionary<int, (int, int, int)>
        {
            { 7, (3, 6, 10000) },  // 精英联盟 98
            { 8, (3, 6, 10000) },  // 恐惧先锋 98
            { 9, (3, 6, 10000) },  // 自然守护 98
            { 10, (3, 4, 8000) },  // 铜墙铁壁 68
            { 11, (3, 2, 6000) },  // 车轮滚滚 40
            { 12, (2, 2, 5000) },  // 狂轰滥炸 25
            { 13, (3, 3, 8000) },  // 法术狂潮 60
            { 14, (3, 2, 8000) },  // 三族鼎立 45
            { 15, (4, 4, 20000) }, // 全家福 198
        };

        public static void Map(WebApplication app, ServerOptions s, GameData data, AccountStore accounts)
        {
            app.MapPost("/api/player/offer/purchase/android/alipay", async (HttpContext ctx) =>
            {
                string code = Str(await Args(ctx), "code");
                return WithPlayer(ctx, accounts, p =>
                {
                    if (code == null || !accounts.Orders.TryGetValue(code, out var order) || order.player != p.Id || order.credited)
                        return Reply(StatusCode.ERR_VERIFY_FAILED_INVALID_CARDS, null, "unknown or used order");
                    int point = order.payPoint;
                    bool first = p.PayPointsBought.Add(point);
                    if (point == 0) p.Treasures[OneYuanBox]++;
                    else if (point < Packs.Length) p.Diamond += Packs[point] + (first ? Packs[point] : PackExtras[point]);
                    else
                    {
                        var bag = GiftBags[point];
                        p.Treasures[bag.box] += bag.count;
                        p.Coin += bag.coins;
                    }
                    accounts.Orders[code] = (order.player, point, true);
                    return Reply(StatusCode.BUY_TREASURE_SUCCESS, new Dictionary<string, object>
                    {
                        { "treasures", AccountStore.TreasuresJson(p) }, { "coin", p.Coin }, { "diamond", p.Diamond }, { "isfp", first },
                    });
                });
            });
        }
    }
}
