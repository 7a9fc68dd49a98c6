using System.Text.RegularExpressions;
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

        static string Play(string script, out TestServer server, out Account account, System.Action<RoomSettings> room = null)
        {
            // A Normal game on the normal map, so that the card bar and the map are the same each time.
            server = new TestServer(s => { s.Room.LeisureTypes = new[] { 0 }; s.Room.Maps = new[] { "normal.kfmap" }; room?.Invoke(s.Room); });
            string script0 = ToMainMenu(server, out account);
            // Past the guide's table (gdi 9), so that the room's clock counts.
            Account a = account;
            server.Players.Locked(() => a.Gdi = 9);
            using GameProcess game = new GameProcess();
            return server.Run(game, script0 + ToBattle + script + "quit\n");
        }

        // F1, F2, F12 and F8: the first battle opens with the rule window and the HUD; a soldier card dropped on the
        // player's spawn tiles brings its units, the AI plays its deck; surrender is cancelled once, then confirmed,
        // and the result (event 7) is stored on the server.
        [Fact]
        public void APlayerMatchedWithTheAiPlaysACardThenSurrenders()
        {
            string output = Play("show\n" + CloseRule + "drag CardScienceSoldier(Clone) 100 200\nwait 3\nshow\nwait 17\nshow\n"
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
                Assert.True(Regex.Matches(screens[2], "Spidermine\\(Clone\\)").Count > 2 || Regex.IsMatch(screens[2], "MagicEffect@|(ImperialGuard|MedicVehicle|ImperialArmor|MotorSquad|Vulture|Thor|Cruiser|Apocalypse|F91|ImperialCommandos|MechanicGrunt|ImperialParatrooper"
                    + "|Zergling|ZerglingLarva|Baneling|Spitling|Mutalisk|Scourge|Ultralisk|Devourer|Overlord|Beetles|Spider|CrypyLord|Gurdian"
                    + "|Treant|DendroidGuard|Boar|GlaiveThrower|FireElement|WaterElement|MountainGiant|ThunderBeast|Phonix|EmeraldDragon)\\(Clone\\)"), screens[2]);
                Assert.DoesNotContain("SurrenderPanel", screens[3]);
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

        // F2: a card dropped outside the spawn area is not played, one on the spawn tiles is, a magic card (EnergyShield, 3) is
        // played where it is dropped, and with too few crystals left the next card is not played (5 crystals and no
        // income; Spidermine, the bar's last soldier card, costs 2 and brings 2 units).
        [Fact]
        public void ACardIsPlayedOnlyOnTheSpawnTilesAndWithEnoughCrystals()
        {
            string output = Play(CloseRule + "drag CardScienceSoldier(Clone) 640 360\nwait 2\nshow\ndrag CardScienceSoldier(Clone) 100 200\nwait 1\n"
                + "drag CardScienceMagic(Clone) 100 200\nwait 3\nshow\ndrag CardScienceSoldier(Clone) 100 260\nwait 2\nshow\n", out TestServer server, out Account _,
                r => { r.StartCrystal = 5; r.CrystalPerTick = 0; });
            using (server)
            {
                var screens = GameProcess.Screens(output);
                Assert.DoesNotContain("Spidermine(Clone)", screens[0]);
                Assert.Contains("CurrentGold \"5/", screens[0]);
                Assert.Equal(2, Regex.Matches(screens[1], "Spidermine\\(Clone\\)").Count);
                Assert.Contains("MagicEffect@EnergyShield(Clone)", screens[1]);
                Assert.Contains("CurrentGold \"0/", screens[1]);
                // No new units (a mine may have gone off meanwhile) and the crystals untouched.
                Assert.True(Regex.Matches(screens[2], "Spidermine\\(Clone\\)").Count <= 2, screens[2]);
                Assert.Contains("CurrentGold \"0/", screens[2]);
            }
        }

        // F3: the HUD shows the first price; BaseGold with too few crystals sends nothing; with enough the room upgrades the base
        // and names the next price.
        [Fact]
        public void TheBaseIsUpgradedOnlyWithEnoughCrystals()
        {
            // No crystals and no income until the first click has been refused; then 6 a second.
            using TestServer server = new TestServer(s => { s.Room.LeisureTypes = new[] { 0 }; s.Room.StartCrystal = 0; s.Room.CrystalPerTick = 0; s.Room.CrystalTickSeconds = 1; });
            string menu = ToMainMenu(server, out Account account);
            server.Players.Locked(() => account.Gdi = 9);
            using GameProcess game = new GameProcess();
            server.Start(game);
            game.Send(menu + ToBattle + CloseRule + "click BaseGold\nwait 1\nshow\n");
            game.WaitFor("BaseGoldText", 90);
            server.Settings.Room.CrystalPerTick = 6;
            game.Send("wait 3\nclick BaseGold\nwait 3\nshow\nquit\n");
            var screens = GameProcess.Screens(game.End());
            // The first price and the crystal maximum, as the room sent them before the battle.
            Assert.Contains("BaseGoldText \"6\"", screens[0]);
            Assert.Contains("CurrentGold \"0/10\"", screens[0]);
            Assert.Contains("BaseGoldText \"8\"", screens[1]);
            Assert.Matches("CurrentGold \"\\d+/12\"", screens[1]);
        }

        // F6: the Base button opens the taunts; a taunt goes to the room (showExpression) and shows in the player's bubble.
        [Fact]
        public void ATauntShowsInThePlayersBubble()
        {
            string output = Play(CloseRule + "click UIRoot/Base\nwait 1\nshow\nclick DialogBroder/dialog2\nwait 2\nshow\n", out TestServer server, out Account _);
            using (server)
            {
                var screens = GameProcess.Screens(output);
                Assert.Contains("Text \"帝国的力量不可阻挡！\"", screens[0]);
                Assert.Contains("SelfDialogueText \"帝国的力量不可阻挡！\"", screens[1]);
            }
        }

        // F5: when the room's clock ends, the last attack deploys every soldier card of the deck twice for each side.
        [Fact]
        public void TheLastAttackDeploysTheDeckWhenTheClockEnds()
        {
            string output = Play(CloseRule + "wait 8\nshow\n", out TestServer server, out Account _, r => r.GameSeconds = 5);
            using (server)
            {
                string screen = Last(output);
                Assert.Contains("LastAttack", screen);
                Assert.Contains("ImperialGuard(Clone)", screen);
                Assert.Contains("MedicVehicle(Clone)", screen);
            }
        }

        // F14 and J10: at guide step 0 (and 3) the mode window starts the guide battle against the guide's AI (AImanager 18, 19)
        // on the normal map, with no time limit.
        [Theory]
        [InlineData(0, 1)]
        [InlineData(3, 2)]
        public void TheGuideBattleRunsAtItsGuideStep(int step, int gdi)
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            Account p = server.AddAccount("pilot_new", "abc123", "新兵");
            server.Players.Locked(() => { p.GuideStep = step; p.Gdi = gdi; return 0; });
            string output = server.Run(game, Boot + Login("pilot_new", "abc123") + CloseAnnouncement + "click Button-Game\nwait 2\nclick Button-NewGuide\nwait 2\n"
                + "click Button-Science\nwait 10\nshow\nquit\n");
            string screen = Last(output);
            Assert.Contains("rightPlayerName \"列兵  新兵训练师沃里克\"", screen);
            Assert.Contains("NatureCenter(Clone)", screen);
            Assert.Contains("Text \"<color=#FFFF00>无限</color>\"", screen);
        }

        // F13: an explore star's attack leads through the race window and matching into its battle, on the star's map.
        [Fact]
        public void AnExploreStarsBattleIsPlayedOnItsMap()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            string output = server.Run(game, ToMainMenu(server, out Account _) + "click Button-Explore\nwait 2\nclick start1/start1/Broder\nwait 1\nclick start1/start1/attack\nwait 2\n"
                + "click RaceReady/Button-Science\nwait 16\nshow\nquit\n");
            string screen = Last(output);
            Assert.Contains("Scene 'LevelOne' loaded", output);
            Assert.Matches("Biasmap <desert_\\d>", screen);
            Assert.Contains("ModeNameText", screen);
        }
    }
}
