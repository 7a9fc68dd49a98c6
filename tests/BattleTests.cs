using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using GameServer;
using Xunit;
using static Game.Tests.Scripts;

namespace Game.Tests
{
    /// <summary>The battle LevelOne against the AI opponent of the servers' stand-in.</summary>
    public class BattleTests
    {
        /// <summary>A server dealing Normal games on the normal map (the same card bar and map each time), with the room changed by
        /// room; an account past the guide's table (gdi 9, so that the room's clock counts) in LevelOne against the AI, the
        /// first-time rule window on screen.</summary>
        static TestServer Play(GameProcess game, out Account account, Action<RoomSettings> room = null)
        {
            TestServer server = new TestServer(s => { s.Room.LeisureTypes = new[] { 0 }; s.Room.Maps = new[] { "normal.kfmap" }; room?.Invoke(s.Room); });
            account = ToMainMenu(server, game, setup: p => p.Gdi = 9);
            ToBattle(game);
            return server;
        }

        // The first battle opens with the rule window and the HUD; a soldier card dropped on the
        // player's spawn tiles brings its units, the AI plays its deck; surrender is cancelled once, then confirmed,
        // and the result (event 7) is stored on the server.
        [Fact]
        public void APlayerMatchedWithTheAiPlaysACardThenSurrenders()
        {
            using GameProcess game = new GameProcess();
            using TestServer server = Play(game, out Account account);
            string start = game.Show("");
            CloseRule(game);
            // The card dropped (the bar's last soldier card of the new player's deck), and the AI's answer: a spell or units of its own.
            string played = game.Until("drag CardScienceSoldier(Clone) 100 200\n", "Spidermine(Clone)");
            Regex aiUnits = new Regex("MagicEffect@|(ImperialGuard|MedicVehicle|ImperialArmor|MotorSquad|Vulture|Thor|Cruiser|Apocalypse|F91|ImperialCommandos|MechanicGrunt|ImperialParatrooper"
                + "|Zergling|ZerglingLarva|Baneling|Spitling|Mutalisk|Scourge|Ultralisk|Devourer|Overlord|Beetles|Spider|CrypyLord|Gurdian"
                + "|Treant|DendroidGuard|Boar|GlaiveThrower|FireElement|WaterElement|MountainGiant|ThunderBeast|Phonix|EmeraldDragon)\\(Clone\\)");
            string answered = game.ShowUntil(s => Regex.Matches(s, "Spidermine\\(Clone\\)").Count > 2 || aiUnits.IsMatch(s), 60);
            game.Until("click CountDownTime\n", "SurrenderPanel");
            string cancelled = game.Until("click Surrender/Button-cancel\n", Without("SurrenderPanel"));
            Assert.Contains("Image-Title <SettlementLoseTitle>", Surrender(game));
            Assert.Contains("GameRule", start);
            Assert.Contains("CardListContent", start);
            Assert.Contains("base(Clone)", start);
            Assert.Contains("Spidermine(Clone)", played);
            Assert.True(Regex.Matches(answered, "Spidermine\\(Clone\\)").Count > 2 || aiUnits.IsMatch(answered), answered);
            Assert.Contains("CountDownTime", cancelled);
            Assert.Equal((1, 0, 1010), server.Players.Locked(() => (account.CareerTotal, account.CareerWin, account.Coin)));
        }

        // The rule window from the HUD's Button-Rule, closed again.
        [Fact]
        public void TheRuleButtonShowsTheGameTypesRules()
        {
            using GameProcess game = new GameProcess();
            using TestServer server = Play(game, out Account _);
            string closed = CloseRule(game);
            string rule = game.Until("click Button-Rule\n", "Text-Rule");
            Assert.DoesNotContain("Text-Rule", closed);
            Assert.Contains("Text-Rule \"<color=#00ff00>战斗规则", rule);
        }

        // The HUD's TempButton reports a cheat: the server records it, the match is lost, and ChearerDetected leads back to the lobby.
        [Fact]
        public void TheTempButtonReportsACheatAndLeadsBackToTheLobby()
        {
            using GameProcess game = new GameProcess();
            using TestServer server = Play(game, out Account account);
            CloseRule(game);
            string detected = game.Until("click TempButton\n", "ChearerDetectedPanel");
            string back = game.Until("click ChearerDetected/Button-Sure\n", "MainInterface", 120);
            Assert.Contains("ChearerDetectedPanel", detected);
            Assert.Contains("MainInterface", back);
            Assert.Equal(1, server.Players.Locked(() => account.Cheats));
        }

