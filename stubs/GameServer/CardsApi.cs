// The servers' stand-in: the cards and decks API (the decks' upload, the default deck, a card's
// upgrade) and the novice guide's progress. Each answer is worked out from the request and the
// stored player, and changes what is stored; an upgrade's cost is the cards_upgrade row of KF.db
// for the card's current level.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using BrareRa;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace GameServer
{
    public static class CardsApi
    {
        const int DeckSize = 6;

        public static void Map(WebApplication app, ServerOptions s, GameData data, AccountStore accounts)
        {
            // The client sends every race's three decks ("deck_<race>_<1..3>": "[ids]"), also for
            // the race values past the three races, which hold no deck and are passed over. A deck
            // holds at most six different cards of its race that the player owns.
            app.MapPost("/api/player/gamedata/update_deck", async (HttpContext ctx) =>
            {
                var a = await Api.Args(ctx);
                return Api.WithPlayer(ctx, accounts, p =>
                {
                    if (a == null) return Api.Reply(StatusCode.PARAMETER_ERROR, null, "bad request");
                    var decks = new Dictionary<string, string>();
                    foreach (string key in p.Decks.Keys)
                    {
                        string value = Api.Str(a, key);
                        if (value == null) continue;
                        int race = key[5] - '0';
                        int[] ids;
                        try { ids = JsonSerializer.Deserialize<int[]>(value); }
                        catch (JsonException) { return Api.Reply(StatusCode.PARAMETER_ERROR, null, "bad deck " + key); }
                        if (ids == null || ids.Length > DeckSize || ids.Distinct().Count() != ids.Length
                            || ids.Any(id => !p.Cards.TryGetValue(id, out var c) || c.level == 0 || !data.Cards.Exists(x => x.id == id && x.race == race)))
                            return Api.Reply(StatusCode.PARAMETER_ERROR, null, "bad deck " + key);
                        decks[key] = "[" + string.Join(",", ids) + "]";
                    }
                    foreach (var kv in decks) p.Decks[kv.Key] = kv.Value;
                    return Api.Reply(StatusCode.QUERY_SUCCESS);
                });
            });

            // deckKey is deck_<race>_<index>, the index 0-based here (0..2), as gamedata/cards
            // hands it back in def_sel_deck_<race>_index.
            app.MapGet("/api/player/gamedata/default_deck", (HttpContext ctx, string deckKey) => Api.WithPlayer(ctx, accounts, p =>
            {
                Match m = Regex.Match(deckKey ?? "", @"^deck_([1-3])_([0-2])$");
                if (!m.Success) return Api.Reply(StatusCode.PARAMETER_ERROR, null, "bad deckKey");
                p.DefaultDeck[int.Parse(m.Groups[1].Value) - 1] = int.Parse(m.Groups[2].Value);
                return Api.Reply(StatusCode.QUERY_SUCCESS);
            }));

            // An upgrade spends the cards and coins of the card's current level and raises it by one.
            app.MapGet("/api/player/gamedata/upgrade_card", (HttpContext ctx, int cardID) => Api.WithPlayer(ctx, accounts, p =>
            {
                if (!p.Cards.TryGetValue(cardID, out var card) || card.level == 0) return Api.Reply(StatusCode.UPGRADE_CARD_FAILED_CARD_NOT_EXIST);
                var cost = UpgradeCost(data, cardID, card.level);
                if (cost == null) return Api.Reply(StatusCode.UPGRADE_CARD_FAILED_MAX_LV);
                if (card.num < cost.Value.cards) return Api.Reply(StatusCode.UPGRADE_CARD_FAILED_NOT_ENOUGH_CARD);
                if (p.Coin < cost.Value.coin) return Api.Reply(StatusCode.UPGRADE_CARD_FAILED_NOT_ENOUGH_COIN);
                p.Coin -= cost.Value.coin;
                p.Cards[cardID] = card = (card.num - cost.Value.cards, card.level + 1, card.bought);
                return Api.Reply(StatusCode.UPGRADE_CARD_SUCCESS, new Dictionary<string, object>
                {
                    { "cardID", cardID }, { "cardNum", card.num }, { "cardLevel", card.level }, { "coin", p.Coin },
                });
            }));

            app.MapGet("/api/player/guide/progress/achieve_a_step", (HttpContext ctx) => Api.WithPlayer(ctx, accounts, p =>
            {
                p.GuideStep++;
                return Api.Reply(StatusCode.ARCHIVE_GUIDE_A_STEP_SUCCESS, new Dictionary<string, object> { { "gdps", p.GuideStep } });
            }));
        }

        /// <summary>The cards and coins that take a card from this level to the next, or null at its top level.</summary>
        static (int cards, int coin)? UpgradeCost(GameData data, int card, int level)
        {
            return data.Query("SELECT upg_next_cost_card, upg_next_cost_coin FROM cards_upgrade WHERE card_num = $card AND card_level = $level"
                + " AND EXISTS (SELECT 1 FROM cards_upgrade WHERE card_num = $card AND card_level = $level + 1)",
                r => ((int cards, int coin)?)(r.GetInt32(0), r.GetInt32(1)), ("$card", card), ("$level", level)).FirstOrDefault();
        }
    }
}
