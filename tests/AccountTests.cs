using System;
using System.IO;
using System.Text.RegularExpressions;
using GameServer;
using Xunit;
using static Game.Tests.Scripts;

namespace Game.Tests
{
    /// <summary>Accounts and the main menu, from the start against the servers' stand-in.</summary>
    public class AccountTests
    {
        // The sign-up checks: a short username, a weak password and a mismatched repeat are caught on
        // the client; a taken username by the server.
        [Fact]
        public void SignUpMistakesShowTheirTips()
        {
            using TestServer server = new TestServer();
            server.AddAccount("taken_name", "abc123", "先来者");
            using GameProcess game = new GameProcess();
            server.Start(game);
            Booted(game);
            Shows(game, SignUp("abc", "abc123"), "Text-Tip \"用户名格式错误（6-16位数字、字母、下划线组合）\"");
            game.Until("click Signup/Button-Close\n", "LoginManualPanel");
            Shows(game, SignUp("pilot_two", "abcdef"), "Text-Tip \"密码格式错误（6~16位数字、字母、字符至少包含两种）\"");
            game.Until("click Signup/Button-Close\n", "LoginManualPanel");
            Shows(game, SignUp("pilot_two", "abc123", "abc124"), "Text-Tip \"密码输入不一致\"");
            game.Until("click Signup/Button-Close\n", "LoginManualPanel");
            Shows(game, SignUp("taken_name", "abc123"), "Text-Tip \"该用户名已被注册\"");
        }

        // A new player signs up (the server stores the account) and is asked for a name
        // he can't skip; naming oneself the first time is free; the main menu then shows the name, the
        // coins and the diamonds, with the announcement on top.
        [Fact]
        public void NamingLeadsToTheMainMenuWithTheNameCoinsAndDiamonds()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            server.Start(game);
            Booted(game);
            Shows(game, SignUp("pilot_one", "abc123"), "NickNamePanel");
            Assert.NotNull(server.Players.Locked(() => server.Players.ByUsername("pilot_one")));
            string screen = game.Until(Name("星际玩家"), "AnnouncementPanel");
            Assert.Contains("Text-Nickname \"星际玩家\"", screen);
            Assert.Contains("Text-Coin \"1000\"", screen);
            Assert.Contains("Text-Diamond \"100\"", screen);
            Assert.Equal("星际玩家", server.Players.Locked(() => server.Players.ByUsername("pilot_one").Nickname));
        }

        // The nickname checks: a bad name is caught on the client, a taken one by the server, and a
        // rename costs more diamonds than a new player has.
        [Fact]
        public void NicknameMistakesShowTheirTips()
        {
            using TestServer server = new TestServer();
            server.AddAccount("other_one", "abc123", "已被占用");
            using GameProcess game = new GameProcess();
            server.Start(game);
            Booted(game);
            game.Until(SignUp("pilot_one", "abc123"), "NickNamePanel");
            Shows(game, Name("a!b"), "Text-Tip \"昵称格式错误\"");
            Shows(game, Name("已被占用"), "Text-Tip \"昵称已存在\"");
            game.Until(Name("新名字"), "AnnouncementPanel");
            CloseAnnouncement(game);
            game.Until("click Button-Player\n", "PlayerPanelPanel");
            game.Until("click PlayerPanel/Button-Nickname\n", "NickNamePanel");
            Shows(game, Name("改个名字"), "你是否花费98元购买\\n980钻石？");
            Assert.Equal("新名字", server.Players.Locked(() => server.Players.ByUsername("pilot_one").Nickname));
        }

        // An existing player logs in with a typed account and reaches the main menu.
        [Fact]
        public void ManualLoginReachesTheMainMenu()
        {
            using TestServer server = new TestServer();
            server.AddAccount("pilot_one", "abc123", "老玩家");
            using GameProcess game = new GameProcess();
            server.Start(game);
            Booted(game);
            Assert.Contains("Text-Nickname \"老玩家\"", LogIn(game, "pilot_one", "abc123"));
        }

