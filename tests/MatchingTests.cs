using GameServer;
using Xunit;
using static Game.Tests.Scripts;

namespace Game.Tests
{
    /// <summary>Jobs E1-E5 and J14: matching over Photon against the servers' stand-in, each server with a Photon address of its own.</summary>
    public class MatchingTests
    {
        const string Leisure = "click Button-Game\nwait 2\nclick GameModeReady/Button-Leisure\nwait 2\nclick RaceReady/Button-Science\n";

        // E5: one start alone gets the AI opponent once the room timer has waited, and the game asks for LevelOne.
        [Fact]
        public void APlayerAloneGetsTheAiOpponent()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            string output = server.Run(game, ToMainMenu(server, out Account _) + Leisure + "wait 2\nshow\nwait 13\nshow\nquit\n");
            System.Console.WriteLine(output);
            var screens = GameProcess.Screens(output);
            Assert.Contains("Matching", screens[0]);
            Assert.Contains("Text-Name \"老玩家\"", screens[1]);
            Assert.Contains("Scene 'LevelOne' couldn't be loaded", output);
        }
    }
}
