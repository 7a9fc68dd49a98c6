using System;
using System.Linq;
using System.Text.RegularExpressions;
using GameServer;
using Xunit;
using static Game.Tests.Scripts;

namespace Game.Tests
{
    /// <summary>The second game button, the mode and race windows (as far as the lobby goes), the explore galaxy
    /// and its refresh.</summary>
    public class ExploreTests
    {
        // The second game button only says it isn't open yet, and the tip closes.
        [Fact]
        public void SecondGameButtonSaysNotYetOpen()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            ToMainMenu(server, game);
            Assert.Contains("Text-Tip \"暂未开放\"", game.Until("click Button-Game2\n", "TipPanel"));
            Assert.DoesNotContain("TipPanel", game.Until("click Tip/Button-Sure\n", Without("TipPanel")));
        }

        // A mode leads to the race window, and so does the race button; a race with fewer than
        // six cards equipped is refused with a tip, Science goes on to the token check and Matching.
        [Fact]
        public void ModeAndRaceChoiceRefuseAShortDeckAndGoOnToMatching()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            ToMainMenu(server, game, setup: p => { for (int i = 1; i <= 3; i++) p.Decks["deck_2_" + i] = "[11,12,13]"; });
            string screen = game.Until("click Button-Game\n", "GameModeReadyPanel");
            Assert.Contains("Text-Rank \"排位等级：15 胜点：0\"", screen);
            Assert.Contains("Text-Des \"贫瘠之地、反击、时空传送、多维战场四大模式\\n随机对战\"", screen);
            game.Until("click GameModeReady/Button-Rank\n", "RaceReadyPanel");
            Assert.Contains("Text-Tip \"所选种族未装备满6张卡牌无法进入战斗\"", game.Until("click RaceReady/Button-Fear\n", "TipPanel"));
            game.Until("click Tip/Button-Sure\n", Without("TipPanel"));
            game.Until("click RaceReady/Button-Close\n", Without("RaceReadyPanel"));
            game.Until("click GameModeReady/Button-Close\n", Without("GameModeReadyPanel"));
            Assert.DoesNotContain("GameModeReady", game.Until("click Button-Race\n", "RaceReadyPanel"));
            Assert.DoesNotContain("TipPanel", game.Until("click RaceReady/Button-Science\n", "MatchingPanel"));
        }

        // Opening the galaxy keeps the stars' missions (their AI trees and maps are there, so none is
        // stale), shows each star with its difficulty and the reward line; a completed star can't be
        // attacked, an open one can.
        [Fact]
        public void GalaxyShowsItsStarsAndOnlyAnOpenStarCanBeAttacked()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            Account p = ToMainMenu(server, game, setup: a => a.Missions[1]["complete"] = true);
            string screen = game.Until("click Button-Explore\n", "ExploreGalaxy(Clone)");
            var missions = server.Players.Locked(() => p.Missions.ToList());
            Assert.Equal(2, missions[1]["name_num"]);
            Assert.Equal(1, missions[0]["name_num"]);
            Assert.Equal(3, missions[2]["name_num"]);
            Assert.Contains("Text-Des \"任务完成后可获得(1/3):<color=white>小型战利品</color>\"", screen);
            int pips = (int)missions[0]["difficulty"] + (int)missions[2]["difficulty"];
            Assert.Equal(pips, Regex.Matches(screen, "difficulty-star-unselect\\(Clone\\)").Count);
            Assert.Contains("attack <exploreStarAttackSuccess>", screen);
            // The completed star's attack is tapped first: the open star's selection shows that it was handled.
            screen = game.Until("click start2/start1/attack\nclick start1/start1/Broder\n", "Broder <Explore-Border-select>");
            Assert.DoesNotContain("RaceReady", screen);
            Assert.Contains("attack-text \"进攻\"", screen);
            Assert.Contains("RaceReadyPanel", game.Until("click start1/start1/attack\n", "RaceReadyPanel"));
        }

        // A refresh with energy left only asks to confirm and spends a point; with none it names the
        // diamond price and takes it.
        [Fact]
        public void RefreshSpendsEnergyThenDiamonds()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            Account p = ToMainMenu(server, game, setup: a => { a.Gdi = 7; a.Energy = 1; a.EnergyTime = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(); });
            game.Until("click Button-Explore\n", "ExploreGalaxy(Clone)");
            string free = "Text-Tip \"刷新任务会丢失当前进度,仍要刷新吗?\"", spent = "Text-NextUnix \"剩余能量：0(", priced = "Text-Tip \"你确定要花费20钻石刷新当前任务吗？\"";
            Assert.Contains(free, game.Until("click Button-Reload\n", free));
            Assert.Contains(spent, game.Until("click Tip/Button-Sure\n", spent));
            Assert.Contains(priced, game.Until("click Button-Reload\n", priced));
            // The diamonds on the main menu behind the galaxy show the reply.
            Assert.DoesNotContain("TipPanel", game.Until("click Tip/Button-Sure\n", "Text-Diamond \"80\""));
            Assert.Equal((0, 80), server.Players.Locked(() => (p.Energy, p.Diamond)));
        }
    }
}
