using System;
using System.Collections.Generic;
using System.IO;
using GameServer;

namespace Game.Tests
{
    /// <summary>The command lines the tests share: the start, signing up, logging in, closing the announcement.</summary>
    public static class Scripts
    {
        public const string Boot = "wait 9\n";
        public const string CloseAnnouncement = "click Announcement/Button-Close\nwait 1\n";

        public static string SignUp(string user, string password, string repeat = null)
            => "click LoginManual/Button-Signup\nwait 1\ntype Signup/InputField-Username " + user + "\ntype Signup/InputField-Password1 " + password
               + "\ntype Signup/InputField-Password2 " + (repeat ?? password) + "\nclick Signup/Button-Signup\nwait 3\n";

        public static string Login(string user, string password)
            => "type LoginManual/InputField-Username " + user + "\ntype LoginManual/InputField-Password " + password + "\nclick LoginManual/Button-Login\nwait 3\n";

        public static string Name(string nickname) => "type NickName/InputField-Name " + nickname + "\nclick NickName/Button-Sure\nwait 2\n";

        /// <summary>An account past the novice guide, and the lines that take a start to its main menu.</summary>
        public static string ToMainMenu(TestServer server, out Account account, string username = "pilot_one", string nickname = "老玩家")
        {
            Account p = server.AddAccount(username, "abc123", nickname);
            server.Players.Locked(() => p.GuideStep = 7);
            account = p;
            return Boot + Login(username, "abc123") + CloseAnnouncement;
        }

        /// <summary>Makes the game an intranet build: the project's views in its own folder, with a
        /// local build's VersionCode naming this server for HTTP, socket.io and Photon.</summary>
        public static void IntranetBuild(TestServer server, GameProcess game)
        {
            DirectoryInfo root = new DirectoryInfo(AppContext.BaseDirectory);
            while (!Directory.Exists(Path.Combine(root.FullName, "Assets", "Scenes"))) root = root.Parent;
            string from = Path.Combine(root.FullName, "Assets"), to = Path.Combine(game.DataDir, "build", "Assets");
            foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                string copy = Path.Combine(to, Path.GetRelativePath(from, file));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            string http = "http://127.0.0.1:" + server.Settings.BoundPort;
            File.WriteAllText(Path.Combine(to, "Resources", "Config", "VersionCode.txt"), "VersionCode(versionCode=1.2.0; GameId=1; localVersionEnable=true; localHttpAdress="
                + http + "; localPhotonAdress=" + server.Settings.PhotonHost + "; localSocketAdress=" + http + "/socket.io/)");
            game.WorkingDirectory = Path.Combine(game.DataDir, "build");
        }

        public static string Last(string output) { List<string> s = GameProcess.Screens(output); return s[s.Count - 1]; }
    }
}
