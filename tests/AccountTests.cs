using System.IO;
using System.Text.RegularExpressions;
using GameServer;
using Xunit;
using static Game.Tests.Scripts;

namespace Game.Tests
{
    /// <summary>Jobs B1-B12 and C1: accounts and the main menu, from the start against the servers' stand-in.</summary>
    public class AccountTests
    {
        // B4: a new player signs up and is asked for a name he can't skip.
        [Fact]
        public void SignUpLeadsToTheNicknameWindow()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            string output = server.Run(game, Boot + SignUp("pilot_one", "abc123") + "show\nquit\n");
            Assert.Contains("NickName", Last(output));
            Assert.NotNull(server.Players.Locked(() => server.Players.ByUsername("pilot_one")));
        }

        // B4's checks: a short username, a weak password and a mismatched repeat are caught on the
        // client; a taken username by the server.
        [Fact]
        public void SignUpMistakesShowTheirTips()
        {
            using TestServer server = new TestServer();
            server.AddAccount("taken_name", "abc123", "先来者");
            using GameProcess game = new GameProcess();
            string output = server.Run(game, Boot + SignUp("abc", "abc123") + "show\n" + "click Signup/Button-Close\nwait 1\n"
                + SignUp("pilot_two", "abcdef") + "show\nclick Signup/Button-Close\nwait 1\n"
                + SignUp("pilot_two", "abc123", "abc124") + "show\nclick Signup/Button-Close\nwait 1\n"
                + SignUp("taken_name", "abc123") + "show\nquit\n");
            var screens = GameProcess.Screens(output);
            Assert.Contains("Text-Tip \"用户名格式错误（6-16位数字、字母、下划线组合）\"", screens[0]);
            Assert.Contains("Text-Tip \"密码格式错误（6~16位数字、字母、字符至少包含两种）\"", screens[1]);
            Assert.Contains("Text-Tip \"密码输入不一致\"", screens[2]);
            Assert.Contains("Text-Tip \"该用户名已被注册\"", screens[3]);
        }

