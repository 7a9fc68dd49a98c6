using GameServer;
using Xunit;
using static Game.Tests.Scripts;

namespace Game.Tests
{
    /// <summary>Jobs E1-E5 and J14: matching over Photon against the servers' stand-in, each server with a Photon address of its own.</summary>
    public class MatchingTests
    {
        const string LevelOneAsked = "Scene 'LevelOne' loaded";

        static string Mode(string button) => "click Button-Game\nwait 2\nclick GameModeReady/" + button + "\nwait 2\nclick RaceReady/Button-Science\n";

        /// <summary>Two starts, each with its own data folder and account, pick the same mode at the same time; the screens each shows.</summary>
        static (string first, string second) TwoStarts(TestServer server, string button, int secondLadder = 1)
        {
            using GameProcess a = new GameProcess(), b = new GameProcess();
            string toMenuA = ToMainMenu(server, out Account _, "pilot_one", "甲玩家"), toMenuB = ToMainMenu(server, out Account other, "pilot_two", "乙玩家");
            server.Players.Locked(() => other.Ladder = secondLadder);
            server.Start(a);
            server.Start(b);
            a.Send(toMenuA + "show\n");
            b.Send(toMenuB + "show\n");
            // Both at their main menus, the second picks the mode and race 2 s after the first,
            // once the first has made its room, and long before its AI timer.
            a.WaitFor("Button-Game2", 60);
            b.WaitFor("Button-Game2", 60);
            a.Send(Mode(button) + "wait 15\nshow\nquit\n");
            b.Send("wait 2\n" + Mode(button) + "wait 13\nshow\nquit\n");
            return (a.End(), b.End());
        }

        // E1 and E5: the mode and race windows lead into Matching; a player alone gets the AI
        // opponent once the room timer has waited, and the game loads LevelOne.
        [Fact]
        public void APlayerAloneGetsTheAiOpponent()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            string output = server.Run(game, ToMainMenu(server, out Account _) + Mode("Button-Leisure") + "wait 2\nshow\nwait 13\nshow\nquit\n");
            var screens = GameProcess.Screens(output);
            Assert.Contains("Text-Tip", screens[0]);
            Assert.Contains("Image-FontMatching", screens[0]);
            Assert.Matches("(Text-Name|rightPlayerName) \"[^\"\n]*(星际猎手|暗影指挥官|银河游侠|钢铁守望)\"", screens[1]);
            Assert.Contains(LevelOneAsked, output);
        }

        // E3: two starts in Leisure are matched with each other: each sees the other's nickname on the VS screen.
        [Fact]
        public void TwoPlayersInLeisureAreMatched()
        {
            using TestServer server = new TestServer();
            var (first, second) = TwoStarts(server, "Button-Leisure");
            Assert.Matches("(Text-Name|PlayerName) \"[^\"\n]*乙玩家\"", Last(first));
            Assert.Matches("(Text-Name|PlayerName) \"[^\"\n]*甲玩家\"", Last(second));
            Assert.Contains(LevelOneAsked, first);
            Assert.Contains(LevelOneAsked, second);
        }

        // E4: two ladder players near each other are matched; too far apart (1 and 10) the SQL
        // lobby filter keeps them apart and each gets the ladder's AI.
        [Fact]
        public void LadderMatchesOnlyNearLevels()
        {
            using (TestServer server = new TestServer())
            {
                var (first, second) = TwoStarts(server, "Button-Rank");
                Assert.Matches("(Text-Name|PlayerName) \"[^\"\n]*乙玩家\"", Last(first));
                Assert.Matches("(Text-Name|PlayerName) \"[^\"\n]*甲玩家\"", Last(second));
            }
            using (TestServer server = new TestServer())
            {
                var (first, second) = TwoStarts(server, "Button-Rank", 10);
                Assert.DoesNotContain("乙玩家", Last(first));
                Assert.DoesNotContain("甲玩家", Last(second));
                Assert.Contains(LevelOneAsked, first);
                Assert.Contains(LevelOneAsked, second);
            }
        }

        // E2 and J14: the main menu's Button-Race leads straight into Matching; a root account
        // sees the connection overlay there.
        [Fact]
        public void ARootAccountSeesTheConnectionOverlay()
        {
            using TestServer server = new TestServer(s => s.RootAccounts.Add("pilot_one"));
            using GameProcess game = new GameProcess();
            string output = server.Run(game, ToMainMenu(server, out Account _) + "click Button-Race\nwait 2\nclick RaceReady/Button-Science\nwait 3\nshow\nquit\n");
            string screen = Last(output);
            Assert.Contains("Matching", screen);
            Assert.Contains("[GUI] State:Joined  Server:" + server.Settings.PhotonHost + ":5055", screen);
            Assert.Contains("[GUI] 主机 等待其他玩家加入...", screen);
        }
    }
}
