// The servers' stand-in: friends and challenges. The HTTP side answers the friend list (with each
// one's online or in-match state), the search by nickname and a player's base info from the stored
// friendships; the socket.io side (SocketIO.cs) stores friend requests until they are answered,
// stores friendships, pushes "refresh friends list" when a list changes and "target friends limit"
// when the other's list is full, and relays the challenge handshake to the other player by id.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using BrareRa;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace GameServer
{
    public static class FriendsApi
    {
        /// <summary>How many friends a player may have (gamedata/info's frdlmt).</summary>
        public const int Limit = 20;

        public static void Map(WebApplication app, ServerOptions s, GameData data, AccountStore accounts)
        {
            app.MapGet("/api/player/friendslist", (HttpContext ctx) => Api.WithPlayer(ctx, accounts, p =>
                Api.Reply(StatusCode.QUERY_SUCCESS, new Dictionary<string, object> { { "fls", FriendList(accounts, p.Friends) }, { "sls", FriendList(accounts, p.FriendRequests) } })));
            app.MapGet("/api/player/search", (HttpContext ctx, string nn) => Api.WithPlayer(ctx, accounts, p =>
            {
                Account f = string.IsNullOrEmpty(nn) ? null : accounts.ByNickname(nn);
                return f == null ? Api.Reply(509) : Api.Reply(StatusCode.QUERY_FRIEND_SUCCESS, new Dictionary<string, object> { { "id", f.Id } });
            }));
            app.MapGet("/api/player/base_info", (HttpContext ctx, int pid) => Api.WithPlayer(ctx, accounts, p =>
            {
                Account f = accounts.ById(pid);
                if (f == null) return Api.Reply(StatusCode.QUERY_FAILED, null, "no such player");
                return Api.Reply(StatusCode.QUERY_SUCCESS, new Dictionary<string, object>
                {
                    { "nn", f.Nickname }, { "pl", f.Level }, { "ll", f.Ladder }, { "lr", f.LadderTopRank },
                    { "cw", f.CareerWin }, { "ct", f.CareerTotal }, { "grdLv", f.Grade },
                });
            }));

            SocketIOServer io = new SocketIOServer();
            io.Map(app);
            io.OnlineChanged += (id, online) =>
            {
                List<int> friends = accounts.Locked(() =>
                {
                    Account p = accounts.ById(id);
                    if (p == null) return new List<int>();
                    p.Online = online;
                    return p.Friends.ToList();
                });
                foreach (int f in friends) io.Push(f, "refresh friends list");
            };

            // ---- friends: the payloads are the ones the client emits (KFSocketIOManager) ----
            io.On("/friend", "friend requests", (from, a) =>
            {
                int to = Int(a, 2);
                string push = accounts.Locked(() =>
                {
                    Account p = accounts.ById(from), f = accounts.ById(to);
                    if (p == null || f == null || f == p || f.Friends.Contains(from)) return null;
                    if (f.Friends.Count >= Limit) return "target friends limit";
                    f.FriendRequests.Add(from);
                    return "friend requests";
                });
                if (push == "target friends limit") io.Push(from, push);
                else if (push != null)
                {
                    io.Push(to, push, D(from, Str(a, 1)));
                    io.Push(to, "refresh friends list");
                }
            });
            io.On("/friend", "response friend requests", (from, a) =>
            {
                int to = Int(a, 2), result = Int(a, 3);
                // -1 no such request, 0 refused, 1 friends now, 2 one of the two lists is full
                int made = accounts.Locked(() =>
                {
                    Account p = accounts.ById(from), f = accounts.ById(to);
                    if (p == null || f == null || !p.FriendRequests.Remove(to)) return -1;
                    f.FriendRequests.Remove(from);
                    if (result != 1) return 0;
                    if (f.Friends.Count >= Limit || p.Friends.Count >= Limit) return 2;
                    p.Friends.Add(to);
                    f.Friends.Add(from);
                    return 1;
                });
                if (made < 0) return;
                if (made == 2) io.Push(from, "target friends limit");
                io.Push(to, "response friend requests", D(Str(a, 1), made == 1 ? 1 : 0));
                io.Push(from, "refresh friends list");
                io.Push(to, "refresh friends list");
            });
            io.On("/friend", "remove friend", (from, a) =>
            {
                int to = Int(a, 1);
                accounts.Locked(() =>
                {
                    accounts.ById(from)?.Friends.Remove(to);
                    return accounts.ById(to)?.Friends.Remove(from);
                });
                io.Push(from, "refresh friends list");
                io.Push(to, "refresh friends list");
            });

            // ---- challenges: relayed to the friend; one who is not connected refuses as offline ----
            io.On("/battle", "battle requests", (from, a) =>
            {
                int to = Int(a, 2);
                if (io.IsOnline(to)) io.Push(to, "battle requests", D(from, Str(a, 1)));
                else io.Push(from, "response battle requests", D(accounts.Locked(() => accounts.ById(to)?.Nickname ?? ""), 0, (int)RefusePromiseFightCode.OFFLINE));
            });
            io.On("/battle", "response battle requests", (from, a) =>
                io.Push(Int(a, 1), "response battle requests", D(Str(a, 0), Int(a, 2), Int(a, 3))));
            io.On("/battle", "battle created", (from, a) =>
            {
                int to = Int(a, 1);
                List<int> friends = accounts.Locked(() =>
                {
                    Account p = accounts.ById(from), f = accounts.ById(to);
                    return p == null || f == null ? new List<int>() : p.Friends.Union(f.Friends).ToList();
                });
                io.Push(to, "battle created", D(Str(a, 0)));
                foreach (int f in friends) io.Push(f, "refresh friends list");
            });
            io.On("/battle", "cancel battle requests", (from, a) =>
                io.Push(Int(a, 2), "cancel battle requests", D(from, Str(a, 1))));
        }

        /// <summary>"[[id, "name", state, grade], …]" of these accounts, or "" for none; state 1 offline, 2 online, 3 in a match.</summary>
        static string FriendList(AccountStore accounts, IEnumerable<int> ids)
        {
            var list = ids.Select(accounts.ById).Where(f => f != null)
                .Select(f => new object[] { f.Id, f.Nickname, !f.Online ? 1 : f.InMatch ? 3 : 2, f.Grade }).ToList();
            return list.Count == 0 ? "" : JsonSerializer.Serialize(list);
        }

        /// <summary>A pushed event's argument: the game reads its values from "d".</summary>
        static Dictionary<string, object> D(params object[] values) => new Dictionary<string, object> { { "d", values } };

        static int Int(JsonElement[] a, int i) => i < a.Length && a[i].ValueKind == JsonValueKind.Number && a[i].TryGetInt32(out int v) ? v : 0;
        static string Str(JsonElement[] a, int i) => i < a.Length && a[i].ValueKind == JsonValueKind.String ? a[i].GetString() : "";
    }
}
