using System.Text.RegularExpressions;
using GameServer;
using Xunit;
using static Game.Tests.Scripts;

namespace Game.Tests
{
    /// <summary>Jobs F9-F11, F15 and E3 played out: the Settlement window and what follows a match.</summary>
    public class SettlementTests
    {
        /// <summary>From the main menu to LevelOne against the AI (Leisure, Science), the first-time rule window closed.</summary>
        const string ToBattle = "click Button-Game\nwait 2\nclick GameModeReady/Button-Leisure\nwait 2\nclick RaceReady/Button-Science\nwait 16\nclick GameRule/Button-Close\nwait 2\n";
        const string Surrender = "click CountDownTime\nwait 1\nclick Surrender/Button-confim\n";
        const string CloseSettlement = "click Settlement/Button-Close\nwait 8\nshow\nquit\n";

        /// <summary>Two starts at their main menus; the second picks Ladder and its race 2 s after the first, which makes the room (the master).</summary>
        static (GameProcess a, GameProcess b) TwoStarts(TestServer server, out Account first, out Account second, int firstWins = 0)
        {
            GameProcess a = new GameProcess(), b = new GameProcess();
            string toMenuA = ToMainMenu(server, out first, "pilot_one", "甲玩家"), toMenuB = ToMainMenu(server, out second, "pilot_two", "乙玩家");
            Account p = first;
            server.Players.Locked(() => p.CareerWin = firstWins);
            server.Start(a);
            server.Start(b);
            a.Send(toMenuA + "show\n");
            b.Send(toMenuB + "show\n");
            a.WaitFor("Button-Game2", 60);
            b.WaitFor("Button-Game2", 60);
            const string ladder = "click Button-Game\nwait 2\nclick GameModeReady/Button-Rank\nwait 2\nclick RaceReady/Button-Science\n";
            a.Send(ladder);
            b.Send("wait 2\n" + ladder);
            return (a, b);
        }

        // F10 after a loss: the Settlement window shows the server's rewards (coins, the level bar
        // filled past the level), and its Close leads back to the main menu with the new coins and level.
        [Fact]
        public void ALossAgainstTheAiEndsInTheSettlementAndBackAtTheMainMenu()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            string menu = ToMainMenu(server, out Account account);
            server.Players.Locked(() => account.Exp = 90);
            string output = server.Run(game, menu + ToBattle + Surrender + "wait 9\nshow\nclick Settlement/Button-Close\nwait 8\nshow\nquit\n");
            var screens = GameProcess.Screens(output);
            Assert.Contains("Image-Title <SettlementLoseTitle>", screens[0]);
            Assert.Contains("Text-AddCoin \"+10\"", screens[0]);
            Assert.Matches("LevelSlider\\s+Text-Level \"2\"\\s+Text-LevelExp \"5/200\"\\s+Text-AddExp \"\\+15\"", screens[0]);
            Assert.Contains("Text-FriendAdd \"本轮对手：", screens[0]);
            Assert.Contains("MainInterface", screens[1]);
            Assert.Contains("Text-Level \"2级\"", screens[1]);
            Assert.Contains("Text-Coin \"1010\"", screens[1]);
        }
    
