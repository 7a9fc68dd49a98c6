using System;
using System.IO;
using GameServer;
using Xunit;
using static Game.Tests.Scripts;

namespace Game.Tests
{
    /// <summary>Jobs I1-I7 and E6: friends and challenges between two starts, each with its own data
    /// folder and account, over the servers' socket.io and Photon stand-ins.</summary>
    public class FriendsTests
    {
        const string OpenFriends = "click Button-Friends\nwait 2\n";
        const string LevelOneLoaded = "Scene 'LevelOne' loaded";

        /// <summary>A server with two players past the novice guide, 甲玩家 and 乙玩家, and their two starts.</summary>
        sealed class Two : System.IDisposable
        {
            public readonly TestServer Server = new TestServer();
            public readonly GameProcess A = new GameProcess(), B = new GameProcess();
            public readonly Account PA, PB;
            public readonly string MenuA, MenuB;

            public Two(bool friends)
            {
                MenuA = ToMainMenu(Server, out PA, "pilot_one", "甲玩家");
                MenuB = ToMainMenu(Server, out PB, "pilot_two", "乙玩家");
                if (friends) Befriend(Server, PA, PB);
            }

            public void Dispose() { A.Dispose(); B.Dispose(); Server.Dispose(); }
        }

        static void Befriend(TestServer server, Account x, Account y)
            => server.Players.Locked(() => { x.Friends.Add(y.Id); return y.Friends.Add(x.Id); });

        /// <summary>Both starts at the main menu, each logged in on socket.io.</summary>
        static void BothAtMenu(Two t, string thenA = "", string thenB = "")
        {
            t.Server.Start(t.A);
            t.Server.Start(t.B);
            t.A.Send(t.MenuA + thenA);
            t.B.Send(t.MenuB + thenB);
            Online(t.Server, t.PA);
            Online(t.Server, t.PB);
        }

        /// <summary>Waits until the player's game has logged in on socket.io.</summary>
        static void Online(TestServer server, Account p)
        {
            for (int i = 0; i < 300 && !server.Players.Locked(() => p.Online); i++) System.Threading.Thread.Sleep(100);
            Assert.True(server.Players.Locked(() => p.Online), p.Nickname + " is not online");
        }

        // I1: the list shows who is online ("(online/total)", the row's look) and follows a friend
        // going offline while it is open.
        [Fact]
        public void TheListShowsOnlineFriendsAndFollowsThemWhileOpen()
        {
            using Two t = new Two(true);
            Befriend(t.Server, t.PA, t.Server.AddAccount("pilot_three", "abc123", "丙玩家"));
            t.Server.Start(t.B);
            t.B.Send(t.MenuB);
            Online(t.Server, t.PB);
            t.Server.Start(t.A);
            t.A.Send(t.MenuA + OpenFriends + "show\n");
            t.A.WaitFor("Text-FriendsList \"\\(1/2\\)\"");
            t.B.Send("quit\n");
            t.B.End();
            t.A.Send("wait 3\nshow\nquit\n");
            var screens = GameProcess.Screens(t.A.End());
            Assert.Matches("FriendsItemPanel <BgOnline>\\s+grdlvImage <GradeLv1>\\s+Text-Name \"乙玩家\"", screens[0]);
            Assert.Matches("FriendsItemPanel <BgOffline>\\s+grdlvImage <GradeLv1>\\s+Text-Name \"丙玩家\"", screens[0]);
            Assert.Contains("Text-FriendsLimit \"好友上限：20\"", screens[0]);
            Assert.Contains("Text-FriendsList \"(0/2)\"", screens[1]);
            Assert.DoesNotContain("BgOnline", screens[1]);
        }

        // I2: adding by nickname: one's own name and an unknown one get their tips; the other's
        // name sends the request, which appears in his open list.
        [Fact]
        public void AddingAFriendByNickname()
        {
            using Two t = new Two(false);
            BothAtMenu(t, OpenFriends, OpenFriends);
            string add = "click Friends/Button-FriendsAdd\nwait 1\n";
            foreach (string name in new[] { "甲玩家", "无此人", "乙玩家" })
                add += "type FriendsAdd/InputField-Name " + name + "\nclick FriendsAdd/Button-Sure\nwait 1\nshow\n";
            t.A.Send(add + "quit\n");
            var screens = GameProcess.Screens(t.A.End());
            t.B.Send("wait 1\nshow\nquit\n");
            string list = Last(t.B.End());
            Assert.Contains("Text-Tip \"不能添加自己为好友\"", screens[0]);
            Assert.Contains("Text-Tip \"未查询到该玩家\"", screens[1]);
            Assert.Contains("Text-Tip \"好友请求发送成功\"", screens[2]);
            Assert.Contains("AddSuccess", screens[2]);
            Assert.Matches("Text-Name \"甲玩家\"(\\s.*\n)*?\\s+Button-Add\\s+Button-Refuse", list);
            Assert.Contains(t.PA.Id, t.Server.Players.Locked(() => t.PB.FriendRequests));
        }

