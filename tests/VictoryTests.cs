using System.Linq;
using System.Text.RegularExpressions;
using GameServer;
using Xunit;
using static Game.Tests.Scripts;

namespace Game.Tests
{
    /// <summary>After a win: a veteran's units destroy the AI's towers and base.</summary>
    public class VictoryTests
    {
        /// <summary>Five of the deck's last card (Thor, level 6) dropped 6 s apart on the player's spawn tiles.</summary>
        const string Attack = "drag CardScienceSoldier(Clone) 100 200\nwait 6\ndrag CardScienceSoldier(Clone) 100 200\nwait 6\ndrag CardScienceSoldier(Clone) 100 200\nwait 6\n"
            + "drag CardScienceSoldier(Clone) 100 200\nwait 6\ndrag CardScienceSoldier(Clone) 100 200\n";

        /// <summary>The Settlement of a won battle (at most 2 minutes), once its cards have come in.</summary>
        static string UntilWon(GameProcess game)
        {
            game.ShowUntil("Image-Title <SettlementWinTitle>", 120, 5);
            return Settled(game, "");
        }

        /// <summary>A server whose room gives the player 10 crystals a second and the AI none after its first 5, and
        /// an account with a Science deck of level-6 cards, Thor the last, at its main menu (set up further by setup).</summary>
        static TestServer Veteran(GameProcess game, out Account account, System.Action<Account> setup = null)
        {
            TestServer server = new TestServer(s =>
            {
                s.Room.LeisureTypes = new[] { 0 };
                s.Room.Maps = new[] { "normal.kfmap" };
                s.Room.CrystalMax = 100; s.Room.CrystalPerTick = 10; s.Room.CrystalTickSeconds = 1; s.Room.AiCrystalPerTick = 0;
            });
            account = ToMainMenu(server, game, setup: a =>
            {
                foreach (int card in new[] { 1, 3, 43, 8, 9, 7 }) a.Cards[card] = (1, 6, 0);
                for (int i = 1; i <= 3; i++) a.Decks["deck_1_" + i] = "[1,3,43,8,9,7]";
                setup?.Invoke(a);
            });
            return server;
        }

        // A damage spell (OrbitalStrike) is cast first, then the units walk to the AI's side, a tower falls, then the
        // base, and the win is settled: the Settlement window with the winner's coins, and back at the main menu the
        // coins show.
        [Fact]
        public void UnitsDestroyATowerAndTheBaseAndTheWinIsSettled()
        {
            using GameProcess game = new GameProcess();
            // Past the guide's table (gdi 9), so that the room's clock counts; OrbitalStrike in the deck instead of card 3.
            using TestServer server = Veteran(game, out Account account, a =>
            {
                a.Gdi = 9;
                a.Cards[102] = (1, 6, 0);
                for (int i = 1; i <= 3; i++) a.Decks["deck_1_" + i] = "[1,102,43,8,9,7]";
            });
            ToBattle(game);
            string start = CloseRule(game);
            string spell = game.Until("drag CardScienceMagic(Clone) 100 200\n", "MagicEffect@OrbitalStrike");
            game.Send(Attack);
            string won = UntilWon(game);
            CloseSettlement(game);
            string back = game.ShowUntil("Text-Coin \"1030\"", 30);
            const string towers = @"(?m)^    (Soldier|Fear|Nature)\(Clone\)\s*$";
            Assert.Contains("MagicEffect@OrbitalStrike", spell);
            Assert.DoesNotContain("KeyNotFoundException", game.Output);
            Assert.Equal(4, Regex.Matches(start, towers).Count);
            Assert.True(Regex.Matches(won, towers).Count < 4, won);
            Assert.Contains("Image-Title <SettlementWinTitle>", won);
            Assert.Contains("Text-AddCoin \"+30\"", won);
            Assert.Contains("MainInterface", back);
            Assert.Contains("Text-Coin \"1030\"", back);
            Assert.Equal((1, 1), server.Players.Locked(() => (account.CareerTotal, account.CareerWin)));
        }

        // An explore star won brings its supply box, shown by GameEndExtraBonus after the Settlement; the win that
        // reaches the rank's target (grade 1 needs 3) shows PlayerGradeUp, whose close leads back to the main menu.
        [Fact]
        public void AnExploreWinShowsTheExtraBoxThenTheRankPromotion()
        {
            using GameProcess game = new GameProcess();
            using TestServer server = Veteran(game, out Account account, a => a.CareerWin = 2);
            int boxes = server.Players.Locked(() => account.Treasures.Values.Sum());
            ToExploreBattle(game);
            CloseRule(game);
            game.Send(Attack);
            string won = UntilWon(game);
            string bonus = game.Until("click Settlement/Button-Close\n", "GameEndExtraBonus"), gradeUp = game.Until("click Button-ExtSure\n", "PlayerGradeUp");
            string back = game.Until("click btnClose\n", "MainInterface", 120);
            Assert.Contains("Image-Title <SettlementWinTitle>", won);
            Assert.Matches("Text-Title \"<color=#\\w+>\\w+战利品</color>\"", bonus);
            Assert.Contains("upGradLVDis", gradeUp);
            Assert.Contains("MainInterface", back);
            Assert.Equal((1, 3, 2), server.Players.Locked(() => (account.CareerTotal, account.CareerWin, account.Grade)));
            // The win's small box and the galaxy's treasure box.
            Assert.Equal(boxes + 2, server.Players.Locked(() => account.Treasures.Values.Sum()));
        }
    }
}