        // A card dropped outside the spawn area is not played, one on the spawn tiles is (the bar's first, named with #1:
        // ImperialGuard, 3 crystals, 3 units), a magic card (EnergyShield, 3) is played where it is dropped, and with too few
        // crystals left the next card (the fourth, MotorSquad, 4, which no AI deck holds) is not played (6 crystals, no income).
        [Fact]
        public void ACardIsPlayedOnlyOnTheSpawnTilesAndWithEnoughCrystals()
        {
            using GameProcess game = new GameProcess();
            using TestServer server = Play(game, out Account _, r => { r.StartCrystal = 6; r.CrystalPerTick = 0; });
            CloseRule(game);
            string outside = game.Show("drag CardScienceSoldier(Clone)#1 640 360\nwait 2\n");
            string played = game.Until("drag CardScienceSoldier(Clone)#1 100 200\n", "CurrentGold \"3/");
            string magic = game.Until("drag CardScienceMagic(Clone) 100 200\n", "CurrentGold \"0/");
            string refused = game.Show("drag CardScienceSoldier(Clone)#4 100 260\nwait 3\n");
            Assert.DoesNotContain("ImperialGuard(Clone)", outside);
            Assert.Contains("CurrentGold \"6/", outside);
            Assert.Contains("ImperialGuard(Clone)", played);
            Assert.Contains("MagicEffect@EnergyShield(Clone)", magic);
            Assert.DoesNotContain("MotorSquad(Clone)", refused);
            Assert.Contains("CurrentGold \"0/", refused);
        }

        // Two paratrooper cards (ImperialParatrooper) played one right after the other, dropped left of the middle and far right:
        // the first plane's drop lands the first card only (one landing, while both planes fly), and the second card lands
        // later on its own plane, beside the first card's paratroopers.
        [Fact]
        public void TwoParatrooperCardsEachLandOnTheirOwnPlane()
        {
            // The Wheel game (3): its belt cards have no cooldown (the card's 4 s outlasts a plane's flight). A deck of the card
            // alone; 10 crystals a second for the player (the two cost 8) and none for the AI, which plays nothing.
            using TestServer server = new TestServer(s =>
            {
                s.Room.LeisureTypes = new[] { 3 }; s.Room.Maps = new[] { "normal.kfmap" };
                s.Room.StartCrystal = 0; s.Room.CrystalPerTick = 10; s.Room.CrystalTickSeconds = 1; s.Room.AiCrystalPerTick = 0;
            });
            using GameProcess game = new GameProcess();
            ToMainMenu(server, game, setup: a => { a.Gdi = 9; a.Cards[46] = (1, 1, 0); for (int i = 1; i <= 3; i++) a.Decks["deck_1_" + i] = "[46]"; });
            ToBattle(game);
            CloseRule(game);
            game.ShowUntil(s => Regex.Matches(s, "CardScienceSoldier\\(Clone\\)").Count >= 2, 60, 0.3);
            // The planes fly from x -700 at 400 a second: the first drops after about 1.4 s, the second after about 3.2 s.
            game.Send("drag CardScienceSoldier(Clone)#1 480 300\ndrag CardScienceSoldier(Clone)#1 1200 300\n");
            string landing = game.ShowUntil("ParatroopErentranceAnima(Clone)", 30, 0.3);
            string second = game.ShowUntil(s => s.Contains(" ImperialParatrooper(Clone)") && s.Contains("ParatroopErentranceAnima(Clone)"), 20, 0.3);
            Assert.Equal(2, Regex.Matches(landing, "Plane\\(Clone\\)").Count);
            Assert.Single(Regex.Matches(landing, "ParatroopErentranceAnima\\(Clone\\)"));
            Assert.Contains("ParatroopErentranceAnima(Clone)", second);
            Assert.Contains(" ImperialParatrooper(Clone)", second);
        }

