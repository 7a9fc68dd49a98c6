// The servers' stand-in: the supply boxes and the shop (open a box, buy a box, buy coins, the daily
// card deals, buy cards), from KF.db and the stored player.
//
// What a box holds (the server's own table; KF.db has the chests' prices, not their contents):
// the cards come from the player's unlocked grades (cards.unlock_grade_level <= the player's grade),
// picked at random, different cards each; "nor" and "ext" never share a card.
//   treasure_type  nor cards x copies   ext cards x copies (the best quality the pool has)
//   1 Small        2 x 3                -
//   2 Medium       3 x 5                -
//   3 Large        3 x 5                1 x 2
//   4 Super        4 x 8                2 x 3
// Prices: a box costs treasures.price (treasures.discount_price with discount=1) in its
// currency_type_num (1 coin, 2 diamond; 3 is not sold); a card costs cards.discount_price each in
// its currency_type_num, as the client deducts; coins cost diamonds at the client's coin packs.
// The daily deals are four cards of the player's unlocked grades, kept until the next midnight
// (UTC); while the guide is at its store steps (1, 4) they also hold the card it points at. A box opened
// at guide step 9 (the special guide's box, which the client starts at the fourth career win) takes the
// guide to step 10.
using System;
using System.Collections.Generic;
using System.Linq;
using BrareRa;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using static GameServer.Api;

namespace GameServer
{
    public static class ShopApi
    {
        static readonly Dictionary<int, (int nor, int norCopies, int ext, int extCopies)> BoxContents = new Dictionary<int, (int, int, int, int)>
        {
            { 1, (2, 3, 0, 0) }, { 2, (3, 5, 0, 0) }, { 3, (3, 5, 1, 2) }, { 4, (4, 8, 2, 3) },
        };
        /// <summary>Diamonds → coins, the client's coin packs (GamePlayData.LoadShopData).</summary>
        static readonly Dictionary<int, int> CoinPacks = new Dictionary<int, int> { { 60, 1000 }, { 500, 10000 }, { 4500, 100000 } };
        const int DealCount = 4;
        /// <summary>The card the guide has the player buy at its store steps (ShopItem.GuideControl).</summary>
        static readonly Dictionary<int, int> GuideCards = new Dictionary<int, int> { { 1, 15 }, { 4, 1 } };
        /// <summary>The guide step of the special guide's box (MainInterface.IsNeedGuide).</summary>
        const int SpecialGuideStep = 9;

