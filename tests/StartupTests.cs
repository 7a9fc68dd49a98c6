using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    public class StartupTests
    {
        // The splash runs its logo tweens, and the switch to "Loading" is let through once the
        // black fade ends, 3.9 s after start; Loading then shows the client's version.
        [Fact]
        public void SplashFadesTheLogoInThenSwitchesToLoading()
        {
            using GameProcess game = new GameProcess();
            game.Start();
            Assert.Contains("Image-Fenmebex <splash_fenmebex> alpha 0\n", game.Show("").Replace("\r", ""));
            string shown = game.ShowUntil(s => Regex.IsMatch(s, @"Image-Fenmebex <splash_fenmebex>\r?\n") && Regex.IsMatch(s, @"Image-Fly <splash_fly_[1-5]>"), 30, 0.3);
            Assert.Matches(new Regex(@"Image-Fenmebex <splash_fenmebex>\r?\n"), shown);
            Assert.Matches(new Regex(@"Image-Fly <splash_fly_[1-5]>"), shown);
            string before = game.Output;
            Assert.DoesNotContain("Scene 'Loading' loaded", before.Substring(0, before.LastIndexOf("> wait 0")));
            string loading = game.ShowUntil("Text-Version", 120);
            Assert.Contains("Scene 'Loading' loaded", game.Output);
            Assert.Contains("Text-Version \"1.2.0 \"", loading);
            Assert.DoesNotContain("Image-Fenmebex", loading);
        }
    }
}
