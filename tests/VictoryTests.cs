using System.Linq;
using System.Text.RegularExpressions;
using GameServer;
using Xunit;
using static Game.Tests.Scripts;

namespace Game.Tests
{
    /// <summary>Jobs F4, F10 and F11 after a win: a veteran's units destroy the AI's towers and base.</summary>
    public class VictoryTests
    {
        /// <summary>Five of the deck's last card (Thor, level 6) dropped 6 s apart on the player's spawn tiles.</summary>
        const string Attack = "drag CardScienceSoldier(Clone) 100 200\nwait 6\ndrag CardScienceSoldier(Clone) 100 200\nwait 6\ndrag CardScienceSoldier(Clone) 100 200\nwait 6\n"
            + "drag CardScienceSoldier(Clone) 100 200\nwait 6\ndrag CardScienceSoldier(Clone) 100 200\nwait 55\nshow\n";

        /// <summary>A server whose room gives the player 10 crystals a second and the AI none after its first 5, and
        /// an account at its main menu with a Science deck of level-6 cards, Thor the last.</summary>
        static string Veteran(out TestServer server, out Account account)
        {
            server = new TestServer(s =>
            {
                s.Room.LeisureTypes = new[] { 0 };
                s.Room.Maps = new[] { "normal.kfmap" };
                s.Room.CrystalMax = 100; s.Room.CrystalPerTick = 10; s.Room.CrystalTickSeconds = 1; s.Room.AiCrystalPerTick = 0;
            });
            string menu = ToMainMenu(server, out account);
            Account a = account;
            server.Players.Locked(() =>
            {
                foreach (int card in new[] { 1, 3, 43, 8, 9, 7 }) a.Cards[card] = (1, 6, 0);
                for (int i = 1; i <= 3; i++) a.Decks["deck_1_" + i] = "[1,3,43,8,9,7]";
                return 0;
            });
            return menu;
        }

        // F4 and F10 after a win: the units walk to the AI's side, a tower falls, then the base, and the win is
        // settled: the Settlement window with the winner's coins, and back at the main menu the coins show.
        [Fact]
        public void UnitsDestroyATowerAndTheBaseAndTheWinIsSettled()
        {
            string menu = Veteran(out TestServer server, out Account account);
            using (server)
            {
                // Past the guide's table (gdi 9), so that the room's clock counts.
                server.Players.Locked(() => account.Gdi = 9);
                using GameProcess game = new GameProcess();
                string output = game.Run(menu + "click Button-Game\nwait 2\nclick GameModeReady/Button-Leisure\nwait 2\nclick RaceReady/Button-Science\nwait 16\n"
                    + "click GameRule/Button-Close\nwait 2\nshow\n" + Attack + "click Settlement/Button-Close\nwait 8\nshow\nquit\n", server.Environment, 240);
                var screens = GameProcess.Screens(output);
                const string towers = @"(?m)^    (Soldier|Fear|Nature)\(Clone\)\s*$";
                Assert.Equal(4, Regex.Matches(screens[0], towers).Count);
                Assert.True(Regex.Matches(screens[1], towers).Count < 4, screens[1]);
                Assert.Contains("Image-Title <SettlementWinTitle>", screens[1]);
                Assert.Contains("Text-AddCoin \"+30\"", screens[1]);
                Assert.Contains("MainInterface", screens[2]);
                Assert.Contains("Text-Coin \"1030\"", screens[2]);
                Assert.Equal((1, 1), server.Players.Locked(() => (account.CareerTotal, account.CareerWin)));
            }
        }

        // F11: an explore star won brings its supply box, shown by GameEndExtraBonus after the Settlement; the win that
        // reaches the rank's target (grade 1 needs 3) shows PlayerGradeUp, whose close leads back to the main menu.
        [Fact]
        public void AnExploreWinShowsTheExtraBoxThenTheRankPromotion()
        {
            string menu = Veteran(out TestServer server, out Account account);
            using (server)
            {
                server.Players.Locked(() => account.CareerWin = 2);
                int boxes = server.Players.Locked(() => account.Treasures.Values.Sum());
                using GameProcess game = new GameProcess();
                string output = game.Run(menu + "click Button-Explore\nwait 2\nclick start1/start1/Broder\nwait 1\nclick start1/start1/attack\nwait 2\n"
                    + "click RaceReady/Button-Science\nwait 16\nclick GameRule/Button-Close\nwait 2\n" + Attack
                    + "click Settlement/Button-Close\nwait 2\nshow\nclick Button-ExtSure\nwait 2\nshow\nclick btnClose\nwait 8\nshow\nquit\n", server.Environment, 240);
                var screens = GameProcess.Screens(output);
                Assert.Contains("Image-Title <SettlementWinTitle>", screens[0]);
                Assert.Contains("GameEndExtraBonus", screens[1]);
                Assert.Matches("Text-Title \"<color=#\\w+>\\w+战利品</color>\"", screens[1]);
                Assert.Contains("PlayerGradeUp", screens[2]);
                Assert.Contains("upGradLVDis", screens[2]);
                Assert.Contains("MainInterface", screens[3]);
                Assert.Equal((1, 3, 2), server.Players.Locked(() => (account.CareerTotal, account.CareerWin, account.Grade)));
                // The win's small box and the galaxy's treasure box.
                Assert.Equal(boxes + 2, server.Players.Locked(() => account.Treasures.Values.Sum()));
            }
        }
    }
}
