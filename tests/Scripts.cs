using System;
using System.IO;
using System.Threading.Tasks;
using GameServer;

namespace Game.Tests
{
    /// <summary>The steps the tests share: the start, signing up, logging in, closing the announcement, the way into a battle
    /// against the AI and out of it. A step sends its lines and returns the screen once what it leads to is on it.</summary>
    public static class Scripts
    {
        public static string SignUp(string user, string password, string repeat = null)
            => "click LoginManual/Button-Signup\ntype Signup/InputField-Username " + user + "\ntype Signup/InputField-Password1 " + password
               + "\ntype Signup/InputField-Password2 " + (repeat ?? password) + "\nclick Signup/Button-Signup\n";

        public static string Login(string user, string password)
            => "type LoginManual/InputField-Username " + user + "\ntype LoginManual/InputField-Password " + password + "\nclick LoginManual/Button-Login\n";

        public static string Name(string nickname) => "type NickName/InputField-Name " + nickname + "\nclick NickName/Button-Sure\n";

        /// <summary>A screen without the window (or text): the condition of a step that closes it.</summary>
        public static Func<string, bool> Without(string window) => s => !s.Contains(window);

        /// <summary>Sends the commands, then the screen once it holds the toast's text, looked at every 0.3 s (a toast
        /// shows for about 2 s, from 0.2 s after it is made).</summary>
        public static string Toast(GameProcess game, string commands, string text) { game.Send(commands); return game.ShowUntil("contentText \"" + text + "\"", 60, 0.3); }

        /// <summary>The login window once the lobby has loaded: LoginManual, or LoginAuto for a saved account.</summary>
        public static string Booted(GameProcess game) => game.ShowUntil(s => s.Contains("LoginManualPanel") || s.Contains("LoginAutoPanel"), 120);

        /// <summary>Logs in from the login window: the main menu under its announcement.</summary>
        public static string LogIn(GameProcess game, string user, string password) => game.Until(Login(user, password), "AnnouncementPanel");

        /// <summary>The saved account logs in from LoginAuto: the main menu under its announcement.</summary>
        public static string LogInAgain(GameProcess game) { Booted(game); return game.Until("click LoginAuto/Button-Login\n", "AnnouncementPanel"); }

        /// <summary>Closes the announcement: the main menu.</summary>
        public static string CloseAnnouncement(GameProcess game) => game.Until("click Announcement/Button-Close\n", Without("AnnouncementPanel"));

        /// <summary>An account past the novice guide (GuideStep 7), set up further by setup.</summary>
        public static Account PastTheGuide(TestServer server, string username = "pilot_one", string nickname = "老玩家", Action<Account> setup = null)
        {
            Account p = server.AddAccount(username, "abc123", nickname);
            server.Players.Locked(() => { p.GuideStep = 7; setup?.Invoke(p); return 0; });
            return p;
        }

        /// <summary>Starts the game with the server's settings and logs the account in: its main menu.</summary>
        public static string StartToMainMenu(TestServer server, GameProcess game, string username)
        {
            server.Start(game);
            Booted(game);
            LogIn(game, username, "abc123");
            return CloseAnnouncement(game);
        }

        /// <summary>An account past the novice guide (set up further by setup), and its start brought to the main menu.</summary>
        public static Account ToMainMenu(TestServer server, GameProcess game, string username = "pilot_one", string nickname = "老玩家", Action<Account> setup = null)
        {
            Account p = PastTheGuide(server, username, nickname, setup);
            StartToMainMenu(server, game, username);
            return p;
        }

        /// <summary>From the main menu through a mode (a GameModeReady button) to the race window.</summary>
        public static string ToRaces(GameProcess game, string mode)
        {
            game.Until("click Button-Game\n", "GameModeReady");
            return game.Until("click GameModeReady/" + mode + "\n", "RaceReadyPanel");
        }

        /// <summary>From the main menu through a mode (a GameModeReady button) and Science into Matching.</summary>
        public static string ToMatching(GameProcess game, string mode) { ToRaces(game, mode); return game.Until("click RaceReady/Button-Science\n", "MatchingPanel"); }

        /// <summary>Two starts at their main menus, 甲玩家 (pilot_one) and 乙玩家 (pilot_two), root accounts so that their screens
        /// show the Photon room; the first picks the mode and Science and makes the room (the master), the second picks them
        /// once the first's screen shows that room open.</summary>
        public static (GameProcess a, GameProcess b) TwoStarts(TestServer server, string mode, out Account first, out Account second,
            Action<Account> setupFirst = null, Action<Account> setupSecond = null)
        {
            server.Settings.RootAccounts.Add("pilot_one");
            server.Settings.RootAccounts.Add("pilot_two");
            GameProcess a = new GameProcess(), b = new GameProcess();
            Account pa = null, pb = null;
            Parallel.Invoke(() => { pa = ToMainMenu(server, a, "pilot_one", "甲玩家", setupFirst); ToRaces(a, mode); },
                            () => { pb = ToMainMenu(server, b, "pilot_two", "乙玩家", setupSecond); ToRaces(b, mode); });
            (first, second) = (pa, pb);
            a.Send("click RaceReady/Button-Science\n");
            a.ShowUntil("主机 等待其他玩家加入", 60, 0.3);
            b.Send("click RaceReady/Button-Science\n");
            return (a, b);
        }

        /// <summary>The battle's HUD, once LevelOne has loaded and the VS screen has gone.</summary>
        public static string InBattle(GameProcess game) => game.ShowUntil("CardListContent", 120);

        /// <summary>From the main menu into LevelOne against the AI (Leisure, Science): the battle's first screen.</summary>
        public static string ToBattle(GameProcess game) { ToMatching(game, "Button-Leisure"); return InBattle(game); }

        /// <summary>From the main menu through the explore galaxy's first star and Science into its battle: the battle's first screen.</summary>
        public static string ToExploreBattle(GameProcess game)
        {
            game.Until("click Button-Explore\n", "start1");
            game.Until("click start1/start1/Broder\n", "attack-text");
            game.Until("click start1/start1/attack\n", "RaceReadyPanel");
            game.Until("click RaceReady/Button-Science\n", "MatchingPanel");
            return InBattle(game);
        }

        /// <summary>Closes the first-time rule window.</summary>
        public static string CloseRule(GameProcess game) => game.Until("click GameRule/Button-Close\n", Without("GameRulePanel"));

        /// <summary>Surrenders the battle: the Settlement once its cards have come in.</summary>
        public static string Surrender(GameProcess game)
        {
            game.Until("click CountDownTime\n", "SurrenderPanel");
            return Settled(game, "click Surrender/Button-confim\n");
        }

        /// <summary>Sends the lines that end the battle: the Settlement once its cards have come in (its close button shows then).</summary>
        public static string Settled(GameProcess game, string commands, int seconds = 120) => game.Until(commands, s =>
        {
            int from = s.IndexOf("SettlementPanel"), to = from < 0 ? -1 : s.IndexOf("UIRootHttp", from);
            return to > 0 && s.Substring(from, to - from).Contains("Button-Close");
        }, seconds);

        /// <summary>Closes the Settlement: the main menu it leads back to.</summary>
        public static string CloseSettlement(GameProcess game) => game.Until("click Settlement/Button-Close\n", "MainInterface", 120);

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
    }
}
