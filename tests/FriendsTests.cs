using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using GameServer;
using Xunit;
using static Game.Tests.Scripts;

namespace Game.Tests
{
    /// <summary>Friends and challenges between two starts, each with its own data
    /// folder and account, over the servers' socket.io and Photon stand-ins.</summary>
    public class FriendsTests
    {
        /// <summary>A server with two players past the novice guide, 甲玩家 and 乙玩家, and their two starts (not yet started).</summary>
        sealed class Two : IDisposable
        {
            public readonly TestServer Server = new TestServer();
            public readonly GameProcess A = new GameProcess(), B = new GameProcess();
            public readonly Account PA, PB;

            public Two(bool friends)
            {
                PA = PastTheGuide(Server, "pilot_one", "甲玩家");
                PB = PastTheGuide(Server, "pilot_two", "乙玩家");
                if (friends) Befriend(Server, PA, PB);
            }

            public void Dispose() { A.Dispose(); B.Dispose(); Server.Dispose(); }
        }

        static void Befriend(TestServer server, Account x, Account y)
            => server.Players.Locked(() => { x.Friends.Add(y.Id); return y.Friends.Add(x.Id); });

        /// <summary>Both starts at the main menu, each logged in on socket.io (which no screen of its own shows).</summary>
        static void BothAtMenu(Two t)
        {
            Parallel.Invoke(() => StartToMainMenu(t.Server, t.A, t.PA.Username), () => StartToMainMenu(t.Server, t.B, t.PB.Username));
            Online(t.Server, t.PA);
            Online(t.Server, t.PB);
        }

        /// <summary>Waits until the player's game has logged in on socket.io.</summary>
        static void Online(TestServer server, Account p)
        {
            for (int i = 0; i < 600 && !server.Players.Locked(() => p.Online); i++) System.Threading.Thread.Sleep(100);
            Assert.True(server.Players.Locked(() => p.Online), p.Nickname + " is not online");
        }

        /// <summary>Opens the friends list: the list once its count shows.</summary>
        static string OpenFriends(GameProcess game) => game.Until("click Button-Friends\n", "Text-FriendsList \"(");

        /// <summary>Opens the friends list: the list once the friend shows online on it (his login reaches it as a push,
        /// later under load).</summary>
        static string OpenFriends(GameProcess game, string friend)
            => game.Until("click Button-Friends\n", s => Regex.IsMatch(s, "<BgOnline>\\s+grdlvImage <\\w+>\\s+Text-Name \"" + friend + "\""));

        // The list shows who is online ("(online/total)", the row's look) and follows a friend
        // going offline while it is open.
        [Fact]
        public void TheListShowsOnlineFriendsAndFollowsThemWhileOpen()
        {
            using Two t = new Two(true);
            Befriend(t.Server, t.PA, PastTheGuide(t.Server, "pilot_three", "丙玩家"));
            BothAtMenu(t);
            string open = OpenFriends(t.A, "乙玩家");
            t.B.Send("quit\n");
            t.B.End();
            string left = t.A.ShowUntil("Text-FriendsList \"(0/2)\"", 60);
            Assert.Matches("FriendsItemPanel <BgOnline>\\s+grdlvImage <GradeLv1>\\s+Text-Name \"乙玩家\"", open);
            Assert.Matches("FriendsItemPanel <BgOffline>\\s+grdlvImage <GradeLv1>\\s+Text-Name \"丙玩家\"", open);
            Assert.Contains("Text-FriendsList \"(1/2)\"", open);
            Assert.Contains("Text-FriendsLimit \"好友上限：20\"", open);
            Assert.Contains("Text-FriendsList \"(0/2)\"", left);
            Assert.DoesNotContain("BgOnline", left);
        }

        // Adding by nickname: one's own name and an unknown one get their tips; the other's
        // name sends the request, which appears in his open list.
        [Fact]
        public void AddingAFriendByNickname()
        {
            using Two t = new Two(false);
            BothAtMenu(t);
            OpenFriends(t.B);
            OpenFriends(t.A);
            t.A.Until("click Friends/Button-FriendsAdd\n", "FriendsAddPanel");
            string Add(string name, string tip) => t.A.Until("type FriendsAdd/InputField-Name " + name + "\nclick FriendsAdd/Button-Sure\n", "Text-Tip \"" + tip + "\"");
            string self = Add("甲玩家", "不能添加自己为好友"), unknown = Add("无此人", "未查询到该玩家"), sent = Add("乙玩家", "好友请求发送成功");
            const string Request = "Text-Name \"甲玩家\"(\\s.*\n)*?\\s+Button-Add\\s+Button-Refuse";
            string list = t.B.ShowUntil(s => Regex.IsMatch(s, Request), 60);
            Assert.Contains("Text-Tip \"不能添加自己为好友\"", self);
            Assert.Contains("Text-Tip \"未查询到该玩家\"", unknown);
            Assert.Contains("Text-Tip \"好友请求发送成功\"", sent);
            Assert.Contains("AddSuccess", sent);
            Assert.Matches(Request, list);
            Assert.Contains(t.PA.Id, t.Server.Players.Locked(() => t.PB.FriendRequests));
        }

