using System.Text.RegularExpressions;
using GameServer;
using Xunit;
using static Game.Tests.Scripts;

namespace Game.Tests
{
    /// <summary>Matching over Photon against the servers' stand-in, each server with a Photon address of its own.</summary>
    public class MatchingTests
    {
        /// <summary>The screen once it names a player (the VS screen or the battle's HUD) matching the pattern.</summary>
        static string Named(GameProcess game, string name) => game.ShowUntil(s => Regex.IsMatch(s, "(Text-Name|PlayerName) \"[^\"\n]*" + name), 120);

        // The mode and race windows lead into Matching; a player alone gets the AI
        // opponent once the room timer has waited, and the game loads LevelOne.
        [Fact]
        public void APlayerAloneGetsTheAiOpponent()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            ToMainMenu(server, game);
            string matching = ToMatching(game, "Button-Leisure");
            string vs = Named(game, "(星际猎手|暗影指挥官|银河游侠|钢铁守望)");
            InBattle(game);
            game.Send("quit\n");
            Assert.Contains("Text-Tip", matching);
            Assert.Contains("Image-FontMatching", matching);
            Assert.Matches("(Text-Name|rightPlayerName) \"[^\"\n]*(星际猎手|暗影指挥官|银河游侠|钢铁守望)\"", vs);
            Assert.Contains("Scene 'LevelOne' loaded", game.End());
        }

        // Two starts in Leisure are matched with each other: each sees the other's nickname on the VS screen.
        [Fact]
        public void TwoPlayersInLeisureAreMatched()
        {
            using TestServer server = new TestServer();
            var (a, b) = TwoStarts(server, "Button-Leisure", out Account _, out Account _);
            using (a)
            using (b)
            {
                Assert.Matches("(Text-Name|PlayerName) \"[^\"\n]*乙玩家\"", Named(a, "乙玩家"));
                Assert.Matches("(Text-Name|PlayerName) \"[^\"\n]*甲玩家\"", Named(b, "甲玩家"));
                InBattle(a);
                InBattle(b);
                a.Send("quit\n");
                b.Send("quit\n");
                Assert.Contains("Scene 'LevelOne' loaded", a.End());
                Assert.Contains("Scene 'LevelOne' loaded", b.End());
            }
        }

        // Two ladder players near each other (both at the lowest tier, 15) are matched; too far apart (15 and 10) the
        // SQL lobby filter keeps them apart and each gets the ladder's AI.
        [Fact]
        public void LadderMatchesOnlyNearLevels()
        {
            using (TestServer server = new TestServer())
            {
                var (a, b) = TwoStarts(server, "Button-Rank", out Account _, out Account _);
                using (a)
                using (b)
                {
                    Assert.Matches("(Text-Name|PlayerName) \"[^\"\n]*乙玩家\"", Named(a, "乙玩家"));
                    Assert.Matches("(Text-Name|PlayerName) \"[^\"\n]*甲玩家\"", Named(b, "甲玩家"));
                }
            }
            using (TestServer server = new TestServer())
            {
                var (a, b) = TwoStarts(server, "Button-Rank", out Account _, out Account _, setupSecond: p => p.Ladder = 10);
                using (a)
                using (b)
                {
                    string first = a.ShowUntil("CardListContent", 120), second = b.ShowUntil("CardListContent", 120);
                    Assert.DoesNotContain("乙玩家", first);
                    Assert.DoesNotContain("甲玩家", second);
                    Assert.Contains("CardListContent", first);
                    Assert.Contains("CardListContent", second);
                }
            }
        }

        // The main menu's Button-Race leads straight into Matching; a root account
        // sees the connection overlay there.
        [Fact]
        public void ARootAccountSeesTheConnectionOverlay()
        {
            using TestServer server = new TestServer(s => s.RootAccounts.Add("pilot_one"));
            using GameProcess game = new GameProcess();
            ToMainMenu(server, game);
            game.Until("click Button-Race\n", "RaceReadyPanel");
            string screen = game.Until("click RaceReady/Button-Science\n", "主机 等待其他玩家加入");
            Assert.Contains("Matching", screen);
            Assert.Contains("[GUI] State:Joined  Server:" + server.Settings.PhotonHost + ":5055", screen);
            Assert.Contains("[GUI] 主机 等待其他玩家加入...", screen);
        }
    }
}