        // The login checks: an empty username is caught on the client; a wrong password and an
        // unknown user by the server.
        [Fact]
        public void LoginMistakesShowTheirTips()
        {
            using TestServer server = new TestServer();
            server.AddAccount("pilot_one", "abc123", "老玩家");
            using GameProcess game = new GameProcess();
            server.Start(game);
            Booted(game);
            Shows(game, "click LoginManual/Button-Login\n", "Text-Tip \"请输入用户名\"");
            Shows(game, Login("pilot_one", "wrong1"), "Text-Tip \"密码错误\"");
            Shows(game, Login("nobody_here", "abc123"), "Text-Tip \"用户不存在\"");
        }

        // A saved account reopens on the auto-login window at the next start and logs in.
        [Fact]
        public void ASavedAccountLogsInOnTheNextStart()
        {
            using TestServer server = new TestServer();
            server.AddAccount("pilot_one", "abc123", "老玩家");
            using GameProcess game = new GameProcess();
            server.Start(game);
            Booted(game);
            LogIn(game, "pilot_one", "abc123");
            game.Send("quit\n");
            game.End();
            server.Start(game);
            Assert.Contains("Dropdown-UserList [pilot_one v]", Booted(game));
            Assert.Contains("Text-Nickname \"老玩家\"", game.Until("click LoginAuto/Button-Login\n", "AnnouncementPanel"));
        }

