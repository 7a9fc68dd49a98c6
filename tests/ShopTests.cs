using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using GameServer;
using Xunit;
using static Game.Tests.Scripts;

namespace Game.Tests
{
    /// <summary>Jobs H1-H4 and the novice guide's store step (J10): supply boxes and the shop, from the main menu.</summary>
    public class ShopTests
    {
        static int CardTotal(TestServer server, Account p) => server.Players.Locked(() => p.Cards.Values.Sum(c => c.num));

        // H1: the one box, a large one (3 cards x 5 and an extra card x 2), is opened, its cards are
        // revealed and added; with no box left, a player below level 4 is told the shop's boxes
        // unlock at level 4.
        [Fact]
        public void OpeningASupplyBoxRevealsItsCardsAndAddsThem()
        {
            using TestServer server = new TestServer();
            string start = ToMainMenu(server, out Account p);
            server.Players.Locked(() => { p.Treasures[1] = 0; p.Treasures[2] = 0; p.Treasures[3] = 1; return 0; });
            int before = CardTotal(server, p);
            using GameProcess game = new GameProcess();
            string output = server.Run(game, start + "click Button-Supply\nwait 2\nclick SupplyBox(Clone)/Button-Open\nwait 5\nshow\n"
                + "click Button-NorSure\nwait 1\nclick noSupplyBuyImediately\nwait 1\nshow\nquit\n");
            var screens = GameProcess.Screens(output);
            Assert.Equal(3, screens[0].Split("Text-Num \"x5\"").Length - 1);
            Assert.Equal(1, screens[0].Split("Text-Num \"x2\"").Length - 1);
            Assert.Contains("Button-NorSure", screens[0]);
            Assert.Contains("Text-Tip \"\\n玩家等级四级可解锁！\"", screens[1]);
            Assert.Equal(0, server.Players.Locked(() => p.Treasures[3]));
            Assert.Equal(before + 17, CardTotal(server, p));
        }

        /// <summary>A player with these diamonds opens the shop on a tab and buys its last item twice
        /// (the first time shown in screen 0, the second in screen 1).</summary>
        static List<string> BuyTheTabsLastItemTwice(TestServer server, int diamonds, string opening, out Account p)
        {
            string start = ToMainMenu(server, out p);
            Account a = p;
            server.Players.Locked(() => a.Diamond = diamonds);
            using GameProcess game = new GameProcess();
            string output = server.Run(game, start + opening + "wait 2\nclick ShopItem(Clone)/Button-Buy\nwait 2\nshow\n"
                + "click ShopItem(Clone)/Button-Buy\nwait 1\nshow\nquit\n");
            return GameProcess.Screens(output);
        }

        // H2: a supply box bought in the shop (the last of all its items: the super box, 450
        // diamonds); a second one with the 50 diamonds left shows the toast and the diamond filter.
        [Fact]
        public void ABoxIsBoughtInTheShopAndTooFewDiamondsSwitchTheFilter()
        {
            using TestServer server = new TestServer();
            var screens = BuyTheTabsLastItemTwice(server, 500, "click Button-Store\nwait 2\nclick Toggle-All\n", out Account p);
            Assert.Matches("Text-Title \"超级战利品\"\\s+Text-Num \"x1\"", screens[0]);
            Assert.Contains("Text-Diamond \"50\"", screens[0]);
            Assert.Contains("contentText \"钻石不足\"", screens[1]);
            Assert.Contains("Toggle-Diamond [x]", screens[1]);
            Assert.Equal((1, 50), server.Players.Locked(() => (p.Treasures[4], p.Diamond)));
        }

        // H3: the shop opens on the player's daily deals with their countdown; the bundle of the
        // last deal (Thor, epic: 5 at 180 diamonds) is bought, and a second bundle is short of diamonds.
        [Fact]
        public void TheDailyDealsAreShownAndACardBundleIsBought()
        {
            using TestServer server = new TestServer();
            string start = ToMainMenu(server, out Account p);
            server.Players.Locked(() => { p.Diamond = 1000; p.Deals = new[] { 3, 7 }; p.DealsUntil = DateTime.UtcNow.AddHours(1); return 0; });
            using GameProcess game = new GameProcess();
            string output = server.Run(game, start + "click Button-Store\nwait 2\nshow\nclick ShopItemBuyCard(Clone)/CardNumMax\nclick ShopItemBuyCard(Clone)/Button-Buy\nwait 2\nshow\n"
                + "click ShopItemBuyCard(Clone)/Button-Buy\nwait 1\nshow\nquit\n");
            var screens = GameProcess.Screens(output);
            Assert.Contains("Text-Title \"帝国装甲兵\"", screens[0]);
            Assert.Contains("Text-Title \"雷神\"", screens[0]);
            Assert.Contains("Text-RefenceCountDown \"下次刷新倒计时:00 : 59 :", screens[0]);
            Assert.Contains("Text-Diamond \"100\"", screens[1]);
            Assert.Contains("CardNum \"5/", screens[1]);
            Assert.Contains("contentText \"钻石不足\"", screens[2]);
            Assert.Contains("Toggle-Diamond [x]", screens[2]);
            Assert.Equal((5, 100), server.Players.Locked(() => (p.Cards[7].num, p.Diamond)));
        }

