using System;
using System.Linq;
using GameServer;
using Xunit;
using static Game.Tests.Scripts;

namespace Game.Tests
{
    /// <summary>Cards and decks from the main menu, and the novice guide's card steps, against the servers' stand-in.</summary>
    public class CardsTests
    {
        static readonly int[] AllCards = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24, 25, 26, 27, 28, 29, 30,
                                           41, 42, 43, 44, 45, 46, 47, 101, 102, 103, 104, 105, 106, 107, 108 };

        static void OwnAll(Account p) { foreach (int id in AllCards) if (!p.Cards.ContainsKey(id)) p.Cards[id] = (1, 1, 0); }

        /// <summary>The card bag from the main menu.</summary>
        static string OpenBag(GameProcess game) => game.Until("click Button-Card\n", "CardEquipPanel");

        /// <summary>What the screen shows in the deck's slot n (1-6).</summary>
        static string Slot(string screen, int n)
        {
            int from = screen.IndexOf("CardEquip" + n), to = from < 0 ? -1 : screen.IndexOf(n < 6 ? "CardEquip" + (n + 1) : "CardController", from);
            return to < 0 ? "" : screen.Substring(from, to - from);
        }

        /// <summary>Selects the last card of the collection (the highest id when every card is owned): its Equip shows.</summary>
        static string SelectLastPocketCard(GameProcess game) => game.Until("click CardGridPanel/Button-Card\n", "Button-Equip");

        /// <summary>Selects the card of slot n, then taps its button (Button-Info or Button-Upg) once it shows: the detail.</summary>
        static string SlotDetail(GameProcess game, int n, string button)
        {
            game.Until("click CardEquip" + n + "/Button-Card\n", s => Slot(s, n).Contains(button));
            return game.Until("click CardEquip" + n + "/" + button + "\n", "CardDetailPanel");
        }

        /// <summary>Taps Back: the main menu once the server has stored the decks (the window closes on its reply).</summary>
        static string Back(GameProcess game) => game.Until("click CardBag/Button-Back\n", Without("CardBagPanel"));