        // I3: two requests; accepting one makes friends, refusing the other tells its sender.
        [Fact]
        public void AcceptOneRequestRefuseAnother()
        {
            using Two t = new Two(false);
            Account pc = t.Server.AddAccount("pilot_three", "abc123", "丙玩家");
            t.Server.Players.Locked(() => { t.PB.FriendRequests.Add(pc.Id); return t.PB.FriendRequests.Add(t.PA.Id); });
            // The rows go by id: 甲玩家 then 丙玩家; a tap goes to the last one that shows the button.
            BothAtMenu(t, "", "show\n" + OpenFriends + "show\nclick Friends/Button-Add\nwait 2\nshow\nclick Friends/Button-Refuse\nwait 2\nshow\nquit\n");
            var screens = GameProcess.Screens(t.B.End());
            Assert.Contains("Text-FriendsTip \"2\"", screens[0]);
            screens.RemoveAt(0);
            t.A.Send("wait 1\nshow\nquit\n");
            string tip = Last(t.A.End());
            Assert.Contains("Text-FriendsList \"(0/0)\"", screens[0]);
            Assert.Contains("Text-FriendsList \"(0/1)\"", screens[1]);
            Assert.DoesNotContain("甲玩家", screens[2]);
            Assert.Contains("Text-Tip \"玩家乙玩家拒绝了您的好友邀请\"", tip);
            Assert.Equal(new[] { pc.Id }, t.Server.Players.Locked(() => t.PB.Friends));
            Assert.Equal(new[] { t.PB.Id }, t.Server.Players.Locked(() => pc.Friends));
            Assert.Empty(t.Server.Players.Locked(() => t.PA.Friends));
            Assert.Empty(t.Server.Players.Locked(() => t.PB.FriendRequests));
        }

        // I4: a friend's info, then deleting him: both lists lose the other.
        [Fact]
        public void AFriendsInfoThenDelete()
        {
            using Two t = new Two(true);
            t.Server.Players.Locked(() => { t.PB.Level = 3; return t.PB.CareerTotal = 7; });
            BothAtMenu(t, OpenFriends + "click Friends/Button-Info\nwait 2\nshow\nclick FriendPanel/Button-Delete\nwait 1\nshow\nclick FriendDelete/Button-Yes\nwait 2\nshow\nquit\n", OpenFriends);
            var screens = GameProcess.Screens(t.A.End());
            t.B.Send("wait 1\nshow\nquit\n");
            string list = Last(t.B.End());
            Assert.Contains("Text-Nickname \"乙玩家\"", screens[0]);
            Assert.Contains("Text-Level \"3\"", screens[0]);
            Assert.Contains("Text-WinTotal \"7\"", screens[0]);
            Assert.Contains("Text-Title \"是否删除好友<color=#00ff41ff>乙玩家</color>？\"", screens[1]);
            Assert.DoesNotContain("FriendPanel", screens[2]);
            Assert.Contains("Text-FriendsList \"(0/0)\"", screens[2]);
            Assert.Contains("Text-FriendsList \"(0/0)\"", list);
            Assert.Empty(t.Server.Players.Locked(() => t.PA.Friends));
            Assert.Empty(t.Server.Players.Locked(() => t.PB.Friends));
        }

        // I2's limit: a request to a player whose list is full is not stored, and its sender is told.
        [Fact]
        public void ARequestToAFullListTellsTheSender()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            string menu = ToMainMenu(server, out Account p, "pilot_one", "甲玩家");
            Account full = server.AddAccount("pilot_two", "abc123", "乙玩家");
            for (int i = 0; i < FriendsApi.Limit; i++) Befriend(server, full, server.AddAccount("pilot_x" + i, "abc123", "玩家" + i));
            string output = server.Run(game, menu + OpenFriends + "click Friends/Button-FriendsAdd\nwait 1\ntype FriendsAdd/InputField-Name 乙玩家\nclick FriendsAdd/Button-Sure\nwait 2\nshow\nquit\n");
            Assert.Contains("Text-Tip \"对方好友位已满\"", Last(output));
            Assert.Empty(server.Players.Locked(() => full.FriendRequests));
        }

        const string Challenge = "click Friends/Button-Invite\nwait 2\nclick RaceReady/Button-Science\nwait 2\n";
        const string Waiting = "Text-Title \"你正在等待<color=#00ff41ff>乙玩家</color>\\n响应你的挑战\"";
        const string Invited = "Text-Title \"您的好友<color=#00ff41ff>甲玩家</color>向您发起约战，是否同意？\"";
        const string Refused = "Text-Title \"您的好友<color=#00ff41ff>乙玩家</color>\\n拒绝了您的约战邀请\"";

        /// <summary>Sends the commands, then a "show", and returns that screen once it is printed.</summary>
        static string Show(GameProcess game, string commands, string expect)
        {
            string screen = game.Show(commands);
            Assert.Contains(expect, screen);
            return screen;
        }