        // B5 and C1: naming oneself the first time is free; the main menu then shows the name, the
        // coins and the diamonds, with the announcement on top.
        [Fact]
        public void NamingLeadsToTheMainMenuWithTheNameCoinsAndDiamonds()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            string output = server.Run(game, Boot + SignUp("pilot_one", "abc123") + Name("星际玩家") + "show\nquit\n");
            string screen = Last(output);
            Assert.Contains("Text-Nickname \"星际玩家\"", screen);
            Assert.Contains("Text-Coin \"1000\"", screen);
            Assert.Contains("Text-Diamond \"100\"", screen);
            Assert.Contains("Announcement", screen);
            Assert.Equal("星际玩家", server.Players.Locked(() => server.Players.ByUsername("pilot_one").Nickname));
        }

        // B5's checks: a bad name is caught on the client, a taken one by the server, and a rename
        // costs more diamonds than a new player has.
        [Fact]
        public void NicknameMistakesShowTheirTips()
        {
            using TestServer server = new TestServer();
            server.AddAccount("other_one", "abc123", "已被占用");
            using GameProcess game = new GameProcess();
            string output = server.Run(game, Boot + SignUp("pilot_one", "abc123") + Name("a!b") + "show\n" + Name("已被占用") + "show\n"
                + Name("新名字") + CloseAnnouncement + "click Button-Player\nwait 2\nclick PlayerPanel/Button-Nickname\nwait 1\n" + Name("改个名字") + "show\nquit\n");
            var screens = GameProcess.Screens(output);
            Assert.Contains("Text-Tip \"昵称格式错误\"", screens[0]);
            Assert.Contains("Text-Tip \"昵称已存在\"", screens[1]);
            Assert.Contains("你是否花费98元购买\\n980钻石？", screens[2]);
            Assert.Equal("新名字", server.Players.Locked(() => server.Players.ByUsername("pilot_one").Nickname));
        }

        // B2: an existing player logs in with a typed account and reaches the main menu.
        [Fact]
        public void ManualLoginReachesTheMainMenu()
        {
            using TestServer server = new TestServer();
            server.AddAccount("pilot_one", "abc123", "老玩家");
            using GameProcess game = new GameProcess();
            string output = server.Run(game, Boot + Login("pilot_one", "abc123") + "show\nquit\n");
            Assert.Contains("Text-Nickname \"老玩家\"", Last(output));
        }

        // B2's checks: an empty username is caught on the client; a wrong password and an unknown
        // user by the server.
        [Fact]
        public void LoginMistakesShowTheirTips()
        {
            using TestServer server = new TestServer();
            server.AddAccount("pilot_one", "abc123", "老玩家");
            using GameProcess game = new GameProcess();
            string output = server.Run(game, Boot + "click LoginManual/Button-Login\nwait 1\nshow\n"
                + Login("pilot_one", "wrong1") + "show\n" + Login("nobody_here", "abc123") + "show\nquit\n");
            var screens = GameProcess.Screens(output);
            Assert.Contains("Text-Tip \"请输入用户名\"", screens[0]);
            Assert.Contains("Text-Tip \"密码错误\"", screens[1]);
            Assert.Contains("Text-Tip \"用户不存在\"", screens[2]);
        }

        // B1: a saved account reopens on the auto-login window at the next start and logs in.
        [Fact]
        public void ASavedAccountLogsInOnTheNextStart()
        {
            using TestServer server = new TestServer();
            server.AddAccount("pilot_one", "abc123", "老玩家");
            using GameProcess game = new GameProcess();
            server.Run(game, Boot + Login("pilot_one", "abc123") + "quit\n");
            string output = server.Run(game, Boot + "show\nclick LoginAuto/Button-Login\nwait 3\nshow\nquit\n");
            var screens = GameProcess.Screens(output);
            Assert.Contains("Dropdown-UserList [pilot_one v]", screens[0]);
            Assert.Contains("Text-Nickname \"老玩家\"", screens[1]);
        }

        // B3: a guest logs in with the device's id, names himself and reaches the main menu.
        [Fact]
        public void AGuestLogsInWithTheDeviceId()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            string output = server.Run(game, Boot + "click LoginManual/Button-Tourist\nwait 3\nshow\n" + Name("游客一号") + "show\nquit\n");
            var screens = GameProcess.Screens(output);
            Assert.Contains("NickName", screens[0]);
            Assert.Contains("Text-Nickname \"游客一号\"", screens[1]);
            string device = File.ReadAllText(Path.Combine(game.DataDir, "device-id"));
            Assert.True(server.Players.Locked(() => server.Players.ByUuid(device) != null));
        }

        // B7: a guest binds himself to an account; the profile then offers the phone instead.
        [Fact]
        public void AGuestBindsAnAccount()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            string output = server.Run(game, Boot + "click LoginManual/Button-Tourist\nwait 3\n" + Name("游客一号") + CloseAnnouncement
                + "click Button-Player\nwait 2\nclick PlayerPanel/Button-BindingAccount\nwait 1\n"
                + "type BindingAccount/InputField-Username bad\nclick BindingAccount/Button-Sure\nwait 1\nshow\n"
                + "type BindingAccount/InputField-Username guest_bound\ntype BindingAccount/InputField-Password pass123\nclick BindingAccount/Button-Sure\nwait 2\nshow\nquit\n");
            var screens = GameProcess.Screens(output);
            Assert.Contains("Text-Tip \"用户名格式错误（6-16位数字、字母、下划线组合）\"", screens[0]);
            Assert.DoesNotContain("Button-BindingAccount", screens[1]);
            Assert.Contains("Button-BindingPhone", screens[1]);
            Assert.Equal("pass123", server.Players.Locked(() => server.Players.ByUsername("guest_bound").Password));
        }

        // B8 and B6: a player binds his phone with the SMS code (a wrong code is refused), and then
        // resets his password with that phone.
        [Fact]
        public void APhoneIsBoundWithTheSmsCodeAndResetsThePassword()
        {
            using TestServer server = new TestServer();
            server.AddAccount("pilot_one", "abc123", "老玩家");
            using GameProcess game = new GameProcess();
            server.Start(game);
            game.Send(Boot + Login("pilot_one", "abc123") + CloseAnnouncement + "click Button-Player\nwait 2\nclick PlayerPanel/Button-BindingPhone\nwait 1\n"
                + "type BindingPhone/InputField-PhoneNum 13812345678\nclick BindingPhone/Button-GetCode\n");
            string code = game.WaitFor(@"verification code for 13812345678: (\d+)", 60).Groups[1].Value;
            string wrong = code == "1000" ? "1001" : "1000";
            game.Send("wait 1\ntype BindingPhone/InputField-VertificationCode " + wrong + "\nclick BindingPhone/Button-Binding\nwait 2\nshow\n"
                + "type BindingPhone/InputField-VertificationCode " + code + "\nclick BindingPhone/Button-Binding\nwait 2\nshow\nquit\n");
            var screens = GameProcess.Screens(game.End());
            Assert.Contains("Text-Tip \"提交的验证码错误\"", screens[0]);
            Assert.Contains("Text-SuccessTip \"你已成功绑定手机13812345678，您可以通过手机找回你的密码。\"", screens[1]);

            using GameProcess other = new GameProcess();
            server.Start(other);
            other.Send(Boot + "click LoginManual/Button-Forget\nwait 1\ntype PasswordReset/InputField-PhoneNum 13812345678\nclick PasswordReset/Button-GetCode\n");
            code = other.WaitFor(@"verification code for 13812345678: (\d+)", 60).Groups[1].Value;
            other.Send("wait 1\ntype PasswordReset/InputField-VertificationCode " + code + "\ntype PasswordReset/InputField-NewPassword xyz789\nclick PasswordReset/Button-Reset\nwait 2\nshow\n"
                + "click PasswordReset/Button-Sure\nwait 1\n" + Login("pilot_one", "xyz789") + "show\nquit\n");
            screens = GameProcess.Screens(other.End());
            Assert.Contains("ResetSuccess", screens[0]);
            Assert.Contains("Text-Nickname \"老玩家\"", screens[1]);
        }

        // B9: from the phone window a player binds an e-mail address; a bad one is refused.
        [Fact]
        public void AnEmailAddressIsBound()
        {
            using TestServer server = new TestServer();
            server.AddAccount("pilot_one", "abc123", "老玩家");
            using GameProcess game = new GameProcess();
            string output = server.Run(game, Boot + Login("pilot_one", "abc123") + CloseAnnouncement
                + "click Button-Player\nwait 2\nclick PlayerPanel/Button-BindingPhone\nwait 1\nclick BindingPhone/Button-Change\nwait 1\n"
                + "type BindingEmail/InputField-Email not-an-address\nclick BindingEmail/Button-Sure\nwait 1\nshow\n"
                + "type BindingEmail/InputField-Email pilot@example.com\nclick BindingEmail/Button-Sure\nwait 3\nshow\nquit\n");
            var screens = GameProcess.Screens(output);
            Assert.Contains("Text-Tip \"邮箱格式非法\"", screens[0]);
            Assert.DoesNotContain("BindingEmail", screens[1]);
            Assert.Equal("pilot@example.com", server.Players.Locked(() => server.Players.ByUsername("pilot_one").Email));
        }

        // B10: switching account from the settings goes back through Loading to the login screen.
        [Fact]
        public void SwitchingAccountReturnsToTheLoginScreen()
        {
            using TestServer server = new TestServer();
            server.AddAccount("pilot_one", "abc123", "老玩家");
            using GameProcess game = new GameProcess();
            string output = server.Run(game, Boot + Login("pilot_one", "abc123") + CloseAnnouncement
                + "click Button-Set\nwait 1\nclick Set/Button-Change\nwait 6\nshow\nquit\n");
            Assert.Equal(2, Regex.Matches(output, "Scene 'Loading' loaded").Count);
            Assert.Contains("LoginAuto", Last(output));
        }

        // B11: quitting from the settings ends the program.
        [Fact]
        public void QuitEndsTheProgram()
        {
            using TestServer server = new TestServer();
            server.AddAccount("pilot_one", "abc123", "老玩家");
            using GameProcess game = new GameProcess();
            string output = server.Run(game, Boot + Login("pilot_one", "abc123") + CloseAnnouncement
                + "click Button-Set\nwait 1\nshow\nclick Set/Button-Quit\nwait 2\nshow\n");
            var screens = GameProcess.Screens(output);
            Assert.Single(screens);
            Assert.Contains("Set", screens[0]);
        }

        // B12: the profile opens only once the server confirms the session; for a session the
        // server no longer knows, nothing opens.
        [Fact]
        public void TheProfileOpensOnlyForAValidSession()
        {
            using TestServer server = new TestServer();
            Account account = server.AddAccount("pilot_one", "abc123", "老玩家");
            using GameProcess game = new GameProcess();
            server.Start(game);
            game.Send(Boot + Login("pilot_one", "abc123") + CloseAnnouncement + "click Button-Player\nwait 2\nshow\nclick PlayerPanel/Button-Close\nwait 1\n");
            game.WaitFor(@"> click PlayerPanel/Button-Close", 60);
            server.Players.Locked(() => account.Token = null);
            game.Send("click Button-Player\nwait 2\nshow\nquit\n");
            var screens = GameProcess.Screens(game.End());
            Assert.Contains("PlayerPanel", screens[0]);
            Assert.DoesNotContain("PlayerPanel", screens[1]);
            Assert.Contains("MainInterface", screens[1]);
        }
    }
}