        // A card equipped into a free slot of a Science deck, and one into the full Fear deck
        // (its cards shake, and a tap on one swaps it out), are stored by the server on Back.
        [Fact]
        public void CardsEquippedIntoTwoRacesDecksAreStoredOnBack()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            Account p = ToMainMenu(server, game, setup: a => { OwnAll(a); a.Decks["deck_1_1"] = "[1,2,3,4,6]"; });
            OpenBag(game);
            SelectLastPocketCard(game);
            game.Until("click CardBag/Button-Equip\n", s => Slot(s, 6).Contains("冰冻炸弹"));
            game.Until("click Toggle-Fear\n", s => Slot(s, 1).Contains("跳虫"));
            SelectLastPocketCard(game);
            // The slots are full: their cards shake, which hides their counts.
            game.Until("click CardBag/Button-Equip\n", s => Slot(s, 1).Contains("跳虫") && !Slot(s, 1).Contains("Text-Exp1"));
            Assert.Contains("虫网束缚", Slot(game.Until("click CardEquip1/Button-Card\n", s => Slot(s, 1).Contains("虫网束缚")), 1));
            Assert.DoesNotContain("CardBag", Back(game));
            server.Players.Locked(() =>
            {
                Assert.Equal("[1,2,3,4,6,103]", p.Decks["deck_1_1"]);
                Assert.Equal("[106,12,13,14,16,20]", p.Decks["deck_2_1"]);
                return 0;
            });
        }

        // The equip check: a Back on the Fear tab keeps Fear as the chosen race; at level 1 Fear
        // counts as locked, so the window opens on Fear while the controller's race stays Science,
        // and a Fear card's Equip is ignored.
        [Fact]
        public void ACardOfAnotherRaceThanTheControllersIsIgnored()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            Account p = ToMainMenu(server, game, setup: a => { OwnAll(a); a.Decks["deck_2_2"] = "[11,12,13,14,15]"; });
            OpenBag(game);
            game.Until("click Toggle-Fear\n", "Toggle-Fear [x]");
            Back(game);
            OpenBag(game);
            game.Until("click Toggle-Index2\n", "Toggle-Index2 [x]");
            SelectLastPocketCard(game);
            // Nothing shows that the tap was ignored: a short wait (an equip moves the card into its slot in 0.3 s).
            string screen = game.Show("click CardBag/Button-Equip\nwait 1\n");
            Assert.Contains("Toggle-Fear [x]", screen);
            Assert.Contains("CardEquip6\n              Image-Bg", screen.Replace("\r", ""));
            Back(game);
            Assert.Equal("[11,12,13,14,15]", server.Players.Locked(() => p.Decks["deck_2_2"]));
        }

        // The Default button shows on a deck other than the race's default; a tap makes it the
        // default on the server (0-based) and hides the button.
        [Fact]
        public void ChoosingTheDefaultDeckIsStored()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            Account p = ToMainMenu(server, game);
            OpenBag(game);
            Assert.Contains("Button-Default", game.Until("click Toggle-Index2\n", "Toggle-Index2 [x]"));
            Assert.DoesNotContain("Button-Default", game.Until("click Button-Default\n", Without("Button-Default")));
            game.Until("click Toggle-Fear\n", "Toggle-Fear [x]");
            game.Until("click Toggle-Index3\n", s => s.Contains("Toggle-Index3 [x]") && s.Contains("Button-Default"));
            Assert.DoesNotContain("Button-Default", game.Until("click Button-Default\n", Without("Button-Default")));
            Assert.Equal(new[] { 1, 2, 0 }, server.Players.Locked(() => p.DefaultDeck.ToArray()));
        }

        // The detail of a soldier and of a spell shows its name, level and stats.
        [Fact]
        public void CardDetailShowsTheStats()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            ToMainMenu(server, game);
            OpenBag(game);
            string soldier = SlotDetail(game, 1, "Button-Info").Replace("\r", "");
            Assert.Contains("Text-Name \"帝国禁卫\"", soldier);
            Assert.Contains("Text-Level \"1级\"", soldier);
            Assert.Contains("Text-Title \"生命值：\"\n              Text-Content \"180\"", soldier);
            Assert.Contains("Text-Title \"攻击力：\"\n              Text-Content \"22\"", soldier);
            game.Until("click CardDetail/Button-Close\n", Without("CardDetailPanel"));
            string spell = SlotDetail(game, 6, "Button-Info");
            Assert.Contains("Text-Name \"能量护盾\"", spell);
            Assert.Contains("Text-Exp1 \"1 / 2\"", spell);
        }

        // Two upgrades in a row; the server takes each level's cards and coins, and the detail
        // and the coins follow.
        [Fact]
        public void UpgradingACardSpendsItsCost()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            Account p = ToMainMenu(server, game, setup: a => a.Cards[1] = (10, 1, 0));
            OpenBag(game);
            SlotDetail(game, 1, "Button-Upg");
            string first = game.Until("click OtherButton-Upg\n", "Text-Level \"2级\"");
            Assert.Contains("Text-Exp2 \"8 / 4\"", first);
            Assert.Contains("Text-Coin \"980\"", first);
            string second = game.Until("click OtherButton-Upg\n", "Text-Level \"3级\"");
            Assert.Contains("Text-Coin \"930\"", second);
            Assert.Equal((4, 3, 0), server.Players.Locked(() => p.Cards[1]));
            Assert.Equal(930, server.Players.Locked(() => p.Coin));
        }

        // The upgrade check: with fewer coins than the cost the client sends nothing, shows "金币不足"
        // and opens the shop.
        [Fact]
        public void UpgradingWithTooFewCoinsShowsTheToast()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            Account p = ToMainMenu(server, game, setup: a => { a.Cards[1] = (5, 1, 0); a.Coin = 10; });
            OpenBag(game);
            SlotDetail(game, 1, "Button-Upg");
            string screen = Toast(game, "click OtherButton-Upg\n", "金币不足");
            Assert.Contains("contentText \"金币不足\"", screen);
            Assert.Contains("ShopPanel", screen);
            Assert.DoesNotContain("upgrade_card", game.Output);
            Assert.Equal((5, 1, 0), server.Players.Locked(() => p.Cards[1]));
        }

        // The server's upgrade rules, for a client whose data went stale after login: too few
        // cards, the top level and too few coins each leave the card as it was, with their texts.
        [Fact]
        public void TheServerRefusesAnUpgradeItCannotPay()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            Account p = ToMainMenu(server, game, setup: a => a.Cards[1] = (5, 1, 0));
            OpenBag(game);
            SlotDetail(game, 1, "Button-Upg");
            void Refused((int, int, int) card, int coin, string text)
            {
                server.Players.Locked(() => { p.Cards[1] = card; p.Coin = coin; return 0; });
                Assert.Contains(text, game.Until("click OtherButton-Upg\n", text));
                game.Until("click ErrorPanel/Button-Sure\n", Without("ErrorPanel"));
            }
            Refused((1, 1, 0), 1000, "升级卡牌失败:卡牌不足");
            Refused((50, 6, 0), 1000, "升级卡牌失败:已达到最高级");
            Refused((5, 1, 0), 5, "升级卡牌失败:金币不足");
            Assert.Equal((5, 1, 0), server.Players.Locked(() => p.Cards[1]));
            Assert.Equal(5, server.Players.Locked(() => p.Coin));
        }

        // A card from a supply box, looked at in detail, offers the unlock button; it asks
        // whether to spend 99 diamonds; its confirm does nothing (the tip stays), its close closes it.
        [Fact]
        public void TheUnlockButtonOnlyAsks()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            Account p = ToMainMenu(server, game, setup: a => { a.Treasures[1] = 1; a.Treasures[2] = 0; });
            game.Until("click Button-Supply\n", "SupplyBox(Clone)");
            game.Until("click SupplyBox(Clone)/Button-Open\n", "Button-NorSure");
            game.Until("click SupplyCard(Clone)/Button-Check\n", "CardDetailPanel");
            Assert.Contains("你是否花费99钻石购买\\n这张卡片", game.Until("click CardDetail/Button-unLock\n", "TipPanel"));
            // Its confirm has nothing to show for it: a short wait.
            Assert.Contains("TipPanel", game.Show("click Tip/Button-Sure\nwait 1\n"));
            string closed = game.Until("click Tip/Button-Close\n", Without("TipPanel"));
            Assert.DoesNotContain("TipPanel", closed);
            Assert.Contains("CardDetailPanel", closed);
            Assert.Equal(100, server.Players.Locked(() => p.Diamond));
        }

        /// <summary>The guide's hand over the card bag (its panel, with a copy of the card or button it points at), or "".</summary>
        static string Hand(string screen)
        {
            int bag = screen.IndexOf("CardBagPanel"), hand = screen.LastIndexOf("NoticeGuidePanel");
            return bag < 0 || hand < bag ? "" : screen.Substring(hand);
        }

        // The novice guide's step 2: the guide's hand leads from the Card button to the first card
        // of the collection and to its Equip; the equip moves the stored guide step on.
        [Fact]
        public void GuideStepTwoLeadsToEquippingACard()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            Account p = ToMainMenu(server, game, setup: a => { a.GuideStep = 2; a.Decks["deck_1_1"] = "[1,2,3,4,6]"; });
            Assert.Contains("tipsText \"进入我的收藏\"", game.ShowUntil("tipsText", 60));
            game.Until("click Button-Card\n", s => Hand(s).Contains("Image-Frame"));
            Assert.Contains("Button-Equip", Hand(game.Until("click NoticeGuidePanel/Button-Card\n", s => Hand(s).Contains("Button-Equip"))));
            // The tap sends the guide's step (the shield goes up); once it is down, the server has stored it.
            Assert.Contains("能量护盾", Slot(game.Until("click NoticeGuidePanel/Button-Equip\n", s => Slot(s, 6).Contains("能量护盾") && !s.Contains("HttpPanel")), 6));
            Assert.Equal(3, server.Players.Locked(() => p.GuideStep));
        }

        // The novice guide's step 5: the hand leads to an upgradable card, its upgrade button and
        // the detail's upgrade; the upgrade moves the stored guide step on.
        [Fact]
        public void GuideStepFiveLeadsToUpgradingACard()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            Account p = ToMainMenu(server, game, setup: a => { a.GuideStep = 5; a.Cards[1] = (5, 1, 0); });
            game.Until("click Button-Card\n", s => Hand(s).Contains("Image-Frame"));
            game.Until("click NoticeGuidePanel/Button-Card\n", s => Hand(s).Contains("Button-Upg"));
            Assert.Contains("OtherButton-Upg", Hand(game.Until("click NoticeGuidePanel/Button-Upg\n", s => Hand(s).Contains("OtherButton-Upg"))));
            // The upgrade's reply sends the guide's step (the shield goes up); once it is down, the server has stored it.
            game.Until("click NoticeGuidePanel/OtherButton-Upg\n", s => s.Contains("Text-Level \"2级\"") && !s.Contains("HttpPanel"));
            Assert.Equal(6, server.Players.Locked(() => p.GuideStep));
            Assert.Equal((3, 2, 0), server.Players.Locked(() => p.Cards[1]));
        }
    }
}