        // I5: challenging a friend: the race window leads to the waiting window, the friend gets the
        // invitation; a cancel withdraws it on his side.
        [Fact]
        public void ChallengeAFriendThenCancel()
        {
            using Two t = new Two(true);
            BothAtMenu(t, OpenFriends);
            Show(t.A, Challenge, Waiting);
            Show(t.B, "wait 1\n", Invited);
            t.A.Send("click FriendsFightRequest/Button-Cancle\nwait 1\nshow\nquit\n");
            Assert.DoesNotContain("FriendsFightRequest", Last(t.A.End()));
            Show(t.B, "wait 1\n", "Text-Title \"您的好友<color=#00ff41ff>甲玩家</color>取消了挑战\"");
        }

        // I6: the challenged side refuses, then lets the count-down run out (both tell the challenger
        // he was refused), then accepts: both go to FriendsMatching. A race with fewer than six
        // cards can't be picked.
        [Fact]
        public void TheChallengedSideRefusesLetsTheCountDownRunOutAndAccepts()
        {
            using Two t = new Two(true);
            t.Server.Players.Locked(() =>
            {
                for (int i = 1; i <= 3; i++) t.PB.Decks["deck_2_" + i] = t.PB.Decks["deck_2_" + i].Split(',')[0] + "]";
                return 0;
            });
            BothAtMenu(t, OpenFriends);
            Show(t.A, Challenge, Waiting);
            Show(t.B, "wait 1\n", Invited);
            Assert.DoesNotContain("FriendsFightInvite", Show(t.B, "click Invite/Button-No\nwait 1\n", "MainInterface"));
            Show(t.A, "wait 1\n", Refused);
            Show(t.A, "click FriendsFightRequest/Button-Close\nwait 1\n" + Challenge, Waiting);
            Show(t.B, "wait 1\n", Invited);
            Assert.DoesNotContain("FriendsFightInvite", Show(t.B, "wait 10\n", "MainInterface"));
            Show(t.A, "wait 1\n", Refused);
            Show(t.A, "click FriendsFightRequest/Button-Close\nwait 1\n" + Challenge, Waiting);
            Show(t.B, "wait 1\nclick raceTwo\nwait 1\n", "Text-Tip \"所选种族未装备满6张卡牌无法进入战斗\"");
            Show(t.B, "click Tip/Button-Sure\nwait 1\n", Invited);
            Show(t.B, "click Invite/Button-Yes\nwait 1\n", "FriendsMatching");
            Show(t.A, "wait 1\n", "FriendsMatching");
        }

        // I7: an accepted challenge puts both in one Photon room: each sees the other on the VS
        // screen and both load LevelOne.
        [Fact]
        public void AnAcceptedChallengeLeadsBothIntoOneBattle()
        {
            using Two t = new Two(true);
            BothAtMenu(t, OpenFriends);
            Show(t.A, Challenge, Waiting);
            Show(t.B, "wait 1\nclick Invite/Button-Yes\nwait 1\n", "FriendsMatching");
            t.A.Send("wait 8\nshow\nquit\n");
            t.B.Send("wait 8\nshow\nquit\n");
            string first = t.A.End(), second = t.B.End();
            Assert.Matches("(Text-Name|PlayerName) \"[^\"\n]*乙玩家\"", Last(first));
            Assert.Matches("(Text-Name|PlayerName) \"[^\"\n]*甲玩家\"", Last(second));
            Assert.Contains(LevelOneLoaded, first);
            Assert.Contains(LevelOneLoaded, second);
        }

        // E6: in an intranet build the matching windows have their close button; a friend who
        // accepts and never joins the room: the room timer ends the wait and tells the challenger.
        // Matching's close button leaves the search.
        [Fact]
        public void AFriendWhoNeverJoinsEndsTheWaitAfterTheRoomTimer()
        {
            using Two t = new Two(true);
            IntranetBuild(t.Server, t.A);
            BothAtMenu(t, OpenFriends);
            Show(t.A, Challenge, Waiting);
            Show(t.B, "wait 1\n", Invited);
            t.B.Send("click Invite/Button-Yes\nquit\n");
            t.B.End();
            Assert.Matches("FriendsMatching(\\s.*\n)*\\s+Button-Close", t.A.ShowUntil("FriendsMatching", 12));
            Assert.DoesNotContain("FriendsMatching", Show(t.A, "wait 15\n", "Text-Tip \"您的好友已掉线\""));
            Assert.Matches("Matching(\\s.*\n)*\\s+Button-Close", Show(t.A, "click Tip/Button-Sure\nwait 1\nclick Button-Race\nwait 2\nclick RaceReady/Button-Science\nwait 2\n", "Matching"));
            Assert.DoesNotContain("Matching", Show(t.A, "click Matching/Button-Close\nwait 1\n", "MainInterface"));
        }
    }
}
