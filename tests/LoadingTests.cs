using System.IO;
using Xunit;

namespace Game.Tests
{
    public class LoadingTests
    {
        // A2: the gateway reports maintenance: the ServerClose window shows its text, and its
        // close button ends the program.
        [Fact]
        public void MaintenanceShowsTheServerCloseWindowWithItsText()
        {
            using TestServer server = new TestServer(s => s.Maintenance = "服务器维护中，预计18:00开服");
            using GameProcess game = new GameProcess();
            string output = server.Run(game, "wait 7\nshow\nclick Button-Close\nwait 2\nshow\n");
            var screens = GameProcess.Screens(output);
            Assert.Contains("ServerClose", screens[0]);
            Assert.Contains("\"服务器维护中，预计18:00开服\"", screens[0]);
            Assert.Single(screens);
        }

        // A3: a client older than the version the server expects gets the VersionLoad window,
        // whose button opens the update page; a closed server gets the CDN's notice.
        [Fact]
        public void AnOldClientIsSentToTheUpdatePage()
        {
            using TestServer server = new TestServer(s => s.ClientVersion = "1.3.0");
            using GameProcess game = new GameProcess();
            string output = server.Run(game, "wait 7\nshow\nclick Button-Sure\nwait 0.5\nquit\n");
            Assert.Contains("VersionLoad", GameProcess.Screens(output)[0]);
            Assert.Contains("Application.OpenURL: " + server.Settings.UpdateUrl, output);
            Assert.DoesNotContain("md5_check", output);
        }

        [Fact]
        public void AClosedServerShowsTheNoticeFromTheCdn()
        {
            using TestServer server = new TestServer(s => s.Closed = "本服已关闭，请前往新服");
            using GameProcess game = new GameProcess();
            string output = server.Run(game, "wait 7\nshow\nquit\n");
            string screen = GameProcess.Screens(output)[0];
            Assert.Contains("ServerClose", screen);
            Assert.Contains("\"本服已关闭，请前往新服\"", screen);
        }

        // A4: the first start downloads KF.db and Map.zip and unzips the maps; the second finds
        // them current and downloads nothing.
        [Fact]
        public void TheFirstStartDownloadsTheDataFilesAndTheSecondFindsThemCurrent()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            server.Run(game, "wait 8\nquit\n");
            string db = Path.Combine(game.DataDir, "KF.db"), zip = Path.Combine(game.DataDir, "Map.zip");
            Assert.Equal(File.ReadAllBytes(Path.Combine(server.Settings.WorkDir, "KF.db")), File.ReadAllBytes(db));
            Assert.Equal(File.ReadAllBytes(Path.Combine(server.Settings.WorkDir, "Map.zip")), File.ReadAllBytes(zip));
            Assert.True(File.Exists(Path.Combine(game.DataDir, "MapDic", "normal.kfmap")));
            var written = (File.GetLastWriteTimeUtc(db), File.GetLastWriteTimeUtc(zip));

            string second = server.Run(game, "wait 8\nquit\n");
            Assert.Contains("/api/gameplay/md5_check?gameplaymd5=", second);
            Assert.Contains("Scene 'UI' loaded", second);
            Assert.Equal(written, (File.GetLastWriteTimeUtc(db), File.GetLastWriteTimeUtc(zip)));
        }

        // A5: the tables and resources load and the lobby opens on the login window.
        [Fact]
        public void TheLobbyOpensOnTheLoginWindow()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            string output = server.Run(game, "wait 9\nshow\nquit\n");
            string screen = GameProcess.Screens(output)[0];
            Assert.Contains("Scene 'UI' loaded", output);
            Assert.Contains("LoginManual", screen);
            Assert.Contains("InputField-Username [input: ]", screen);
            Assert.DoesNotContain("Exception", output);
        }
    }
}
