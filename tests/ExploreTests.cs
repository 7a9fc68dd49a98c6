using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using GameServer;
using Xunit;
using static Game.Tests.Scripts;

namespace Game.Tests
{
    /// <summary>Jobs C3, E1/E2 (as far as the lobby goes), G1 and G2: the second game button, the mode and race
    /// windows, the explore galaxy and its refresh; and the server's explore rules they rest on.</summary>
    public class ExploreTests
    {
        // C3: the second game button only says it isn't open yet, and the tip closes.
        [Fact]
        public void SecondGameButtonSaysNotYetOpen()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            string output = server.Run(game, ToMainMenu(server, out _) + "click Button-Game2\nwait 1\nshow\nclick Tip/Button-Sure\nwait 1\nshow\nquit\n");
            var screens = GameProcess.Screens(output);
            Assert.Contains("Text-Tip \"暂未开放\"", screens[0]);
            Assert.DoesNotContain("TipPanel", screens[1]);
        }

        // E1/E2: a mode leads to the race window, and so does the race button; a race with fewer than
        // six cards equipped is refused with a tip, Science goes on to the token check and Matching.
        [Fact]
        public void ModeAndRaceChoiceRefuseAShortDeckAndGoOnToMatching()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            string script = ToMainMenu(server, out Account p);
            server.Players.Locked(() => { for (int i = 1; i <= 3; i++) p.Decks["deck_2_" + i] = "[11,12,13]"; return 0; });
            string output = server.Run(game, script + "click Button-Game\nwait 1\nshow\nclick GameModeReady/Button-Rank\nwait 1\nshow\n"
                + "click RaceReady/Button-Fear\nwait 1\nshow\nclick Tip/Button-Sure\nwait 1\nclick RaceReady/Button-Close\nwait 1\nclick GameModeReady/Button-Close\nwait 1\n"
                + "click Button-Race\nwait 2\nshow\nclick RaceReady/Button-Science\nwait 2\nshow\nquit\n");
            var screens = GameProcess.Screens(output);
            Assert.Contains("Text-Rank \"排位等级：1 胜点：0\"", screens[0]);
            Assert.Contains("Text-Des \"贫瘠之地、反击、时空传送、多维战场四大模式\\n随机对战\"", screens[0]);
            Assert.Contains("RaceReadyPanel", screens[1]);
            Assert.Contains("Text-Tip \"所选种族未装备满6张卡牌无法进入战斗\"", screens[2]);
            Assert.DoesNotContain("GameModeReady", screens[3]);
            Assert.Contains("RaceReadyPanel", screens[3]);
            Assert.DoesNotContain("TipPanel", screens[4]);
            // The push of Matching: its window where it exists, else the push from RaceReady's 507 callback.
            string afterScience = output.Substring(output.LastIndexOf("> click RaceReady/Button-Science", StringComparison.Ordinal));
            Assert.True(screens[4].Contains("MatchingPanel") || Regex.IsMatch(afterScience, @"UIMainController\.Push[^\n]*\n[^\n]*RaceReady[^\n]*OnRaceBtnClick"), afterScience);
        }

        // G1: opening the galaxy keeps the stars' missions (their AI trees and maps are there, so none is
        // stale), shows each star with its difficulty and the reward line; a completed star can't be
        // attacked, an open one can.
        [Fact]
        public void GalaxyShowsItsStarsAndOnlyAnOpenStarCanBeAttacked()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            string script = ToMainMenu(server, out Account p);
            server.Players.Locked(() => p.Missions[1]["complete"] = true);
            string output = server.Run(game, script + "click Button-Explore\nwait 2\nshow\nclick start2/start1/attack\nwait 1\nshow\n"
                + "click start1/start1/Broder\nwait 1\nshow\nclick start1/start1/attack\nwait 1\nshow\nquit\n");
            var screens = GameProcess.Screens(output);
            var missions = server.Players.Locked(() => p.Missions.ToList());
            Assert.Equal(2, missions[1]["name_num"]);
            Assert.Equal(1, missions[0]["name_num"]);
            Assert.Equal(3, missions[2]["name_num"]);
            Assert.Contains("Text-Des \"任务完成后可获得(1/3):<color=white>小型战利品</color>\"", screens[0]);
            int pips = (int)missions[0]["difficulty"] + (int)missions[2]["difficulty"];
            Assert.Equal(pips, Regex.Matches(screens[0], "difficulty-star-unselect\\(Clone\\)").Count);
            Assert.Contains("attack <exploreStarAttackSuccess>", screens[0]);
            Assert.DoesNotContain("RaceReady", screens[1]);
            Assert.Contains("Broder <Explore-Border-select>", screens[2]);
            Assert.Contains("attack-text \"进攻\"", screens[2]);
            Assert.Contains("RaceReadyPanel", screens[3]);
        }

        // G2: a refresh with energy left only asks to confirm and spends a point; with none it names the
        // diamond price and takes it.
        [Fact]
        public void RefreshSpendsEnergyThenDiamonds()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            string script = ToMainMenu(server, out Account p);
            server.Players.Locked(() => { p.Gdi = 7; p.Energy = 1; p.EnergyTime = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(); return 0; });
            string refresh = "click Button-Reload\nwait 1\nshow\nclick Tip/Button-Sure\nwait 2\nshow\n";
            string output = server.Run(game, script + "click Button-Explore\nwait 2\n" + refresh + refresh + "quit\n");
            var screens = GameProcess.Screens(output);
            Assert.Contains("Text-Tip \"刷新任务会丢失当前进度,仍要刷新吗?\"", screens[0]);
            Assert.Contains("Text-NextUnix \"剩余能量：0(", screens[1]);
            Assert.Contains("Text-Tip \"你确定要花费20钻石刷新当前任务吗？\"", screens[2]);
            Assert.DoesNotContain("TipPanel", screens[3]);
            Assert.Equal((0, 80), server.Players.Locked(() => (p.Energy, p.Diamond)));
        }

        // The refresh's rules: energy first (and energy that has come back meanwhile counts), then the
        // diamond price, else 901 with nothing taken and the missions kept.
        [Fact]
        public void RefreshPaysWithEnergyElseDiamondsElseGives901()
        {
            using TestServer server = new TestServer();
            Account p = server.AddAccount("pilot_one", "abc123", "老玩家");
            int now = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            server.Players.Locked(() => { p.Token = "tok"; p.Energy = 0; p.EnergyTime = now - 2 * AccountStore.EnergySeconds - 10; p.Diamond = 20; return 0; });

            JsonElement d = Get(server, "/api/player/consume_exp_mode_one_hp", 900);
            Assert.Equal(1, d.GetProperty("exphp").GetInt32());
            Assert.Equal(20, d.GetProperty("diamonds").GetInt32());
            Assert.InRange(d.GetProperty("exphpnt").GetInt32() - d.GetProperty("timestamp").GetInt32(), 1, AccountStore.EnergySeconds);
            Get(server, "/api/player/consume_exp_mode_one_hp", 900);
            d = Get(server, "/api/player/consume_exp_mode_one_hp", 900);
            Assert.Equal((0, 0, 20), (d.GetProperty("exphp").GetInt32(), d.GetProperty("diamonds").GetInt32(), d.GetProperty("expcd").GetInt32()));
            string missions = d.GetProperty("missions").GetString();
            Get(server, "/api/player/consume_exp_mode_one_hp", 901);
            Assert.Equal((0, 0, missions), server.Players.Locked(() => (p.Energy, p.Diamond, AccountStore.MissionsJson(p))));
        }

        // displace_mission replaces only the named stars that aren't completed, and refuses ids that name no star.
        [Fact]
        public void DisplaceReplacesOnlyTheNamedOpenStars()
        {
            using TestServer server = new TestServer();
            Account p = server.AddAccount("pilot_one", "abc123", "老玩家");
            server.Players.Locked(() => { p.Token = "tok"; p.Missions[0]["complete"] = true; return 0; });
            var before = server.Players.Locked(() => p.Missions.ToList());

            string missions = Get(server, "/api/player/displace_mission?ids=[0,1]", 301).GetProperty("missions").GetString();
            var after = server.Players.Locked(() => p.Missions.ToList());
            Assert.Same(before[0], after[0]);
            Assert.NotSame(before[1], after[1]);
            Assert.Same(before[2], after[2]);
            Assert.Equal(server.Players.Locked(() => AccountStore.MissionsJson(p)), missions);
            Get(server, "/api/player/displace_mission?ids=[1,3]", 908);
            Assert.Same(after[1], server.Players.Locked(() => p.Missions[1]));
        }

        /// <summary>A GET as the player with token "tok", checked for its code; returns its data.</summary>
        static JsonElement Get(TestServer server, string path, int code)
        {
            using HttpClient http = new HttpClient();
            http.DefaultRequestHeaders.Add("Authorization", "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("tok:unused")));
            using JsonDocument reply = JsonDocument.Parse(http.GetStringAsync("http://127.0.0.1:" + server.Settings.BoundPort + path).Result);
            Assert.Equal(code, reply.RootElement.GetProperty("code").GetInt32());
            return reply.RootElement.GetProperty("data").Clone();
        }
    }
}
