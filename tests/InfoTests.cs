using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using GameServer;
using Xunit;
using static Game.Tests.Scripts;

namespace Game.Tests
{
    /// <summary>Jobs J1, J4, J6-J9, J15, J16 and B11's back key: achievements, rank, settings, help, about, the
    /// grade insignia, the local build, the advice page and the quit dialog, with the server's achievement rules.</summary>
    public class InfoTests
    {
        // J1: a player at level 12 has reached the first two levels of the level achievement; each claim
        // credits its diamonds once, on the screen and on the server, and the third level waits.
        [Fact]
        public void FinishingAnAchievementCreditsItsDiamonds()
        {
            using TestServer server = new TestServer();
            string toMenu = ToMainMenu(server, out Account p);
            server.Players.Locked(() => p.Level = 12);
            using GameProcess game = new GameProcess();
            string output = server.Run(game, toMenu + "click Button-Achieve\nwait 2\nclick Button-Complete\nwait 2\nshow\n"
                + "click Button-Complete\nwait 2\nshow\nclick Achievement/Button-Close\nwait 1\nshow\nquit\n");
            var screens = GameProcess.Screens(output);
            Assert.Contains("Text-Title \"渐入佳境\"", screens[0]);
            Assert.Contains("Text-Progress \"12 / 10\"", screens[0]);
            Assert.Contains("Text-Progress \"12 / 20\"", screens[1]);
            Assert.DoesNotContain("Button-Complete", screens[1]);
            Assert.Contains("Text-Diamond \"170\"", screens[2]);
            Assert.Equal(170, server.Players.Locked(() => p.Diamond));
        }

        // The rule J1 rests on: a level's reward is credited once, and only once its target is reached.
        [Fact]
        public void AnAchievementIsCreditedOnceAndOnlyWhenReached()
        {
            using TestServer server = new TestServer();
            Account p = server.AddAccount("pilot_one", "abc123", "老玩家");
            server.Players.Locked(() => { p.Level = 6; p.Token = "t1"; return 0; });
            JsonElement first = Get(server, "/api/achievement/finish?t=1");
            Assert.Equal(500, first.GetProperty("code").GetInt32());
            Assert.Equal(2, first.GetProperty("data").GetProperty("l").GetInt32());
            Assert.Equal(120, first.GetProperty("data").GetProperty("d").GetInt32());
            Assert.Equal(501, Get(server, "/api/achievement/finish?t=1").GetProperty("code").GetInt32());
            Assert.Equal(501, Get(server, "/api/achievement/finish?t=4").GetProperty("code").GetInt32());
            Assert.Equal(908, Get(server, "/api/achievement/finish?t=9").GetProperty("code").GetInt32());
            Assert.Equal(120, server.Players.Locked(() => p.Diamond));
        }

        // Each type's progress comes from the stored player, one number compared with each level's target:
        // the rank achievement's next level asks for a better rank, and the phone's for a game after the binding.
        [Fact]
        public void AchievementProgressFollowsThePlayer()
        {
            using TestServer server = new TestServer();
            Account p = server.AddAccount("pilot_one", "abc123", "老玩家", "13800138000");
            server.Players.Locked(() => { p.Level = 7; p.Ladder = 4; p.LadderTopRank = 60; p.CareerWin = 12; p.CareerTotal = 25; p.Token = "t1"; return 0; });
            JsonElement a = Progress(server);
            int[] expected = { 7, 4, 1, 12, 1, 25 };
            for (int type = 1; type <= 6; type++) Assert.Equal(expected[type - 1], a.GetProperty(type.ToString()).GetProperty("n").GetInt32());
            Assert.Equal(500, Get(server, "/api/achievement/finish?t=3").GetProperty("code").GetInt32());
            Assert.Equal(501, Get(server, "/api/achievement/finish?t=3").GetProperty("code").GetInt32());
            Assert.Equal(500, Get(server, "/api/achievement/finish?t=5").GetProperty("code").GetInt32());
            Assert.Equal(501, Get(server, "/api/achievement/finish?t=5").GetProperty("code").GetInt32());
            server.Players.Locked(() => p.CareerTotal++);
            a = Progress(server);
            Assert.Equal(2, a.GetProperty("5").GetProperty("n").GetInt32());
            Assert.Equal(2, a.GetProperty("5").GetProperty("l").GetInt32());
            Assert.Equal(500, Get(server, "/api/achievement/finish?t=5").GetProperty("code").GetInt32());
        }

