using System.Text.RegularExpressions;
using GameServer;
using Xunit;
using static Game.Tests.Scripts;

namespace Game.Tests
{
    /// <summary>Jobs F9-F11, F15 and E3 played out: the Settlement window and what follows a match.</summary>
    public class SettlementTests
    {
        // F10 after a loss: the Settlement window shows the server's rewards (coins, the level bar
        // filled past the level), and its Close leads back to the main menu with the new coins and level.
        [Fact]
        public void ALossAgainstTheAiEndsInTheSettlementAndBackAtTheMainMenu()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            ToMainMenu(server, game, setup: p => p.Exp = 90);
            ToBattle(game);
            CloseRule(game);
            string settled = Surrender(game), back = CloseSettlement(game);
            Assert.Contains("Image-Title <SettlementLoseTitle>", settled);
            Assert.Contains("Text-AddCoin \"+10\"", settled);
            Assert.Matches("LevelSlider\\s+Text-Level \"2\"\\s+Text-LevelExp \"5/200\"\\s+Text-AddExp \"\\+15\"", settled);
            Assert.Contains("Text-FriendAdd \"本轮对手：", settled);
            Assert.Contains("Text-Level \"2级\"", back);
            Assert.Contains("Text-Coin \"1010\"", back);
        }
    
    }
}