        public static void Map(WebApplication app, ServerOptions s, GameData data, AccountStore accounts)
        {
            app.MapGet("/api/player/gamedata/open_treasure", (HttpContext ctx, int type) => WithPlayer(ctx, accounts, p =>
            {
                if (!BoxContents.TryGetValue(type, out var box)) return Reply(StatusCode.PARAMETER_ERROR, null, "no such box");
                if (p.Treasures[type] <= 0) return Reply(StatusCode.QUERY_FAILED, null, "没有该战利品");
                List<(int id, int quality)> pool = data.Query("SELECT card_num, card_quality_type FROM cards WHERE unlock_grade_level <= $grade",
                    r => (r.GetInt32(0), r.GetInt32(1)), ("$grade", p.Grade)).OrderBy(c => Random.Shared.Next()).ToList();
                var nor = pool.Take(box.nor).ToDictionary(c => c.id.ToString(), c => (object)box.norCopies);
                var ext = pool.Skip(box.nor).OrderByDescending(c => c.quality).Take(box.ext).ToDictionary(c => c.id.ToString(), c => (object)box.extCopies);
                p.Treasures[type]--;
                if (p.GuideStep == SpecialGuideStep) p.GuideStep++;
                foreach (var card in nor.Concat(ext)) AddCards(p, int.Parse(card.Key), (int)card.Value);
                return Reply(StatusCode.OPEN_TREASURE_SUCCESS, new Dictionary<string, object>
                {
                    { "cards", new Dictionary<string, object> { { "nor", nor }, { "ext", ext } } },
                });
            }));
            app.MapGet("/api/player/buy_treasure", (HttpContext ctx, int type, int? discount) => WithPlayer(ctx, accounts, p =>
            {
                var row = data.Query("SELECT currency_type_num, price, discount_price FROM treasures WHERE treasure_type = $type ORDER BY rowid LIMIT 1",
                    r => ((int currency, int price, int discounted)?)(r.GetInt32(0), r.GetInt32(1), r.GetInt32(2)), ("$type", type)).FirstOrDefault();
                if (row == null || !p.Treasures.ContainsKey(type)) return Reply(StatusCode.PARAMETER_ERROR, null, "no such box");
                int price = discount == 1 ? row.Value.discounted : row.Value.price;
                IResult failed = Pay(p, row.Value.currency, price);
                if (failed != null) return failed;
                p.Treasures[type]++;
                return Reply(StatusCode.BUY_TREASURE_SUCCESS, new Dictionary<string, object>
                {
                    { "treasures", AccountStore.TreasuresJson(p) }, { "coin", p.Coin }, { "diamond", p.Diamond },
                });
            }));
            app.MapGet("/api/player/buy_coin", (HttpContext ctx, int d) => WithPlayer(ctx, accounts, p =>
            {
                if (!CoinPacks.TryGetValue(d, out int coins)) return Reply(StatusCode.PARAMETER_ERROR, null, "no such coin pack");
                IResult failed = Pay(p, (int)AssetType.Diamond, d);
                if (failed != null) return failed;
                p.Coin += coins;
                return Reply(StatusCode.BUY_COIN_SUCCESS);
            }));
            app.MapGet("/api/player/shop/dailydeals", (HttpContext ctx) => WithPlayer(ctx, accounts, p =>
            {
                DateTime now = DateTime.UtcNow;
                if (now >= p.DealsUntil)
                {
                    p.Deals = data.Query("SELECT card_num FROM cards WHERE unlock_grade_level <= $grade", r => r.GetInt32(0), ("$grade", p.Grade))
                        .OrderBy(id => Random.Shared.Next()).Take(DealCount).OrderBy(id => id).ToArray();
                    p.DealsUntil = now.Date.AddDays(1);
                }
                if (GuideCards.TryGetValue(p.GuideStep, out int guideCard) && !p.Deals.Contains(guideCard))
                    p.Deals = p.Deals.Append(guideCard).ToArray();
                return Reply(StatusCode.QUERY_SUCCESS, new Dictionary<string, object>
                {
                    { "ddc", "[" + string.Join(",", p.Deals) + "]" }, { "rtime", (int)(p.DealsUntil - now).TotalSeconds },
                });
            }));
            app.MapGet("/api/player/buy_cards", (HttpContext ctx, int cid, int count) => WithPlayer(ctx, accounts, p =>
            {
                var row = data.Query("SELECT currency_type_num, discount_price FROM cards WHERE card_num = $id",
                    r => ((int currency, int price)?)(r.GetInt32(0), r.GetInt32(1)), ("$id", cid)).FirstOrDefault();
                if (row == null || count < 1) return Reply(StatusCode.PARAMETER_ERROR, null, "no such card");
                IResult failed = Pay(p, row.Value.currency, count * row.Value.price);
                if (failed != null) return failed;
                AddCards(p, cid, count);
                return Reply(StatusCode.PURCHASE_SUCCESS);
            }));
        }

        /// <summary>Takes the price in the currency (1 coin, 2 diamond), or the failure the client handles.</summary>
        static IResult Pay(Account p, int currency, int price)
        {
            if (currency == (int)AssetType.Coin)
            {
                if (p.Coin < price) return Reply(StatusCode.PURCHASE_FAILED_NOT_ENOUGH_COIN);
                p.Coin -= price;
                return null;
            }
            if (currency == (int)AssetType.Diamond)
            {
                if (p.Diamond < price) return Reply(StatusCode.PURCHASE_FAILED_NOT_ENOUGH_DIAMOND);
                p.Diamond -= price;
                return null;
            }
            return Reply(StatusCode.PARAMETER_ERROR, null, "not sold");
        }

        static void AddCards(Account p, int id, int count)
            => p.Cards[id] = p.Cards.TryGetValue(id, out var c) ? (c.num + count, c.level, c.bought) : (count, 1, 0);
    }
}