        // J4: the rank window opens on the last finished season with its legends and the player's final
        // ladder; the season under way has no legends yet and shows the tip.
        [Fact]
        public void RankShowsEachSeasonsLegendsAndTheTipWhenThereAreNone()
        {
            var screens = FromMainMenu("click Button-Rank\nwait 1\nshow\nclick Rank/Button-Right\nwait 1\nshow\n"
                + "click Rank/Button-Left\nwait 1\nclick Rank/Button-Left\nwait 1\nshow\nquit\n", p => { p.LadderHistory[2] = new[] { 3, 5, 0 }; p.Ladder = 6; });
            Assert.Contains("Text-Title \"第二赛季\"", screens[0]);
            Assert.Contains("Text-SelfRank \"天梯3\"", screens[0]);
            Assert.Contains("Text-Name \"寒冰王座\"", screens[0]);
            Assert.DoesNotContain("Text-NoRankTip", screens[0]);
            Assert.Contains("Text-Title \"第三赛季\"", screens[1]);
            Assert.Contains("Text-SelfRank \"天梯6\"", screens[1]);
            Assert.Contains("Text-NoRankTip", screens[1]);
            Assert.DoesNotContain("Button-Right", screens[1]);
            Assert.Contains("Text-Title \"第一赛季\"", screens[2]);
            Assert.Contains("Text-SelfRank \"无\"", screens[2]);
            Assert.Contains("Text-Name \"烈焰风暴\"", screens[2]);
            Assert.DoesNotContain("Button-Left", screens[2]);
        }

        // J6: the music and effect switches turned off stay off at the next start on the same device.
        [Fact]
        public void MusicAndEffectSwitchesAreKeptAcrossStarts()
        {
            using TestServer server = new TestServer();
            string toMenu = ToMainMenu(server, out Account p);
            using GameProcess game = new GameProcess();
            server.Run(game, toMenu + "click Button-Set\nwait 1\nclick Set/Toggle-Music\nclick Set/Toggle-Effect\nwait 1\nquit\n");
            string output = server.Run(game, Boot + "click LoginAuto/Button-Login\nwait 3\n" + CloseAnnouncement + "click Button-Set\nwait 1\nshow\nquit\n");
            string screen = Last(output);
            Assert.Contains("Toggle-Music [ ]", screen);
            Assert.Contains("Toggle-Effect [ ]", screen);
        }

        // J7: the help's six pages of rules turn with the arrows, each hidden at its end.
        [Fact]
        public void HelpPagesTurnWithTheArrows()
        {
            var screens = FromMainMenu("click Button-Set\nwait 1\nclick Set/Button-Help\nwait 1\nshow\n"
                + "click Help/Button-Right\nclick Help/Button-Right\nclick Help/Button-Right\nclick Help/Button-Right\nclick Help/Button-Right\nwait 1\nshow\n"
                + "click Help/Button-Left\nwait 1\nshow\nquit\n");
            Assert.Contains("Text-Title \"经典模式\"", screens[0]);
            Assert.DoesNotContain("Button-Left", screens[0]);
            Assert.Contains("Text-Title \"探索模式\"", screens[1]);
            Assert.DoesNotContain("Button-Right", screens[1]);
            Assert.Contains("Text-Title \"时空传送\"", screens[2]);
            Assert.Equal(6, screens[2].Split("Point(Clone)").Length - 1);
        }