        // H4: the coin display's add button opens the shop on the coins; their last pack (4500
        // diamonds for 100000 coins) is bought, and a second one is short of diamonds: the toast,
        // the diamond filter and the shield's error.
        [Fact]
        public void CoinsAreBoughtWithDiamondsAndTooFewDiamondsSwitchTheFilter()
        {
            using TestServer server = new TestServer();
            var screens = BuyTheTabsLastItemTwice(server, 5000, "click Button-AddCoin\n", out Account p);
            Assert.Contains("Text-Coin \"101000\"", screens[0]);
            Assert.Contains("Text-Diamond \"500\"", screens[0]);
            Assert.Contains("contentText \"钻石不足\"", screens[1]);
            Assert.Contains("Toggle-Diamond [x]", screens[1]);
            Assert.Contains("Text-Tip \"购买失败:钻石不足\"", screens[1]);
            Assert.Equal((101000, 500), server.Players.Locked(() => (p.Coin, p.Diamond)));
        }

        // J10, the store step: the guide's hand leads to the store and to the guide's card among the
        // deals (15); buying it takes the guide to its next step (the card bag) on the server.
        [Fact]
        public void TheGuideLeadsToTheStoreToBuyACard()
        {
            using TestServer server = new TestServer();
            string start = ToMainMenu(server, out Account p);
            server.Players.Locked(() => p.GuideStep = 1);
            using GameProcess game = new GameProcess();
            string output = server.Run(game, start + "show\nclick NoticeGuidePanel/Button-Store\nwait 3\nshow\nclick NoticeGuidePanel/Button-Buy\nwait 2\nshow\nquit\n");
            var screens = GameProcess.Screens(output);
            Assert.Matches("NoticeGuidePanel\\s+Image-Bg\\s+Button-Store", screens[0]);
            Assert.Matches("NoticeGuidePanel\\s+Image-Bg\\s+Button-Buy[\\s\\S]*Text-Title \"飞龙\"", screens[1]);
            Assert.Contains("contentText \"购买成功\"", screens[2]);
            Assert.Matches("NoticeGuidePanel\\s+Image-Bg\\s+Button-Card", screens[2]);
            Assert.Equal((2, 1, 200), server.Players.Locked(() => (p.GuideStep, p.Cards[15].num, p.Coin)));
        }

        // The prices the jobs rest on: a box at its price or, with discount=1, its discount price;
        // too few coins (701) or diamonds (702) change nothing; a card costs its discount price.
        [Fact]
        public void PurchasesChargeTheirPriceAndRefuseWhatTheAccountCannotPay()
        {
            using TestServer server = new TestServer();
            Account p = server.AddAccount("pilot_one", "abc123", "老玩家");
            server.Players.Locked(() => { p.Token = "t1"; p.Coin = 1000; p.Diamond = 500; return 0; });
            using HttpClient http = new HttpClient { BaseAddress = new Uri("http://127.0.0.1:" + server.Settings.BoundPort) };
            http.DefaultRequestHeaders.Add("Authorization", "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("t1:unused")));
            int Code(string url) => JsonDocument.Parse(http.GetStringAsync(url).Result).RootElement.GetProperty("code").GetInt32();

            Assert.Equal(704, Code("/api/player/buy_treasure?type=4&discount=1"));
            Assert.Equal(140, server.Players.Locked(() => p.Diamond));
            Assert.Equal(702, Code("/api/player/buy_treasure?type=4"));
            Assert.Equal(701, Code("/api/player/buy_treasure?type=2"));
            Assert.Equal(702, Code("/api/player/buy_coin?d=500"));
            Assert.Equal(700, Code("/api/player/buy_cards?cid=4&count=1"));
            Assert.Equal(701, Code("/api/player/buy_cards?cid=4&count=1"));
            Assert.Equal((1, 140, 200), server.Players.Locked(() => (p.Treasures[4], p.Diamond, p.Coin)));
        }
    }
}
