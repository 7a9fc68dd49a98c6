using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Xunit;
using static Game.Tests.Scripts;

namespace Game.Tests
{
    public class LoadingTests
    {
        // The gateway reports maintenance: the ServerClose window shows its text, and its
        // close button ends the program: nothing runs after the tap.
        [Fact]
        public void MaintenanceShowsTheServerCloseWindowWithItsText()
        {
            using TestServer server = new TestServer(s => s.Maintenance = "服务器维护中，预计18:00开服");
            using GameProcess game = new GameProcess();
            server.Start(game);
            Assert.Contains("\"服务器维护中，预计18:00开服\"", game.ShowUntil("ServerClosePanel", 120));
            game.Send("click Button-Close\nshow\n");
            string output = game.End();
            Assert.DoesNotContain("> show", output.Substring(output.LastIndexOf("> click Button-Close")));
        }

        // An unreachable gateway shows the tip of the failed connection, whose confirm tries again; with the servers
        // up on the proxy's port by then, the lobby opens.
        [Fact]
        public void AnUnreachableGatewayShowsATipWhoseConfirmTriesAgain()
        {
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            using GameProcess game = new GameProcess();
            game.Start(new Dictionary<string, string> { { "HTTP_PROXY", "http://127.0.0.1:" + port }, { "NO_PROXY", "127.0.0.1,localhost" } });
            Assert.Contains("Text-Tip \"网络异常，服务器连接失败\"", game.ShowUntil("TipPanel", 120));
            using TestServer server = new TestServer(s => s.Port = port);
            game.Send("click Button-Sure\n");
            Assert.Contains("LoginManual", Booted(game));
        }

        // A client older than the version the server expects gets the VersionLoad window,
        // whose button opens the update page; a closed server gets the CDN's notice.
        [Fact]
        public void AnOldClientIsSentToTheUpdatePage()
        {
            using TestServer server = new TestServer(s => s.ClientVersion = "1.3.0");
            using GameProcess game = new GameProcess();
            server.Start(game);
            Assert.Contains("VersionLoadPanel", game.ShowUntil("VersionLoadPanel", 120));
            game.Send("click Button-Sure\n");
            game.WaitFor("Application.OpenURL: " + Regex.Escape(server.Settings.UpdateUrl));
            Assert.DoesNotContain("md5_check", game.Output);
        }

        [Fact]
        public void AClosedServerShowsTheNoticeFromTheCdn()
        {
            using TestServer server = new TestServer(s => s.Closed = "本服已关闭，请前往新服");
            using GameProcess game = new GameProcess();
            server.Start(game);
            Assert.Contains("\"本服已关闭，请前往新服\"", game.ShowUntil("ServerClosePanel", 120));
        }

        // The first start downloads KF.db and Map.zip and unzips the maps; the second finds
        // them current and downloads nothing.
        [Fact]
        public void TheFirstStartDownloadsTheDataFilesAndTheSecondFindsThemCurrent()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            server.Start(game);
            Booted(game);
            game.Send("quit\n");
            game.End();
            string db = Path.Combine(game.DataDir, "KF.db"), zip = Path.Combine(game.DataDir, "Map.zip");
            Assert.Equal(File.ReadAllBytes(Path.Combine(server.Settings.WorkDir, "KF.db")), File.ReadAllBytes(db));
            Assert.Equal(File.ReadAllBytes(Path.Combine(server.Settings.WorkDir, "Map.zip")), File.ReadAllBytes(zip));
            Assert.True(File.Exists(Path.Combine(game.DataDir, "MapDic", "normal.kfmap")));
            var written = (File.GetLastWriteTimeUtc(db), File.GetLastWriteTimeUtc(zip));

            server.Start(game);
            Booted(game);
            Assert.Contains("/api/gameplay/md5_check?gameplaymd5=", game.Output);
            Assert.Contains("Scene 'UI' loaded", game.Output);
            Assert.Equal(written, (File.GetLastWriteTimeUtc(db), File.GetLastWriteTimeUtc(zip)));
        }

        // The tables and resources load and the lobby opens on the login window.
        [Fact]
        public void TheLobbyOpensOnTheLoginWindow()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            server.Start(game);
            string screen = Booted(game);
            Assert.Contains("Scene 'UI' loaded", game.Output);
            Assert.Contains("LoginManual", screen);
            Assert.Contains("InputField-Username [input: ]", screen);
            Assert.DoesNotContain("Exception", game.Output);
        }
    }
}