        // The HUD shows the first price; BaseGold with too few crystals sends nothing; with enough the room upgrades the base
        // and names the next price.
        [Fact]
        public void TheBaseIsUpgradedOnlyWithEnoughCrystals()
        {
            // No crystals and no income until the first click has been refused; then 6 a second.
            using GameProcess game = new GameProcess();
            using TestServer server = Play(game, out Account _, r => { r.StartCrystal = 0; r.CrystalPerTick = 0; r.CrystalTickSeconds = 1; });
            CloseRule(game);
            string refused = game.Show("click BaseGold\nwait 1\n");
            server.Settings.Room.CrystalPerTick = 6;
            game.ShowUntil(s => Regex.IsMatch(s, "CurrentGold \"([6-9]|\\d\\d)/"), 30);
            string upgraded = game.Until("click BaseGold\n", "BaseGoldText \"8\"");
            // The first price and the crystal maximum, as the room sent them before the battle.
            Assert.Contains("BaseGoldText \"6\"", refused);
            Assert.Contains("CurrentGold \"0/10\"", refused);
            Assert.Contains("BaseGoldText \"8\"", upgraded);
            Assert.Matches("CurrentGold \"\\d+/12\"", game.ShowUntil("/12\"", 30));
        }

        // The Base button opens the taunts; a taunt goes to the room (showExpression) and shows in the player's bubble.
        [Fact]
        public void ATauntShowsInThePlayersBubble()
        {
            using GameProcess game = new GameProcess();
            using TestServer server = Play(game, out Account _);
            CloseRule(game);
            string taunts = game.Until("click UIRoot/Base\n", "DialogBroder");
            string said = game.Until("click DialogBroder/dialog2\n", "SelfDialogueText \"帝国的力量不可阻挡！\"");
            Assert.Contains("Text \"帝国的力量不可阻挡！\"", taunts);
            Assert.Contains("SelfDialogueText \"帝国的力量不可阻挡！\"", said);
        }

        // When the room's clock ends, the last attack deploys every soldier card of the deck twice for each side.
        [Fact]
        public void TheLastAttackDeploysTheDeckWhenTheClockEnds()
        {
            using GameProcess game = new GameProcess();
            // A clock long enough that the screens are watched before it ends; the deployed units stand still while the
            // 3-2-1 count (LastAttackCountNum) shows, then fight, so the screens are looked at every 0.3 s.
            using TestServer server = Play(game, out Account _, r => r.GameSeconds = 15);
            CloseRule(game);
            string screen = game.ShowUntil(s => s.Contains("LastAttackCountNum") && s.Contains("ImperialGuard(Clone)") && s.Contains("MedicVehicle(Clone)"), 60, 0.3);
            Assert.Contains("LastAttack", screen);
            Assert.Contains("ImperialGuard(Clone)", screen);
            Assert.Contains("MedicVehicle(Clone)", screen);
        }

        // At guide step 0 (and 3) the mode window starts the guide battle against the guide's AI (AImanager 18, 19)
        // on the normal map, with no time limit; two players who start it at the same moment each get their own AI (a guide's
        // room takes no one else at random, from its creation).
        [Fact]
        public void TheGuideBattleRunsAtItsGuideStepAgainstItsOwnAi()
        {
            using TestServer server = new TestServer();
            using GameProcess a = new GameProcess(), b = new GameProcess();
            Parallel.Invoke(() => ToGuideRaces(server, a, "pilot_new", 0, 1), () => ToGuideRaces(server, b, "pilot_newer", 3, 2));
            a.Send("click Button-Science\n");
            b.Send("click Button-Science\n");
            foreach (GameProcess game in new[] { a, b })
            {
                string screen = game.ShowUntil(s => s.Contains("rightPlayerName") && s.Contains("NatureCenter(Clone)") && s.Contains("无限"), 120);
                Assert.Contains("rightPlayerName \"列兵  新兵训练师沃里克\"", screen);
                Assert.Contains("NatureCenter(Clone)", screen);
                Assert.Contains("Text \"<color=#FFFF00>无限</color>\"", screen);
            }
        }

        /// <summary>A new player at this guide step and guide table, from its main menu through the mode window's guide button to the guide's race window.</summary>
        static void ToGuideRaces(TestServer server, GameProcess game, string username, int step, int gdi)
        {
            Account p = server.AddAccount(username, "abc123", "新兵");
            server.Players.Locked(() => { p.GuideStep = step; p.Gdi = gdi; return 0; });
            StartToMainMenu(server, game, username);
            game.Until("click Button-Game\n", "Button-NewGuide");
            game.Until("click Button-NewGuide\n", "Button-Science");
        }

        // An explore star's attack leads through the race window and matching into its battle, on the star's map.
        [Fact]
        public void AnExploreStarsBattleIsPlayedOnItsMap()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            ToMainMenu(server, game);
            string screen = ToExploreBattle(game);
            Assert.Matches("Biasmap <desert_\\d>", screen);
            Assert.Contains("ModeNameText", screen);
        }
    }
}