        // Two requests; accepting one makes friends, refusing the other tells its sender.
        [Fact]
        public void AcceptOneRequestRefuseAnother()
        {
            using Two t = new Two(false);
            Account pc = PastTheGuide(t.Server, "pilot_three", "丙玩家");
            t.Server.Players.Locked(() => { t.PB.FriendRequests.Add(pc.Id); return t.PB.FriendRequests.Add(t.PA.Id); });
            BothAtMenu(t);
            string menu = t.B.ShowUntil("Text-FriendsTip \"2\"", 60);
            // The rows go by id: 甲玩家 then 丙玩家; a tap goes to the last one that shows the button.
            string requests = t.B.Until("click Button-Friends\n", s => s.Split("Button-Refuse").Length == 3);
            string accepted = t.B.Until("click Friends/Button-Add\n", "Text-FriendsList \"(0/1)\"");
            string refused = t.B.Until("click Friends/Button-Refuse\n", s => s.Contains("Text-FriendsList") && !s.Contains("甲玩家"));
            // The refusal reaches the sender through the server, after it has stored both answers.
            string tip = t.A.ShowUntil("Text-Tip \"玩家乙玩家拒绝了您的好友邀请\"", 60);
            Assert.Contains("Text-FriendsTip \"2\"", menu);
            Assert.Contains("Text-FriendsList \"(0/0)\"", requests);
            Assert.Contains("Text-FriendsList \"(0/1)\"", accepted);
            Assert.DoesNotContain("甲玩家", refused);
            Assert.Contains("Text-Tip \"玩家乙玩家拒绝了您的好友邀请\"", tip);
            Assert.Equal(new[] { pc.Id }, t.Server.Players.Locked(() => t.PB.Friends));
            Assert.Equal(new[] { t.PB.Id }, t.Server.Players.Locked(() => pc.Friends));
            Assert.Empty(t.Server.Players.Locked(() => t.PA.Friends));
            Assert.Empty(t.Server.Players.Locked(() => t.PB.FriendRequests));
        }

        // A friend's info, then deleting him: both lists lose the other.
        [Fact]
        public void AFriendsInfoThenDelete()
        {
            using Two t = new Two(true);
            t.Server.Players.Locked(() => { t.PB.Level = 3; return t.PB.CareerTotal = 7; });
            BothAtMenu(t);
            OpenFriends(t.B, "甲玩家");
            OpenFriends(t.A, "乙玩家");
            string info = t.A.Until("click Friends/Button-Info\n", "Text-Nickname \"乙玩家\"");
            string ask = t.A.Until("click FriendPanel/Button-Delete\n", "FriendDeletePanel");
            string deleted = t.A.Until("click FriendDelete/Button-Yes\n", "Text-FriendsList \"(0/0)\"");
            string list = t.B.ShowUntil("Text-FriendsList \"(0/0)\"", 60);
            Assert.Contains("Text-Nickname \"乙玩家\"", info);
            Assert.Contains("Text-Level \"3\"", info);
            Assert.Contains("Text-WinTotal \"7\"", info);
            Assert.Contains("Text-Title \"是否删除好友<color=#00ff41ff>乙玩家</color>？\"", ask);
            Assert.DoesNotContain("FriendPanel", deleted);
            Assert.Contains("Text-FriendsList \"(0/0)\"", deleted);
            Assert.Contains("Text-FriendsList \"(0/0)\"", list);
            Assert.Empty(t.Server.Players.Locked(() => t.PA.Friends));
            Assert.Empty(t.Server.Players.Locked(() => t.PB.Friends));
        }

