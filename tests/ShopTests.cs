using System;
using System.Linq;
using System.Text.RegularExpressions;
using GameServer;
using Xunit;
using static Game.Tests.Scripts;

namespace Game.Tests
{
    /// <summary>Supply boxes and the shop, and the novice guide's store step, from the main menu.</summary>
    public class ShopTests
    {
        static int CardTotal(TestServer server, Account p) => server.Players.Locked(() => p.Cards.Values.Sum(c => c.num));

        // The one box, a large one (3 cards x 5 and an extra card x 2), is opened, its cards are
        // revealed and added; with no box left, a player below level 4 is told the shop's boxes
        // unlock at level 4.
        [Fact]
        public void OpeningASupplyBoxRevealsItsCardsAndAddsThem()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            Account p = ToMainMenu(server, game, setup: a => { a.Treasures[1] = 0; a.Treasures[2] = 0; a.Treasures[3] = 1; });
            int before = CardTotal(server, p);
            game.Until("click Button-Supply\n", "SupplyBox(Clone)");
            // Its sure button shows once every card is revealed.
            string opened = game.Until("click SupplyBox(Clone)/Button-Open\n", "Button-NorSure");
            game.Until("click Button-NorSure\n", s => s.Contains("noSupplyBuyImediately") && !s.Contains("SupplyOpenPanel"));
            string tip = game.Until("click noSupplyBuyImediately\n", "TipPanel");
            Assert.Equal(3, opened.Split("Text-Num \"x5\"").Length - 1);
            Assert.Equal(1, opened.Split("Text-Num \"x2\"").Length - 1);
            Assert.Contains("Button-NorSure", opened);
            Assert.Contains("Text-Tip \"\\n玩家等级四级可解锁！\"", tip);
            Assert.Equal(0, server.Players.Locked(() => p.Treasures[3]));
            Assert.Equal(before + 17, CardTotal(server, p));
        }

        /// <summary>A player with these diamonds opens the shop on a tab (its items show) and buys its last item twice:
        /// the screen once the first purchase shows (bought), and the one with the second's toast.</summary>
        static (string first, string second) BuyTheTabsLastItemTwice(TestServer server, GameProcess game, int diamonds, Func<GameProcess, string> opening,
            string bought, out Account p)
        {
            p = ToMainMenu(server, game, setup: a => a.Diamond = diamonds);
            opening(game);
            string first = game.Until("click ShopItem(Clone)/Button-Buy\n", bought);
            return (first, Toast(game, "click ShopItem(Clone)/Button-Buy\n", "钻石不足"));
        }

        // A supply box bought in the shop (the last of all its items: the super box, 450
        // diamonds); a second one with the 50 diamonds left shows the toast and the diamond filter.
        [Fact]
        public void ABoxIsBoughtInTheShopAndTooFewDiamondsSwitchTheFilter()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            var (first, second) = BuyTheTabsLastItemTwice(server, game, 500, g =>
            {
                g.Until("click Button-Store\n", "ShopPanel");
                return g.Until("click Toggle-All\n", s => s.Contains("Toggle-All [x]") && s.Contains("ShopItem(Clone)"));
            }, "Text-Diamond \"50\"", out Account p);
            Assert.Matches("Text-Title \"超级战利品\"\\s+Text-Num \"x1\"", first);
            Assert.Contains("Text-Diamond \"50\"", first);
            Assert.Contains("contentText \"钻石不足\"", second);
            Assert.Contains("Toggle-Diamond [x]", second);
            Assert.Equal((1, 50), server.Players.Locked(() => (p.Treasures[4], p.Diamond)));
        }

        // The shop opens on the player's daily deals with their countdown; the bundle of the
        // last deal (Thor, epic: 5 at 180 diamonds) is bought, and a second bundle is short of diamonds.
        [Fact]
        public void TheDailyDealsAreShownAndACardBundleIsBought()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            Account p = ToMainMenu(server, game, setup: a => { a.Diamond = 1000; a.Deals = new[] { 3, 7 }; a.DealsUntil = DateTime.UtcNow.AddHours(1); });
            string deals = game.Until("click Button-Store\n", "ShopItemBuyCard(Clone)");
            string bought = game.Until("click ShopItemBuyCard(Clone)/CardNumMax\nclick ShopItemBuyCard(Clone)/Button-Buy\n", "Text-Diamond \"100\"");
            string refused = Toast(game, "click ShopItemBuyCard(Clone)/Button-Buy\n", "钻石不足");
            Assert.Contains("Text-Title \"帝国装甲兵\"", deals);
            Assert.Contains("Text-Title \"雷神\"", deals);
            Assert.Contains("Text-RefenceCountDown \"下次刷新倒计时:00 : 59 :", deals);
            Assert.Contains("Text-Diamond \"100\"", bought);
            Assert.Contains("CardNum \"5/", bought);
            Assert.Contains("contentText \"钻石不足\"", refused);
            Assert.Contains("Toggle-Diamond [x]", refused);
            Assert.Equal((5, 100), server.Players.Locked(() => (p.Cards[7].num, p.Diamond)));
        }

        // The coin display's add button opens the shop on the coins; their last pack (4500
        // diamonds for 100000 coins) is bought, and a second one is short of diamonds: the toast,
        // the diamond filter and the shield's error.
        [Fact]
        public void CoinsAreBoughtWithDiamondsAndTooFewDiamondsSwitchTheFilter()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            var (first, second) = BuyTheTabsLastItemTwice(server, game, 5000, g => g.Until("click Button-AddCoin\n", "ShopItem(Clone)"),
                "Text-Coin \"101000\"", out Account p);
            Assert.Contains("Text-Coin \"101000\"", first);
            Assert.Contains("Text-Diamond \"500\"", first);
            Assert.Contains("contentText \"钻石不足\"", second);
            Assert.Contains("Toggle-Diamond [x]", second);
            Assert.Contains("Text-Tip \"购买失败:钻石不足\"", second);
            Assert.Equal((101000, 500), server.Players.Locked(() => (p.Coin, p.Diamond)));
        }

        // The novice guide's store step: the guide's hand leads to the store and to the guide's card
        // among the deals (15); buying it takes the guide to its next step (the card bag) on the server.
        [Fact]
        public void TheGuideLeadsToTheStoreToBuyACard()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            Account p = ToMainMenu(server, game, setup: a => a.GuideStep = 1);
            const string Store = "NoticeGuidePanel\\s+Image-Bg\\s+Button-Store", Buy = "NoticeGuidePanel\\s+Image-Bg\\s+Button-Buy[\\s\\S]*Text-Title \"飞龙\"";
            const string Card = "NoticeGuidePanel\\s+Image-Bg\\s+Button-Card";
            string menu = game.ShowUntil(s => Regex.IsMatch(s, Store), 60);
            string shop = game.Until("click NoticeGuidePanel/Button-Store\n", s => Regex.IsMatch(s, Buy));
            // The shop closes with the toast once the server has stored the guide's next step.
            game.Send("click NoticeGuidePanel/Button-Buy\n");
            string bought = game.ShowUntil(s => s.Contains("contentText \"购买成功\"") && Regex.IsMatch(s, Card), 60, 0.3);
            Assert.Matches(Store, menu);
            Assert.Matches(Buy, shop);
            Assert.Contains("contentText \"购买成功\"", bought);
            Assert.Matches(Card, bought);
            Assert.Equal((2, 1, 200), server.Players.Locked(() => (p.GuideStep, p.Cards[15].num, p.Coin)));
        }
    }
}
