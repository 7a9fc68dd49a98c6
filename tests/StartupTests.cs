using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    public class StartupTests
    {
        // A1: the splash runs its logo tweens, and the switch to "Loading" is let through once the
        // black fade ends, 3.9 s after start; Loading then shows the client's version.
        [Fact]
        public void SplashFadesTheLogoInThenSwitchesToLoading()
        {
            using GameProcess game = new GameProcess();
            string output = game.Run("wait 0.1\nshow\nwait 2.5\nshow\nwait 2.5\nshow\nquit\n");
            var screens = GameProcess.Screens(output);
            Assert.Contains("Image-Fenmebex <splash_fenmebex> alpha 0\n", screens[0].Replace("\r", ""));
            Assert.Matches(new Regex(@"Image-Fenmebex <splash_fenmebex>\r?\n"), screens[1]);
            Assert.Matches(new Regex(@"Image-Fly <splash_fly_[1-5]>"), screens[1]);
            string before = output.Substring(0, output.IndexOf("> wait", output.IndexOf("> show", output.IndexOf("> show") + 1)));
            Assert.DoesNotContain("Scene 'Loading' loaded", before);
            Assert.Contains("Scene 'Loading' loaded", output);
            Assert.Contains("Text-Version \"1.2.0 \"", screens[2]);
            Assert.DoesNotContain("Image-Fenmebex", screens[2]);
        }
    }
}