        // The friend list's limit: a request to a player whose list is full is not stored, and its sender is told.
        [Fact]
        public void ARequestToAFullListTellsTheSender()
        {
            using TestServer server = new TestServer();
            using GameProcess game = new GameProcess();
            Account full = PastTheGuide(server, "pilot_two", "乙玩家");
            for (int i = 0; i < FriendsApi.Limit; i++) Befriend(server, full, server.AddAccount("pilot_x" + i, "abc123", "玩家" + i));
            Account p = ToMainMenu(server, game, "pilot_one", "甲玩家");
            Online(server, p);
            OpenFriends(game);
            game.Until("click Friends/Button-FriendsAdd\n", "FriendsAddPanel");
            const string Full = "Text-Tip \"对方好友位已满\"";
            Assert.Contains(Full, game.Until("type FriendsAdd/InputField-Name 乙玩家\nclick FriendsAdd/Button-Sure\n", Full));
            Assert.Empty(server.Players.Locked(() => full.FriendRequests));
        }

        const string Waiting = "Text-Title \"你正在等待<color=#00ff41ff>乙玩家</color>\\n响应你的挑战\"";
        const string Invited = "Text-Title \"您的好友<color=#00ff41ff>甲玩家</color>向您发起约战，是否同意？\"";
        const string Refused = "Text-Title \"您的好友<color=#00ff41ff>乙玩家</color>\\n拒绝了您的约战邀请\"";

        /// <summary>Both starts at the main menu, friends, with A's list open and showing B online.</summary>
        static void ReadyToChallenge(Two t)
        {
            BothAtMenu(t);
            OpenFriends(t.A, "乙玩家");
        }

        /// <summary>A challenges B from his open friends list with Science: the waiting window.</summary>
        static string Challenge(Two t)
        {
            t.A.Until("click Friends/Button-Invite\n", "RaceReadyPanel");
            return t.A.Until("click RaceReady/Button-Science\n", Waiting);
        }

        /// <summary>Each start shows the other's name (the VS screen, then the battle's).</summary>
        static void FaceEachOther(Two t)
        {
            const string Name = "(Text-Name|PlayerName) \"[^\"\n]*{0}\"";
            string first = null, second = null;
            Parallel.Invoke(() => first = t.A.ShowUntil(s => Regex.IsMatch(s, string.Format(Name, "乙玩家")), 120),
                            () => second = t.B.ShowUntil(s => Regex.IsMatch(s, string.Format(Name, "甲玩家")), 120));
            Assert.Matches(string.Format(Name, "乙玩家"), first);
            Assert.Matches(string.Format(Name, "甲玩家"), second);
        }

        // Challenging a friend: the race window leads to the waiting window, the friend gets the
        // invitation; a cancel withdraws it on his side.
        [Fact]
        public void ChallengeAFriendThenCancel()
        {
            using Two t = new Two(true);
            ReadyToChallenge(t);
            Assert.Contains(Waiting, Challenge(t));
            Assert.Contains(Invited, t.B.ShowUntil(Invited, 60));
            Assert.DoesNotContain("FriendsFightRequest", t.A.Until("click FriendsFightRequest/Button-Cancle\n", Without("FriendsFightRequest")));
            const string Cancelled = "Text-Title \"您的好友<color=#00ff41ff>甲玩家</color>取消了挑战\"";
            Assert.Contains(Cancelled, t.B.ShowUntil(Cancelled, 60));
        }

        // The challenged side refuses, then lets the count-down run out (both tell the challenger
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
            ReadyToChallenge(t);
            Challenge(t);
            t.B.ShowUntil(Invited, 60);
            string refused = t.B.Until("click Invite/Button-No\n", Without("FriendsFightInvite"));
            Assert.DoesNotContain("FriendsFightInvite", refused);
            Assert.Contains("MainInterface", refused);
            Assert.Contains(Refused, t.A.ShowUntil(Refused, 60));
            t.A.Until("click FriendsFightRequest/Button-Close\n", Without("FriendsFightRequest"));
            Challenge(t);
            Assert.Contains(Invited, t.B.ShowUntil(Invited, 60));
            // The count-down (10 s) runs out.
            string expired = t.B.ShowUntil(Without("FriendsFightInvite"), 60);
            Assert.DoesNotContain("FriendsFightInvite", expired);
            Assert.Contains("MainInterface", expired);
            Assert.Contains(Refused, t.A.ShowUntil(Refused, 60));
            t.A.Until("click FriendsFightRequest/Button-Close\n", Without("FriendsFightRequest"));
            Challenge(t);
            // The count-down runs while B answers: his screens are looked at every 0.3 s.
            t.B.ShowUntil(Invited, 60, 0.3);
            const string Short = "Text-Tip \"所选种族未装备满6张卡牌无法进入战斗\"";
            t.B.Send("click raceTwo\n");
            Assert.Contains(Short, t.B.ShowUntil(Short, 60, 0.3));
            t.B.Send("click Tip/Button-Sure\n");
            Assert.Contains(Invited, t.B.ShowUntil(Without("TipPanel"), 60, 0.3));
            // Both matching windows last only until the room is made and the battle loads: both are
            // looked at every 0.3 s from the moment B accepts.
            string matchingA = null, matchingB = null;
            Parallel.Invoke(() => matchingA = t.A.ShowUntil("FriendsMatching", 60, 0.3),
                            () => { t.B.Send("click Invite/Button-Yes\n"); matchingB = t.B.ShowUntil("FriendsMatching", 60, 0.3); });
            Assert.Contains("FriendsMatching", matchingB);
            Assert.Contains("FriendsMatching", matchingA);
        }

