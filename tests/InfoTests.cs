using System;
using GameServer;
using Xunit;
using static Game.Tests.Scripts;

namespace Game.Tests
{
    /// <summary>Achievements, rank, settings, help, about, the grade insignia, the local build, the advice
    /// page and the back key's quit dialog.</summary>
    public class InfoTests
    {
        // A player at level 12 has reached the first two levels of the level achievement; each claim
        // credits its diamonds once, on the screen and on the server, and the third level waits.
        [Fact]
        public void FinishingAnAchievementCreditsItsDiamonds()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            Account p = ToMainMenu(server, game, setup: a => a.Level = 12);
            game.Until("click Button-Achieve\n", "Button-Complete");
            string screen = game.Until("click Button-Complete\n", "Text-Title \"渐入佳境\"");
            Assert.Contains("Text-Progress \"12 / 10\"", screen);
            Assert.Contains("Text-Diamond \"120\"", screen);
            Assert.DoesNotContain("Button-Complete", game.Until("click Button-Complete\n", "Text-Progress \"12 / 20\""));
            Assert.Contains("Text-Diamond \"170\"", game.Until("click Achievement/Button-Close\n", Without("AchievementPanel")));
            Assert.Equal(170, server.Players.Locked(() => p.Diamond));
        }

        // The rank window opens on the last finished season with its legends and the player's final
        // ladder; the season under way has no legends yet and shows the tip.
        [Fact]
        public void RankShowsEachSeasonsLegendsAndTheTipWhenThereAreNone()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            ToMainMenu(server, game, setup: p => { p.LadderHistory[2] = new[] { 3, 5, 0 }; p.Ladder = 6; });
            string screen = game.Until("click Button-Rank\n", "RankPanel");
            Assert.Contains("Text-Title \"第二赛季\"", screen);
            Assert.Contains("Text-SelfRank \"天梯3\"", screen);
            Assert.Contains("Text-Name \"寒冰王座\"", screen);
            Assert.DoesNotContain("Text-NoRankTip", screen);
            screen = game.Until("click Rank/Button-Right\n", "Text-Title \"第三赛季\"");
            Assert.Contains("Text-SelfRank \"天梯6\"", screen);
            Assert.Contains("Text-NoRankTip", screen);
            Assert.DoesNotContain("Button-Right", screen);
            game.Until("click Rank/Button-Left\n", "Text-Title \"第二赛季\"");
            screen = game.Until("click Rank/Button-Left\n", "Text-Title \"第一赛季\"");
            Assert.Contains("Text-SelfRank \"无\"", screen);
            Assert.Contains("Text-Name \"烈焰风暴\"", screen);
            Assert.DoesNotContain("Button-Left", screen);
        }

        // The music and effect switches turned off stay off at the next start on the same device.
        [Fact]
        public void MusicAndEffectSwitchesAreKeptAcrossStarts()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            ToMainMenu(server, game);
            game.Until("click Button-Set\n", "SetPanel");
            game.Until("click Set/Toggle-Music\nclick Set/Toggle-Effect\n", s => s.Contains("Toggle-Music [ ]") && s.Contains("Toggle-Effect [ ]"));
            game.Send("quit\n");
            game.End();
            server.Start(game);
            LogInAgain(game);
            CloseAnnouncement(game);
            string screen = game.Until("click Button-Set\n", "SetPanel");
            Assert.Contains("Toggle-Music [ ]", screen);
            Assert.Contains("Toggle-Effect [ ]", screen);
        }

        // The help's six pages of rules turn with the arrows, each hidden at its end.
        [Fact]
        public void HelpPagesTurnWithTheArrows()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            ToMainMenu(server, game);
            game.Until("click Button-Set\n", "SetPanel");
            string screen = game.Until("click Set/Button-Help\n", "HelpPanel");
            Assert.Contains("Text-Title \"经典模式\"", screen);
            Assert.DoesNotContain("Button-Left", screen);
            screen = game.Until("click Help/Button-Right\nclick Help/Button-Right\nclick Help/Button-Right\nclick Help/Button-Right\nclick Help/Button-Right\n", "Text-Title \"探索模式\"");
            Assert.DoesNotContain("Button-Right", screen);
            screen = game.Until("click Help/Button-Left\n", "Text-Title \"时空传送\"");
            Assert.Equal(6, screen.Split("Point(Clone)").Length - 1);
        }

        // The about window shows the service phone and the players' group.
        [Fact]
        public void AboutShowsTheServicePhoneAndGroup()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            ToMainMenu(server, game);
            game.Until("click Button-Set\n", "SetPanel");
            string screen = game.Until("click Set/Button-About\n", "AboutPanel");
            Assert.Contains("Text-Phone \"客服电话：10000000000\"", screen);
            Assert.Contains("Text-Qun \"玩家交流QQ群：100000000\"", screen);
        }

        // The grade insignia on the main menu opens the grade window: the grade, its insignia and the
        // career wins against the wins it asks for.
        [Fact]
        public void GradeInsigniaOpensTheGradeWindow()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            ToMainMenu(server, game, setup: p => { p.Grade = 2; p.CareerWin = 4; });
            string screen = game.Until("click Button-Grd\n", "GradeLvImgPanel");
            Assert.Contains("grdLvTxt \"上等兵\"", screen);
            Assert.Contains("sliderTxt \"4/6\"", screen);
            Assert.Contains("grdLvImage <GradeLv2>", screen);
            Assert.DoesNotContain("GradeLvImg", game.Until("click closeBtn\n", Without("GradeLvImgPanel")));
        }

        // A local build (Config/VersionCode switched on in a copy of Assets) shows its label and sends
        // its HTTP calls to the local address: the account is only on the local server, not on the one
        // the gateway names.
        [Fact]
        public void LocalBuildShowsItsLabelAndCallsTheLocalServer()
        {
            using TestServer gateway = new TestServer();
            using TestServer local = new TestServer();
            PastTheGuide(local);
            using GameProcess game = new GameProcess();
            IntranetBuild(local, game);
            string screen = StartToMainMenu(gateway, game, "pilot_one");
            Assert.Contains("[GUI] 内网版本", screen);
            Assert.Contains("Text-Nickname \"老玩家\"", screen);
        }

        // The advice window's web view loads the quiz page from the game's server.
        [Fact]
        public void AdviseLoadsTheQuizPage()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            ToMainMenu(server, game);
            Assert.Contains("WebView [web: 200 玩家问卷]", game.Until("click Button-Advise\n", "WebView [web: "));
        }

        // The back key asks to quit only from the main menu; cancel keeps the game, confirm ends it:
        // nothing runs after the tap.
        [Fact]
        public void BackKeyOpensTheQuitDialogWhoseConfirmQuits()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            ToMainMenu(server, game);
            game.Until("click Button-Set\n", "SetPanel");
            Assert.DoesNotContain("QuitGame", game.Show("key escape\nwait 1\n"));
            game.Until("click Set/Button-Close\n", Without("SetPanel"));
            Assert.Contains("Text-Tip \"确定要退出游戏吗？\"", game.Until("key escape\n", "QuitGamePanel"));
            game.Until("click QuitGame/Button-cancel\n", Without("QuitGamePanel"));
            game.Until("key escape\n", "QuitGamePanel");
            game.Send("click QuitGame/Button-confim\nshow\n");
            string output = game.End();
            Assert.DoesNotContain("> show", output.Substring(output.LastIndexOf("> click QuitGame/Button-confim")));
        }
    }
}