        // J8: the about window shows the service phone and the players' group.
        [Fact]
        public void AboutShowsTheServicePhoneAndGroup()
        {
            string screen = FromMainMenu("click Button-Set\nwait 1\nclick Set/Button-About\nwait 1\nshow\nquit\n")[0];
            Assert.Contains("Text-Phone \"客服电话：10000000000\"", screen);
            Assert.Contains("Text-Qun \"玩家交流QQ群：100000000\"", screen);
        }

        // J9: the grade insignia on the main menu opens the grade window: the grade, its insignia and the
        // career wins against the wins it asks for.
        [Fact]
        public void GradeInsigniaOpensTheGradeWindow()
        {
            var screens = FromMainMenu("click Button-Grd\nwait 1\nshow\nclick closeBtn\nwait 1\nshow\nquit\n", p => { p.Grade = 2; p.CareerWin = 4; });
            Assert.Contains("grdLvTxt \"上等兵\"", screens[0]);
            Assert.Contains("sliderTxt \"4/6\"", screens[0]);
            Assert.Contains("grdLvImage <GradeLv2>", screens[0]);
            Assert.DoesNotContain("GradeLvImg", screens[1]);
        }

        // J15: a local build (Config/VersionCode switched on in a copy of Assets) shows its label and sends
        // its HTTP calls to the local address: the account is only on the local server, not on the one
        // the gateway names.
        [Fact]
        public void LocalBuildShowsItsLabelAndCallsTheLocalServer()
        {
            using TestServer gateway = new TestServer();
            using TestServer local = new TestServer();
            string toMenu = ToMainMenu(local, out Account p);
            using GameProcess game = new GameProcess();
            IntranetBuild(local, game);
            string screen = Last(gateway.Run(game, toMenu + "show\nquit\n"));
            Assert.Contains("[GUI] 内网版本", screen);
            Assert.Contains("Text-Nickname \"老玩家\"", screen);
        }

        // J16: the advice window's web view loads the quiz page from the game's server.
        [Fact]
        public void AdviseLoadsTheQuizPage()
        {
            string screen = FromMainMenu("click Button-Advise\nwait 2\nshow\nquit\n")[0];
            Assert.Contains("WebView [web: 200 玩家问卷]", screen);
        }

        // B11: the back key asks to quit only from the main menu; cancel keeps the game, confirm ends it.
        [Fact]
        public void BackKeyOpensTheQuitDialogWhoseConfirmQuits()
        {
            var screens = FromMainMenu("click Button-Set\nwait 1\nkey escape\nwait 1\nshow\nclick Set/Button-Close\nwait 1\n"
                + "key escape\nwait 1\nshow\nclick QuitGame/Button-cancel\nwait 1\nkey escape\nwait 1\nclick QuitGame/Button-confim\nwait 1\nshow\n");
            Assert.DoesNotContain("QuitGame", screens[0]);
            Assert.Contains("Text-Tip \"确定要退出游戏吗？\"", screens[1]);
            Assert.Equal(2, screens.Count);
        }

        /// <summary>Runs the commands from the main menu of a player past the novice guide (set up first by
        /// setup) and returns the screens they show.</summary>
        static List<string> FromMainMenu(string commands, Action<Account> setup = null)
        {
            using TestServer server = new TestServer();
            string toMenu = ToMainMenu(server, out Account p);
            if (setup != null) server.Players.Locked(() => { setup(p); return 0; });
            using GameProcess game = new GameProcess();
            return GameProcess.Screens(server.Run(game, toMenu + commands));
        }

        static JsonElement Progress(TestServer server)
            => JsonDocument.Parse(Get(server, "/api/player/achievements/").GetProperty("data").GetProperty("a").GetString()).RootElement;

        /// <summary>A call as the client makes it, with the token of player "t1".</summary>
        static JsonElement Get(TestServer server, string path)
        {
            using HttpClient client = new HttpClient();
            client.DefaultRequestHeaders.Add("Authorization", "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("t1:unused")));
            return JsonDocument.Parse(client.GetStringAsync("http://127.0.0.1:" + server.Settings.BoundPort + path).Result).RootElement.Clone();
        }
    }
}