        // A guest logs in with the device's id, names himself and reaches the main menu.
        [Fact]
        public void AGuestLogsInWithTheDeviceId()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            server.Start(game);
            Booted(game);
            Shows(game, "click LoginManual/Button-Tourist\n", "NickNamePanel");
            Shows(game, Name("游客一号"), "Text-Nickname \"游客一号\"");
            string device = File.ReadAllText(Path.Combine(game.DataDir, "device-id"));
            Assert.True(server.Players.Locked(() => server.Players.ByUuid(device) != null));
        }

        // A guest binds himself to an account; the profile then offers the phone instead.
        [Fact]
        public void AGuestBindsAnAccount()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            server.Start(game);
            Booted(game);
            game.Until("click LoginManual/Button-Tourist\n", "NickNamePanel");
            game.Until(Name("游客一号"), "AnnouncementPanel");
            CloseAnnouncement(game);
            game.Until("click Button-Player\n", "PlayerPanelPanel");
            game.Until("click PlayerPanel/Button-BindingAccount\n", "BindingAccountPanel");
            Shows(game, "type BindingAccount/InputField-Username bad\nclick BindingAccount/Button-Sure\n", "Text-Tip \"用户名格式错误（6-16位数字、字母、下划线组合）\"");
            string screen = game.Until("type BindingAccount/InputField-Username guest_bound\ntype BindingAccount/InputField-Password pass123\nclick BindingAccount/Button-Sure\n",
                Without("BindingAccountPanel"));
            Assert.DoesNotContain("Button-BindingAccount", screen);
            Assert.Contains("Button-BindingPhone", screen);
            Assert.Equal("pass123", server.Players.Locked(() => server.Players.ByUsername("guest_bound").Password));
        }

        // A player binds his phone with the SMS code (a wrong code is refused), and then
        // resets his password with that phone.
        [Fact]
        public void APhoneIsBoundWithTheSmsCodeAndResetsThePassword()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            ToMainMenu(server, game);
            game.Until("click Button-Player\n", "PlayerPanelPanel");
            game.Until("click PlayerPanel/Button-BindingPhone\n", "BindingPhonePanel");
            game.Send("type BindingPhone/InputField-PhoneNum 13812345678\nclick BindingPhone/Button-GetCode\n");
            string code = game.WaitFor(@"verification code for 13812345678: (\d+)", 60).Groups[1].Value;
            string wrong = code == "1000" ? "1001" : "1000";
            Shows(game, "type BindingPhone/InputField-VertificationCode " + wrong + "\nclick BindingPhone/Button-Binding\n", "Text-Tip \"提交的验证码错误\"");
            Shows(game, "type BindingPhone/InputField-VertificationCode " + code + "\nclick BindingPhone/Button-Binding\n",
                "Text-SuccessTip \"你已成功绑定手机13812345678，您可以通过手机找回你的密码。\"");

            using GameProcess other = new GameProcess();
            server.Start(other);
            Booted(other);
            other.Until("click LoginManual/Button-Forget\n", "PasswordResetPanel");
            other.Send("type PasswordReset/InputField-PhoneNum 13812345678\nclick PasswordReset/Button-GetCode\n");
            code = other.WaitFor(@"verification code for 13812345678: (\d+)", 60).Groups[1].Value;
            Shows(other, "type PasswordReset/InputField-VertificationCode " + code + "\ntype PasswordReset/InputField-NewPassword xyz789\nclick PasswordReset/Button-Reset\n", "ResetSuccess");
            other.Until("click PasswordReset/Button-Sure\n", "LoginManualPanel");
            Assert.Contains("Text-Nickname \"老玩家\"", LogIn(other, "pilot_one", "xyz789"));
        }

        // From the phone window a player binds an e-mail address; a bad one is refused.
        [Fact]
        public void AnEmailAddressIsBound()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            ToMainMenu(server, game);
            game.Until("click Button-Player\n", "PlayerPanelPanel");
            game.Until("click PlayerPanel/Button-BindingPhone\n", "BindingPhonePanel");
            game.Until("click BindingPhone/Button-Change\n", "BindingEmailPanel");
            Shows(game, "type BindingEmail/InputField-Email not-an-address\nclick BindingEmail/Button-Sure\n", "Text-Tip \"邮箱格式非法\"");
            Assert.DoesNotContain("BindingEmail", game.Until("type BindingEmail/InputField-Email pilot@example.com\nclick BindingEmail/Button-Sure\n", Without("BindingEmailPanel")));
            Assert.Equal("pilot@example.com", server.Players.Locked(() => server.Players.ByUsername("pilot_one").Email));
        }

        // Switching account from the settings goes back through Loading to the login screen.
        [Fact]
        public void SwitchingAccountReturnsToTheLoginScreen()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            ToMainMenu(server, game);
            game.Until("click Button-Set\n", "SetPanel");
            Shows(game, "click Set/Button-Change\n", "LoginAutoPanel", 120);
            Assert.Equal(2, Regex.Matches(game.Output, "Scene 'Loading' loaded").Count);
        }

        // Quitting from the settings ends the program: nothing runs after the tap.
        [Fact]
        public void QuitEndsTheProgram()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            ToMainMenu(server, game);
            Shows(game, "click Button-Set\n", "SetPanel");
            game.Send("click Set/Button-Quit\nshow\n");
            string output = game.End();
            Assert.DoesNotContain("> show", output.Substring(output.LastIndexOf("> click Set/Button-Quit")));
        }

        // The profile opens only once the server confirms the session; for a session the
        // server no longer knows, nothing opens.
        [Fact]
        public void TheProfileOpensOnlyForAValidSession()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            Account account = ToMainMenu(server, game);
            Shows(game, "click Button-Player\n", "PlayerPanelPanel");
            game.Until("click PlayerPanel/Button-Close\n", Without("PlayerPanelPanel"));
            server.Players.Locked(() => account.Token = null);
            // The tap's request holds up the HTTP shield (HttpPanel) until its reply has been handled.
            string screen = game.Until("click Button-Player\n", Without("HttpPanel"));
            Assert.DoesNotContain("PlayerPanel", screen);
            Assert.Contains("MainInterface", screen);
        }

        /// <summary>Sends the commands and checks that the screen comes to show the text.</summary>
        static void Shows(GameProcess game, string commands, string expect, int seconds = 60) => Assert.Contains(expect, game.Until(commands, expect, seconds));
    }
}
