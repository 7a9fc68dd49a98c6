using System.Linq;
using GameServer;
using Xunit;
using static Game.Tests.Scripts;

namespace Game.Tests
{
    /// <summary>Jobs D1-D5 and the novice guide's card steps (J10): cards and decks from the main menu, against the servers' stand-in.</summary>
    public class CardsTests
    {
        const string OpenBag = "click Button-Card\nwait 2\n";
        /// <summary>Selects the last card of the collection (the highest id when every card is owned) and equips it.</summary>
        const string EquipLastPocketCard = "click CardGridPanel/Button-Card\nwait 1\nclick CardBag/Button-Equip\nwait 1\n";

        static readonly int[] AllCards = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24, 25, 26, 27, 28, 29, 30,
                                           41, 42, 43, 44, 45, 46, 47, 101, 102, 103, 104, 105, 106, 107, 108 };

        static void OwnAll(Account p) { foreach (int id in AllCards) if (!p.Cards.ContainsKey(id)) p.Cards[id] = (1, 1, 0); }

        // D1: a card equipped into a free slot of a Science deck, and one into the full Fear deck
        // (its cards shake, and a tap on one swaps it out), are stored by the server on Back.
        [Fact]
        public void CardsEquippedIntoTwoRacesDecksAreStoredOnBack()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            string start = ToMainMenu(server, out Account p);
            server.Players.Locked(() => { OwnAll(p); p.Decks["deck_1_1"] = "[1,2,3,4,6]"; return 0; });
            string output = server.Run(game, start + OpenBag + EquipLastPocketCard + "click Toggle-Fear\nwait 1\n" + EquipLastPocketCard
                + "click CardEquip1/Button-Card\nwait 1\nshow\nclick CardBag/Button-Back\nwait 2\nshow\nquit\n");
            var screens = GameProcess.Screens(output);
            Assert.Contains("虫网束缚", screens[0].Substring(screens[0].IndexOf("CardEquip1"), screens[0].IndexOf("CardEquip2") - screens[0].IndexOf("CardEquip1")));
            Assert.DoesNotContain("CardBag", screens[1]);
            server.Players.Locked(() =>
            {
                Assert.Equal("[1,2,3,4,6,103]", p.Decks["deck_1_1"]);
                Assert.Equal("[106,12,13,14,16,20]", p.Decks["deck_2_1"]);
                return 0;
            });
        }

        // D1's check: a Back on the Fear tab keeps Fear as the chosen race; at level 1 Fear counts
        // as locked, so the window opens on Fear while the controller's race stays Science, and a
        // Fear card's Equip is ignored.
        [Fact]
        public void ACardOfAnotherRaceThanTheControllersIsIgnored()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            string start = ToMainMenu(server, out Account p);
            server.Players.Locked(() => { OwnAll(p); p.Decks["deck_2_2"] = "[11,12,13,14,15]"; return 0; });
            string output = server.Run(game, start + OpenBag + "click Toggle-Fear\nwait 1\nclick CardBag/Button-Back\nwait 2\n" + OpenBag
                + "click Toggle-Index2\nwait 1\n" + EquipLastPocketCard + "show\nclick CardBag/Button-Back\nwait 2\nquit\n");
            string screen = Last(output);
            Assert.Contains("Toggle-Fear [x]", screen);
            Assert.Contains("CardEquip6\n              Image-Bg", screen.Replace("\r", ""));
            Assert.Equal("[11,12,13,14,15]", server.Players.Locked(() => p.Decks["deck_2_2"]));
        }

        // D2: the Default button shows on a deck other than the race's default; a tap makes it the
        // default on the server (0-based) and hides the button.
        [Fact]
        public void ChoosingTheDefaultDeckIsStored()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            string start = ToMainMenu(server, out Account p);
            string output = server.Run(game, start + OpenBag + "click Toggle-Index2\nwait 1\nshow\nclick Button-Default\nwait 1\nshow\n"
                + "click Toggle-Fear\nwait 1\nclick Toggle-Index3\nwait 1\nclick Button-Default\nwait 1\nshow\nquit\n");
            var screens = GameProcess.Screens(output);
            Assert.Contains("Button-Default", screens[0]);
            Assert.DoesNotContain("Button-Default", screens[1]);
            Assert.DoesNotContain("Button-Default", screens[2]);
            Assert.Equal(new[] { 1, 2, 0 }, server.Players.Locked(() => p.DefaultDeck.ToArray()));
        }

        // D3: the detail of a soldier and of a spell shows its name, level and stats.
        [Fact]
        public void CardDetailShowsTheStats()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            string start = ToMainMenu(server, out Account p);
            string output = server.Run(game, start + OpenBag + "click CardEquip1/Button-Card\nwait 1\nclick CardEquip1/Button-Info\nwait 1\nshow\n"
                + "click CardDetail/Button-Close\nwait 1\nclick CardEquip6/Button-Card\nwait 1\nclick CardEquip6/Button-Info\nwait 1\nshow\nquit\n");
            var screens = GameProcess.Screens(output);
            Assert.Contains("Text-Name \"帝国禁卫\"", screens[0]);
            Assert.Contains("Text-Level \"1级\"", screens[0]);
            Assert.Contains("Text-Title \"生命值：\"\n              Text-Content \"180\"", screens[0].Replace("\r", ""));
            Assert.Contains("Text-Title \"攻击力：\"\n              Text-Content \"22\"", screens[0].Replace("\r", ""));
            Assert.Contains("Text-Name \"能量护盾\"", screens[1]);
            Assert.Contains("Text-Exp1 \"1 / 2\"", screens[1]);
        }

        // D4: two upgrades in a row; the server takes each level's cards and coins, and the detail
        // and the coins follow.
        [Fact]
        public void UpgradingACardSpendsItsCost()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            string start = ToMainMenu(server, out Account p);
            server.Players.Locked(() => p.Cards[1] = (10, 1, 0));
            string output = server.Run(game, start + OpenBag + "click CardEquip1/Button-Card\nwait 1\nclick CardEquip1/Button-Upg\nwait 1\n"
                + "click OtherButton-Upg\nwait 2\nshow\nclick OtherButton-Upg\nwait 2\nshow\nquit\n");
            var screens = GameProcess.Screens(output);
            Assert.Contains("Text-Level \"2级\"", screens[0]);
            Assert.Contains("Text-Exp2 \"8 / 4\"", screens[0]);
            Assert.Contains("Text-Coin \"980\"", screens[0]);
            Assert.Contains("Text-Level \"3级\"", screens[1]);
            Assert.Contains("Text-Coin \"930\"", screens[1]);
            Assert.Equal((4, 3, 0), server.Players.Locked(() => p.Cards[1]));
            Assert.Equal(930, server.Players.Locked(() => p.Coin));
        }

        // D4's check: with fewer coins than the cost the client sends nothing, shows "金币不足" and
        // opens the shop.
        [Fact]
        public void UpgradingWithTooFewCoinsShowsTheToast()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            string start = ToMainMenu(server, out Account p);
            server.Players.Locked(() => { p.Cards[1] = (5, 1, 0); p.Coin = 10; return 0; });
            string output = server.Run(game, start + OpenBag + "click CardEquip1/Button-Card\nwait 1\nclick CardEquip1/Button-Upg\nwait 1\n"
                + "click OtherButton-Upg\nwait 0.3\nshow\nquit\n");
            Assert.Contains("contentText \"金币不足\"", Last(output));
            Assert.Contains("ShopPanel", Last(output));
            Assert.DoesNotContain("upgrade_card", output);
            Assert.Equal((5, 1, 0), server.Players.Locked(() => p.Cards[1]));
        }

        // The server's upgrade rules, for a client whose data went stale after login: too few
        // cards, the top level and too few coins each leave the card as it was, with their texts.
        [Fact]
        public void TheServerRefusesAnUpgradeItCannotPay()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            string start = ToMainMenu(server, out Account p);
            server.Players.Locked(() => p.Cards[1] = (5, 1, 0));
            server.Start(game);
            game.Send(start + OpenBag + "click CardEquip1/Button-Card\nwait 1\nclick CardEquip1/Button-Upg\nwait 1\nshow\n");
            game.WaitFor("CardDetailPanel", 60);
            const string Upgrade = "click OtherButton-Upg\nwait 1\nshow\nclick ErrorPanel/Button-Sure\nwait 1\n";
            server.Players.Locked(() => p.Cards[1] = (1, 1, 0));
            game.Send(Upgrade);
            game.WaitFor("升级卡牌失败:卡牌不足");
            server.Players.Locked(() => p.Cards[1] = (50, 6, 0));
            game.Send(Upgrade);
            game.WaitFor("升级卡牌失败:已达到最高级");
            server.Players.Locked(() => { p.Cards[1] = (5, 1, 0); p.Coin = 5; return 0; });
            game.Send(Upgrade);
            game.WaitFor("升级卡牌失败:金币不足");
            game.Send("quit\n");
            game.End();
            Assert.Equal((5, 1, 0), server.Players.Locked(() => p.Cards[1]));
            Assert.Equal(5, server.Players.Locked(() => p.Coin));
        }

        // D5: a card from a supply box, looked at in detail, offers the unlock button; it asks
        // whether to spend 99 diamonds; its confirm does nothing (the tip stays), its close closes it.
        [Fact]
        public void TheUnlockButtonOnlyAsks()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            string start = ToMainMenu(server, out Account p);
            server.Players.Locked(() => { p.Treasures[1] = 1; p.Treasures[2] = 0; return 0; });
            string output = server.Run(game, start + "click Button-Supply\nwait 2\nclick SupplyBox(Clone)/Button-Open\nwait 5\n"
                + "click SupplyCard(Clone)/Button-Check\nwait 1\nclick CardDetail/Button-unLock\nwait 1\nshow\nclick Tip/Button-Sure\nwait 1\nshow\n"
                + "click Tip/Button-Close\nwait 1\nshow\nquit\n");
            var screens = GameProcess.Screens(output);
            Assert.Contains("你是否花费99钻石购买\\n这张卡片", screens[0]);
            Assert.Contains("TipPanel", screens[1]);
            Assert.DoesNotContain("TipPanel", screens[2]);
            Assert.Contains("CardDetailPanel", screens[2]);
            Assert.Equal(100, server.Players.Locked(() => p.Diamond));
        }

        // J10, step 2: the guide's hand leads from the Card button to the first card of the
        // collection and to its Equip; the equip moves the stored guide step on.
        [Fact]
        public void GuideStepTwoLeadsToEquippingACard()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            string start = ToMainMenu(server, out Account p);
            server.Players.Locked(() => { p.GuideStep = 2; p.Decks["deck_1_1"] = "[1,2,3,4,6]"; return 0; });
            string output = server.Run(game, start + "show\n" + OpenBag + "click NoticeGuidePanel/Button-Card\nwait 1\nshow\n"
                + "click NoticeGuidePanel/Button-Equip\nwait 2\nshow\nquit\n");
            var screens = GameProcess.Screens(output);
            Assert.Contains("tipsText \"进入我的收藏\"", screens[0]);
            Assert.Contains("Button-Equip", screens[1].Substring(screens[1].IndexOf("NoticeGuidePanel")));
            Assert.Contains("能量护盾", screens[2].Substring(screens[2].IndexOf("CardEquip6")));
            Assert.Equal(3, server.Players.Locked(() => p.GuideStep));
        }

        // J10, step 5: the hand leads to an upgradable card, its upgrade button and the detail's
        // upgrade; the upgrade moves the stored guide step on.
        [Fact]
        public void GuideStepFiveLeadsToUpgradingACard()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            string start = ToMainMenu(server, out Account p);
            server.Players.Locked(() => { p.GuideStep = 5; p.Cards[1] = (5, 1, 0); return 0; });
            string output = server.Run(game, start + OpenBag + "click NoticeGuidePanel/Button-Card\nwait 1\nclick NoticeGuidePanel/Button-Upg\nwait 1\nshow\n"
                + "click NoticeGuidePanel/OtherButton-Upg\nwait 2\nquit\n");
            Assert.Contains("OtherButton-Upg", Last(output).Substring(Last(output).IndexOf("NoticeGuidePanel")));
            Assert.Equal(6, server.Players.Locked(() => p.GuideStep));
            Assert.Equal((3, 2, 0), server.Players.Locked(() => p.Cards[1]));
        }
    }
}
