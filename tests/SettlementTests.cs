using System.Text.RegularExpressions;
using GameServer;
using Xunit;
using static Game.Tests.Scripts;

namespace Game.Tests
{
    /// <summary>The Settlement window and what follows a match.</summary>
    public class SettlementTests
    {
        // After a loss: the Settlement window shows the server's rewards (coins, the level bar
        // filled past the level), and its Close leads back to the main menu with the new coins and level.
        [Fact]
        public void ALossAgainstTheAiEndsInTheSettlementAndBackAtTheMainMenu()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            ToMainMenu(server, game, setup: p => p.Exp = 90);
            ToBattle(game);
            CloseRule(game);
            string settled = Surrender(game);
            CloseSettlement(game);
            string back = game.ShowUntil("Text-Coin \"1010\"", 30);
            Assert.Contains("Image-Title <SettlementLoseTitle>", settled);
            Assert.Contains("Text-AddCoin \"+10\"", settled);
            Assert.Matches("LevelSlider\\s+Text-Level \"2\"\\s+Text-LevelExp \"5/200\"\\s+Text-AddExp \"\\+15\"", settled);
            Assert.Contains("Text-FriendAdd \"本轮对手：", settled);
            Assert.Contains("Text-Level \"2级\"", back);
            Assert.Contains("Text-Coin \"1010\"", back);
        }