        // The unsettled AI match: a start that quits mid-match against the AI has that match settled as a loss by
        // the server when it starts its next AI match, which goes on to its own result.
        [Fact]
        public void AnAiMatchLeftMidwayIsSettledAsALossAtTheNextOne()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            server.Run(game, ToMainMenu(server, out Account account) + ToBattle + "quit\n");
            Assert.Equal(0, server.Players.Locked(() => account.CareerTotal));
            string output = server.Run(game, Boot + "click LoginAuto/Button-Login\nwait 3\n" + CloseAnnouncement + ToBattle + Surrender + "wait 9\nshow\nquit\n");
            Assert.Contains("Image-Title <SettlementLoseTitle>", Last(output));
            Assert.Equal((2, 0, 1020), server.Players.Locked(() => (account.CareerTotal, account.CareerWin, account.Coin)));
        }

        // F15: after an explore star's match (a card dropped, then surrendered), the lobby's TestReplay button plays that
        // match again in LevelOne on the star's map: the recorded card brings its units again.
        [Fact]
        public void TheReplayButtonPlaysTheLastExploreMatchAgain()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            string output = game.Run(ToMainMenu(server, out Account _) + "click Button-Explore\nwait 2\nclick start1/start1/Broder\nwait 1\nclick start1/start1/attack\nwait 2\n"
                + "click RaceReady/Button-Science\nwait 16\nclick GameRule/Button-Close\nwait 2\ndrag CardScienceSoldier(Clone) 100 200\nwait 2\n" + Surrender
                + "wait 9\nclick Settlement/Button-Close\nwait 8\nshow\nclick Click\nwait 20\nshow\nquit\n", server.Environment, 180);
            var screens = GameProcess.Screens(output);
            Assert.Contains("MainInterface", screens[0]);
            Assert.Contains("[GUI] [Click]", screens[0]);
            Assert.Equal(2, Regex.Matches(output, "Scene 'LevelOne' loaded").Count);
            Assert.Matches("Biasmap <desert_\\d>", screens[1]);
            Assert.Contains("Spidermine(Clone)", screens[1]);
        }

        // F9: pings answered 300 ms late show the lag marker; the room lost mid-match shows ReConnect, and 30 s later
        // LagDialog, whose Sure leads back to the lobby.
        [Fact]
        public void ALaggingThenLostRoomLeadsBackToTheLobby()
        {
            using TestServer server = new TestServer(s => { s.Room.PingDelay = 300; s.Room.DropAfterSeconds = 12; });
            using GameProcess game = new GameProcess();
            server.Start(game);
            Assert.Contains("Image-Lag <Lag>", game.Show(ToMainMenu(server, out Account _) + ToBattle, 120));
            Assert.Contains("ReConnect", game.ShowUntil("ReConnect", 30));
            Assert.Contains("LagDialog", game.ShowUntil("LagDialog", 40));
            Assert.Contains("MainInterface", game.Show("click LagDialog/Button-Sure\nwait 8\n"));
            game.Send("quit\n");
            game.End();
        }

        // F11's shop: after a loss (past the guide) the Settlement lists the shop card, which opens StrShop; with too
        // few diamonds the server refuses the box and the shop offers diamonds for money (billing unpaid); with
        // enough, the server sells it at its discount price.
        [Fact]
        public void TheShopCardSellsABoxAtTheServersDiscount()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            string menu = ToMainMenu(server, out Account account);
            server.Players.Locked(() => account.GuideStep = 10);
            const string buy = "click StrShopItem(Clone)/Button-Buy\nwait 2\nshow\n";
            server.Start(game);
            game.Send(menu + ToBattle + Surrender + "wait 9\nclick ShopCard/Image-Button\nwait 2\nshow\n" + buy + "click Tip/Button-Sure\nwait 1\n");
            game.WaitFor("Text-Tip \"花费¥\\S+购买\\d+钻石\"", 90);
            server.Players.Locked(() => account.Diamond = 400);
            game.Send(buy + "quit\n");
            var screens = GameProcess.Screens(game.End());
            Assert.Contains("StrShop", screens[0]);
            Assert.Contains("Text-Tip \"购买成功\"", screens[2]);
            // The shop's last box is the large one (120 diamonds) or the super one (450, 360 at its discount).
            Assert.Contains(server.Players.Locked(() => (account.Diamond, account.Treasures[3] + account.Treasures[4])), new[] { (280, 1), (40, 1) });
        }

        // E3 played out: two starts matched in Ladder play one battle; the master's card brings units
        // the other start mirrors, the master surrenders, both see the base fall and the same result
        // in the Settlement window with the ladder card, and Button-FriendAdd for the human opponent.
        [Fact]
        public void TwoPlayersPlayOneBattleToTheSameSettlement()
        {
            using TestServer server = new TestServer();
            var (a, b) = TwoStarts(server, out Account first, out Account second);
            using (a)
            using (b)
            {
                a.Send("wait 14\nclick GameRule/Button-Close\nwait 1\ndrag CardScienceSoldier(Clone) 100 200\nwait 8\nshow\n" + Surrender + "wait 9\nshow\n" + CloseSettlement);
                b.Send("wait 12\nclick GameRule/Button-Close\nwait 9\nshow\nwait 11\nshow\nclick Settlement/Button-FriendAdd\nwait 1\n" + CloseSettlement);
                var (sa, sb) = (GameProcess.Screens(a.End()), GameProcess.Screens(b.End()));
                Assert.Contains("Spidermine(Clone)", sa[1]);
                Assert.Contains("Spidermine(Clone)", sb[1]);
                Assert.Contains("Image-Title <SettlementLoseTitle>", sa[2]);
                Assert.Contains("Image-Title <SettlementWinTitle>", sb[2]);
                Assert.Contains("Text-FriendAdd \"本轮对手：乙玩家\"", sa[2]);
                Assert.Contains("Text-FriendAdd \"本轮对手：甲玩家\"", sb[2]);
                Assert.Contains("Button-FriendAdd", sb[2]);
                Assert.Contains("MainInterface", sa[3]);
                Assert.Contains("MainInterface", sb[3]);
                Assert.Equal((1, 0, 1, 1), server.Players.Locked(() => (first.CareerTotal, first.CareerWin, second.CareerTotal, second.CareerWin)));
            }
        }
    
        // The handshake rule, and a rank promotion: an opponent that leaves before its battle is ready (here as soon as it has joined the
        // room) hands the master the win after 10 s.
        [Fact]
        public void AnOpponentNotReadyIn10SecondsHandsTheWin()
        {
            using TestServer server = new TestServer();
            var (a, b) = TwoStarts(server, out Account first, out Account second, 2);
            using (a)
            using (b)
            {
                b.Send("wait 1\nquit\n");
                a.Send("wait 30\nshow\nquit\n");
                b.End();
                string screen = Last(a.End());
                Assert.Contains("Image-Title <SettlementWinTitle>", screen);
                // The third win promotes the rank (grade 1 needs 3): the Settlement's rank card shows the new one.
                Assert.Contains("gradeDescText \"当前军阶：上等兵\"", screen);
                Assert.Equal((1, 3, 0), server.Players.Locked(() => (first.CareerTotal, first.CareerWin, second.CareerTotal)));
            }
        }
    }
}
