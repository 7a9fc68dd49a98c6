using System;
using System.IO;
using System.Text.RegularExpressions;
using GameServer;
using Xunit;
using static Game.Tests.Scripts;

namespace Game.Tests
{
    /// <summary>The gift bags and the diamond packs bought with real money through the
    /// device's billing, which answers unpaid unless the test writes its paid switch (an order code the
    /// server holds as paid) into the game's data folder; the server credits an order once.</summary>
    public class PayTests
    {
        /// <summary>Whether the shield is down: nothing under UIRootHttp.</summary>
        static bool Unshielded(string screen) => Regex.IsMatch(screen.Replace("\r", ""), "UIRootHttp\n(\\[GUI\\].*\n)*$");

        /// <summary>Taps the buy button of a purchase the billing answers unpaid: the screen once the answer has lifted the
        /// shield. Then switches the billing to pay with a paid order of this pay point (read at the next purchase).</summary>
        static string UnpaidThenSwitch(TestServer server, GameProcess game, Account p, int payPoint, string buy)
        {
            string order = server.Players.Locked(() => server.Players.PaidOrder(p, payPoint));
            game.Send(buy);
            game.WaitFor("pay point " + payPoint + ": not paid", 60);
            string screen = game.ShowUntil(Unshielded, 60);
            File.WriteAllText(Path.Combine(game.DataDir, "paid-order.txt"), order);
            return screen;
        }

        // The gift bag from the main menu's icon, browsed with the arrows (right to the second bag,
        // left twice round to the last, 铜墙铁壁 at 68); buying it answers unpaid, the shield lifts and
        // nothing is credited. From the shop's gift bag tab, with the test's paid switch, the server
        // credits it (4 large boxes, 8000 coins) and the tip says so.
        [Fact]
        public void TheGiftBagIsBrowsedAndBoughtUnpaidThenPaid()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            Account p = ToMainMenu(server, game);
            string first = game.Until("click GiftBag\n", "TitleBg <qjfTitleBg>");
            string second = game.Until("click RightArrow\n", "TitleBg <jylmTitleBg>");
            game.Until("click LeftArrow\n", "TitleBg <qjfTitleBg>");
            string last = game.Until("click LeftArrow\n", "TitleBg <tqtbTitleBg>");
            string unpaid = UnpaidThenSwitch(server, game, p, 10, "click Buy\n");
            game.Until("click GiftBagPanelGo/Close\n", Without("GiftBagPanelGo"));
            game.Until("click Button-Store\n", "ShopPanel");
            game.Until("click Toggle-GiftBag\n", "GiftBagPanelGo");
            string paid = game.Until("click Buy\n", "Text-Tip \"购买成功\"");
            Assert.Contains("TitleBg <qjfTitleBg>", first);
            Assert.Contains("Price \"现价<color=red><size=45>198</size></color>元\"", first);
            Assert.Contains("TitleBg <jylmTitleBg>", second);
            Assert.Contains("TitleBg <tqtbTitleBg>", last);
            Assert.Contains("Price \"现价<color=red><size=45>68</size></color>元\"", last);
            Assert.True(Unshielded(unpaid), unpaid);
            Assert.Contains("Text-Coin \"1000\"", unpaid);
            Assert.Contains("Text-Tip \"购买成功\"", paid);
            Assert.Contains("Text-Coin \"9000\"", paid);
            Assert.Equal((4, 9000), server.Players.Locked(() => (p.Treasures[3], p.Coin)));
        }

        // A diamond pack bought in the shop (the diamond tab's last, 6480): unpaid, the shield lifts
        // and nothing is credited; with the test's paid switch the server credits it, doubled as the
        // pack's first purchase, the diamonds show and the pack's badge turns to its later extra; the same
        // order code a second time is refused.
        [Fact]
        public void ADiamondPackIsUnpaidThenPaidOnceForItsOrder()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            Account p = ToMainMenu(server, game);
            const string Buy = "click ShopItem(Clone)/Button-Buy\n";
            game.Until("click Button-AddDiamond\n", "ShopItem(Clone)");
            string unpaid = UnpaidThenSwitch(server, game, p, 6, Buy);
            string paid = game.Until(Buy, "Text-Diamond \"13060\"");
            // The same order again: the billing's second paid answer, then the server's refusal lifts the shield.
            game.Send(Buy);
            game.WaitFor("pay point 6: paid, order(?s:.*)pay point 6: paid, order", 60);
            string again = game.ShowUntil(Unshielded, 60);
            Assert.True(Unshielded(unpaid), unpaid);
            Assert.Contains("Text-Diamond \"100\"", unpaid);
            Assert.Contains("Text-Diamond \"13060\"", paid);
            Assert.Contains("Text-DiamondNum \"1288\"", paid);
            Assert.True(Unshielded(again), again);
            Assert.Contains("Text-Diamond \"13060\"", again);
            Assert.Equal(13060, server.Players.Locked(() => p.Diamond));
        }
    }
}