        // The unsettled AI match: a start that quits a leisure match against the AI midway has that match recorded against its
        // player, and the compensation the device sends at its next AI match settles it as a loss for that player only: another
        // account that plays next on the device is charged nothing; the player's own next match, a ladder match against the AI,
        // settles it once as a leisure loss (the ladder points stay) and goes on to its own result, a ladder loss.
        [Fact]
        public void AnAiMatchLeftMidwayIsSettledAsALossForItsPlayerOnly()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            Account account = ToMainMenu(server, game, setup: p => p.LadderExp = 2), other = PastTheGuide(server, "pilot_two", "乙玩家");
            ToBattle(game);
            game.Send("quit\n");
            game.End();
            ToBattleAs(server, game, "pilot_two", "Button-Leisure");
            game.Send("quit\n");
            game.End();
            ToBattleAs(server, game, "pilot_one", "Button-Rank");
            CloseRule(game);
            Assert.Contains("Image-Title <SettlementLoseTitle>", Surrender(game));
            Assert.Equal((2, 0, 1020, 15, 1), server.Players.Locked(() => (account.CareerTotal, account.CareerWin, account.Coin, account.Ladder, account.LadderExp)));
            Assert.Equal((0, 1000), server.Players.Locked(() => (other.CareerTotal, other.Coin)));
        }

        /// <summary>Starts the game again on its device, logs in as another of its accounts (the saved list's last entry leads to
        /// manual login) and goes through the mode (a GameModeReady button) into a battle against the AI.</summary>
        static void ToBattleAs(TestServer server, GameProcess game, string username, string mode)
        {
            server.Start(game);
            Booted(game);
            string list = game.Until("click LoginAuto/Dropdown-UserList\n", "Dropdown List");
            MatchCollection items = Regex.Matches(list, "(Item \\d+: [^\\n]*?) \\[[ x]\\]");
            game.Until("click " + items[items.Count - 1].Groups[1].Value + "\n", "LoginManualPanel");
            LogIn(game, username, "abc123");
            CloseAnnouncement(game);
            ToMatching(game, mode);
            InBattle(game);
        }

        // After an explore star's match (a card dropped, then surrendered), the lobby's TestReplay button plays that
        // match again in LevelOne on the star's map: the recorded card brings its units again.
        [Fact]
        public void TheReplayButtonPlaysTheLastExploreMatchAgain()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            ToMainMenu(server, game);
            ToExploreBattle(game);
            CloseRule(game);
            game.Until("drag CardScienceSoldier(Clone) 100 200\n", "Spidermine(Clone)");
            Surrender(game);
            string back = CloseSettlement(game);
            string replay = game.Until("click Click\n", "Spidermine(Clone)", 120);
            game.Send("quit\n");
            string output = game.End();
            Assert.Contains("[GUI] [Click]", back);
            Assert.Single(Regex.Matches(back, "\\[GUI\\] \\[Click\\]"));
            Assert.Equal(2, Regex.Matches(output, "Scene 'LevelOne' loaded").Count);
            Assert.Matches("Biasmap <desert_\\d>", replay);
            Assert.Contains("Spidermine(Clone)", replay);
        }

        // Pings answered 300 ms late show the lag marker; the room lost mid-match shows ReConnect, and 30 s later
        // LagDialog, whose Sure leads back to the lobby.
        [Fact]
        public void ALaggingThenLostRoomLeadsBackToTheLobby()
        {
            using TestServer server = new TestServer(s => { s.Room.PingDelay = 300; s.Room.DropAfterSeconds = 12; });
            using GameProcess game = new GameProcess();
            ToMainMenu(server, game);
            ToBattle(game);
            Assert.Contains("Image-Lag <Lag>", game.ShowUntil("Image-Lag <Lag>", 30));
            Assert.Contains("ReConnect", game.ShowUntil("ReConnect", 60));
            Assert.Contains("LagDialog", game.ShowUntil("LagDialog", 60));
            Assert.Contains("MainInterface", game.Until("click LagDialog/Button-Sure\n", "MainInterface", 120));
        }

        // The Settlement's shop card: a box opened at guide step 9 (the special guide's) takes the guide to step 10, so that
        // after a later loss the Settlement lists the shop card, which opens StrShop; with too few diamonds the server refuses
        // the box and the shop offers diamonds for money (billing unpaid); with enough, the server sells it at its discount price.
        [Fact]
        public void TheShopCardSellsABoxAtTheServersDiscount()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            Account account = ToMainMenu(server, game, setup: p => p.GuideStep = 9);
            game.Until("click Button-Supply\n", "SupplyBox(Clone)");
            game.Until("click SupplyBox(Clone)/Button-Open\n", "Button-NorSure");
            game.Send("quit\n");
            game.End();
            Assert.Equal(10, server.Players.Locked(() => account.GuideStep));

            server.Start(game);
            LogInAgain(game);
            CloseAnnouncement(game);
            ToBattle(game);
            CloseRule(game);
            Assert.Contains("ShopCard", Surrender(game));
            string shop = game.Until("click ShopCard/Image-Button\n", "StrShopItem(Clone)");
            game.Until("click StrShopItem(Clone)/Button-Buy\n", "TipPanel");
            string refused = game.Until("click Tip/Button-Sure\n", "花费¥");
            server.Players.Locked(() => account.Diamond = 400);
            string bought = game.Until("click StrShopItem(Clone)/Button-Buy\n", "购买成功");
            Assert.Contains("StrShop", shop);
            Assert.Matches("Text-Tip \"花费¥\\S+购买\\d+钻石\"", refused);
            Assert.Contains("Text-Tip \"购买成功\"", bought);
            // The shop's last box is the large one (120 diamonds) or the super one (450, 360 at its discount).
            Assert.Contains(server.Players.Locked(() => (account.Diamond, account.Treasures[3] + account.Treasures[4])), new[] { (280, 1), (40, 1) });
        }

        // Two starts matched in Ladder play one battle; the master's card brings units
        // the other start mirrors, the master surrenders, both see the same result in the Settlement
        // window with the ladder card, and Button-FriendAdd for the human opponent.
        [Fact]
        public void TwoPlayersPlayOneBattleToTheSameSettlement()
        {
            using TestServer server = new TestServer();
            var (a, b) = TwoStarts(server, "Button-Rank", out Account first, out Account second);
            using (a)
            using (b)
            {
                InBattle(a);
                InBattle(b);
                CloseRule(a);
                CloseRule(b);
                string played = a.Until("drag CardScienceSoldier(Clone) 100 200\n", "Spidermine(Clone)"), mirrored = b.ShowUntil("Spidermine(Clone)", 60);
                string lost = Surrender(a), won = Settled(b, "");
                b.Until("click Settlement/Button-FriendAdd\n", Without("Button-FriendAdd"));
                Assert.Contains("MainInterface", CloseSettlement(a));
                Assert.Contains("MainInterface", CloseSettlement(b));
                Assert.Contains("Spidermine(Clone)", played);
                Assert.Contains("Spidermine(Clone)", mirrored);
                Assert.Contains("Image-Title <SettlementLoseTitle>", lost);
                Assert.Contains("Image-Title <SettlementWinTitle>", won);
                Assert.Contains("Text-FriendAdd \"本轮对手：乙玩家\"", lost);
                Assert.Contains("Text-FriendAdd \"本轮对手：甲玩家\"", won);
                Assert.Contains("Button-FriendAdd", won);
                Assert.Contains("LadderCard", won);
                Assert.Equal((1, 0, 1, 1), server.Players.Locked(() => (first.CareerTotal, first.CareerWin, second.CareerTotal, second.CareerWin)));
            }
        }

        // The handshake rule and the ladder: an opponent that leaves before its battle is ready (here as soon as it has joined the
        // room) hands the master the win after 10 s; the win streak the ladder asks for (one win here) lowers the tier from 14
        // to 13, the third from the lowest, which 天梯新秀 asks for: it is collected once, and its diamonds credited.
        [Fact]
        public void AnOpponentNotReadyIn10SecondsHandsTheWinThatClimbsTheLadder()
        {
            using TestServer server = new TestServer(s => s.Room.LadderExpFull = 1);
            var (a, b) = TwoStarts(server, "Button-Rank", out Account first, out Account second, p => p.Ladder = 14);
            using (a)
            using (b)
            {
                b.ShowUntil("非主机", 60, 0.3);
                b.Send("quit\n");
                b.End();
                string won = Settled(a, "", 90);
                CloseSettlement(a);
                string achievements = a.Until("click Button-Achieve\n", "天梯新秀");
                string collected = a.Until("click Button-Complete\n", "天梯精英");
                Assert.Contains("Image-Title <SettlementWinTitle>", won);
                Assert.Matches("LadderCard(\\s.*\n)*?\\s+Text-Level \"13\"", won);
                Assert.Matches("Text-Title \"天梯新秀\"(\\s.*\n)*?\\s+Text-Progress \"3 / 3\"", achievements);
                Assert.Matches("Text-Title \"天梯精英\"(\\s.*\n)*?\\s+Text-Progress \"3 / 6\"", collected);
                Assert.DoesNotContain("Button-Complete", collected);
                Assert.Equal((1, 1, 13, 120, 0), server.Players.Locked(() => (first.CareerTotal, first.CareerWin, first.Ladder, first.Diamond, second.CareerTotal)));
            }
        }
    }
}
