using GameServer;
using Xunit;
using static Game.Tests.Scripts;

namespace Game.Tests
{
    /// <summary>Jobs F1-F14 and J11: the battle LevelOne against the AI opponent of the servers' stand-in.</summary>
    public class BattleTests
    {
        /// <summary>From the main menu to LevelOne against the AI (Leisure, Science), the first-time rule window closed.</summary>
        const string ToBattle = "click Button-Game\nwait 2\nclick GameModeReady/Button-Leisure\nwait 2\nclick RaceReady/Button-Science\nwait 16\n";
        const string CloseRule = "click GameRule/Button-Close\nwait 3\n";

        static string Play(string script, out TestServer server, out Account account)
        {
            server = new TestServer();
            using GameProcess game = new GameProcess();
            return server.Run(game, ToMainMenu(server, out account) + ToBattle + script + "quit\n");
        }

        // F1, F2, F12 and F8: the first battle opens with the rule window and the HUD; a soldier card dropped on the
        // player's spawn tiles brings its units, the AI plays its deck; surrender is cancelled once, then confirmed,
        // and the result (event 7) is stored on the server.
        [Fact]
        public void APlayerMatchedWithTheAiPlaysACardThenSurrenders()
        {
            string output = Play("show\n" + CloseRule + "drag CardScienceSoldier(Clone) 100 200\nwait 14\nshow\n"
                + "click CountDownTime\nwait 1\nclick Surrender/Button-cancel\nwait 1\nshow\nclick CountDownTime\nwait 1\nclick Surrender/Button-confim\nwait 5\n",
                out TestServer server, out Account account);
            using (server)
            {
                var screens = GameProcess.Screens(output);
                Assert.Contains("GameRule", screens[0]);
                Assert.Contains("CardListContent", screens[0]);
                Assert.Contains("base(Clone)", screens[0]);
                // The card dropped (the bar's last soldier card of the new player's deck), and the AI's answer: a spell or units of its own.
                Assert.Contains("Spidermine(Clone)", screens[1]);
                Assert.Matches("MagicEffect@|(ImperialGuard|MedicVehicle|ImperialArmor|MotorSquad|Vulture|Thor|Cruiser|Apocalypse|F91|ImperialCommandos|MechanicGrunt|ImperialParatrooper"
                    + "|Zergling|ZerglingLarva|Baneling|Spitling|Mutalisk|Scourge|Ultralisk|Devourer|Overlord|Beetles|Spider|CrypyLord|Gurdian"
                    + "|Treant|DendroidGuard|Boar|GlaiveThrower|FireElement|WaterElement|MountainGiant|ThunderBeast|Phonix|EmeraldDragon)\\(Clone\\)", screens[1]);
                Assert.DoesNotContain("SurrenderPanel", screens[2]);
                Assert.Equal(1, server.Players.Locked(() => account.CareerTotal));
                Assert.Equal(0, server.Players.Locked(() => account.CareerWin));
                Assert.Equal(1010, server.Players.Locked(() => account.Coin));
            }
        }

        // F7: the rule window from the HUD's Button-Rule, closed again.
        [Fact]
        public void TheRuleButtonShowsTheGameTypesRules()
        {
            string output = Play(CloseRule + "show\nclick Button-Rule\nwait 1\nshow\n", out TestServer server, out Account _);
            using (server)
            {
                var screens = GameProcess.Screens(output);
                Assert.DoesNotContain("Text-Rule", screens[0]);
                Assert.Contains("Text-Rule \"<color=#00ff00>战斗规则", screens[1]);
            }
        }

        // J11: the HUD's TempButton reports a cheat: the server records it, the match is lost, and ChearerDetected leads back to the lobby.
        [Fact]
        public void TheTempButtonReportsACheatAndLeadsBackToTheLobby()
        {
            string output = Play(CloseRule + "click TempButton\nwait 2\nshow\nclick ChearerDetected/Button-Sure\nwait 6\nshow\n", out TestServer server, out Account account);
            using (server)
            {
                var screens = GameProcess.Screens(output);
                Assert.Contains("ChearerDetectedPanel", screens[0]);
                Assert.Equal(1, server.Players.Locked(() => account.Cheats));
                Assert.Contains("MainInterface", screens[1]);
            }
        }
    }
}