        // An accepted challenge puts both in one Photon room: each sees the other on the VS screen and both load
        // LevelOne; once the match is played out (the challenger surrenders), each list shows the other online, not in a match.
        [Fact]
        public void AnAcceptedChallengeLeadsBothIntoOneBattle()
        {
            using Two t = new Two(true);
            ReadyToChallenge(t);
            Challenge(t);
            t.B.ShowUntil(Invited, 60);
            t.B.Until("click Invite/Button-Yes\n", "FriendsMatching");
            FaceEachOther(t);
            Parallel.Invoke(() => { if (InBattle(t.A).Contains("GameRulePanel")) CloseRule(t.A); }, () => { if (InBattle(t.B).Contains("GameRulePanel")) CloseRule(t.B); });
            Surrender(t.A);
            Settled(t.B, "");
            string listA = null, listB = null;
            Parallel.Invoke(() => { CloseSettlement(t.A); listA = OpenFriends(t.A, "乙玩家"); }, () => { CloseSettlement(t.B); listB = OpenFriends(t.B, "甲玩家"); });
            Assert.Matches("<BgOnline>\\s+grdlvImage <\\w+>\\s+Text-Name \"乙玩家\"", listA);
            Assert.Matches("<BgOnline>\\s+grdlvImage <\\w+>\\s+Text-Name \"甲玩家\"", listB);
        }

        // A third player's challenge that reaches the challenger while he waits for his friend is
        // refused on its own ("正在对战中"), and the challenge under way still leads both into one battle.
        [Fact]
        public void AChallengeWhileChallengingIsRefusedAndTheFirstGoesOn()
        {
            using Two t = new Two(true);
            Account pc = PastTheGuide(t.Server, "pilot_three", "丙玩家");
            t.Server.Players.Locked(() => pc.Friends.Add(t.PA.Id));
            using GameProcess c = new GameProcess();
            Parallel.Invoke(() => ReadyToChallenge(t), () => StartToMainMenu(t.Server, c, pc.Username));
            Online(t.Server, pc);
            OpenFriends(c, "甲玩家");
            c.Until("click Friends/Button-Invite\n", "RaceReadyPanel");
            Challenge(t);
            const string Fighting = "Text-Title \"您的好友<color=#00ff41ff>甲玩家</color>\\n正在对战中\"";
            string busy = null;
            Parallel.Invoke(() => t.B.ShowUntil(Invited, 60, 0.3), () => busy = c.Until("click RaceReady/Button-Science\n", Fighting));
            Assert.Contains(Fighting, busy);
            t.B.Send("click Invite/Button-Yes\n");
            FaceEachOther(t);
        }

        // In an intranet build the matching windows have their close button; a friend who
        // accepts and never joins the room: the room timer ends the wait and tells the challenger.
        // Matching's close button leaves the search.
        [Fact]
        public void AFriendWhoNeverJoinsEndsTheWaitAfterTheRoomTimer()
        {
            using Two t = new Two(true);
            IntranetBuild(t.Server, t.A);
            ReadyToChallenge(t);
            Challenge(t);
            t.B.ShowUntil(Invited, 60);
            t.B.Send("click Invite/Button-Yes\nquit\n");
            t.B.End();
            Assert.Matches("FriendsMatching(\\s.*\n)*\\s+Button-Close", t.A.ShowUntil("FriendsMatching", 60));
            const string Dropped = "Text-Tip \"您的好友已掉线\"";
            Assert.DoesNotContain("FriendsMatching", t.A.ShowUntil(Dropped, 60));
            t.A.Until("click Tip/Button-Sure\n", Without("TipPanel"));
            t.A.Until("click Button-Race\n", "RaceReadyPanel");
            Assert.Matches("Matching(\\s.*\n)*\\s+Button-Close", t.A.Until("click RaceReady/Button-Science\n", "MatchingPanel"));
            string left = t.A.Until("click Matching/Button-Close\n", Without("Matching"));
            Assert.DoesNotContain("Matching", left);
            Assert.Contains("MainInterface", left);
        }
    }
}
