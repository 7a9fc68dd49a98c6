// The servers' stand-in: the gateway, the CDN file and the game's HTTP API. Requests come as the
// client sends them: query strings for GET, and for POST a JSON body {dataMode, data} whose data
// is the arguments' JSON encoded as the client's Utils.Encrypt does (dataMode 1 Base64, 2 AES).
// Each reply is {"code", "msg", "data"}; the player is the one whose token the Authorization
// header carries ("Basic " + Base64(token + ":unused")), and a data call without one gets 401.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using BrareRa;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace GameServer
{
    public static class Api
    {
        static readonly string[] SensitiveWords = { "admin", "gm", "官方", "系统", "客服" };
        const int NicknameCost = 666;
        const int AnnouncementVersion = 1;
        static readonly object[] Announcements =
        {
            new Dictionary<string, object> { { "p", 1 }, { "c", "欢迎来到星际卡牌对战！新玩家登录即送补给箱。" }, { "t", 4 } },
            new Dictionary<string, object> { { "p", 2 }, { "c", "天梯赛季火热进行中，赢取传奇段位！" }, { "t", 2 } },
        };

        public static void Map(WebApplication app, ServerOptions s, GameData data, AccountStore accounts)
        {
            // ---- gateway and CDN (reached through the client's proxy setting) ----
            app.MapPost("/api/game/server/address", async (HttpContext ctx) =>
            {
                Dictionary<string, JsonElement> args = await Args(ctx);
                if (args == null) return Reply(StatusCode.PARAMETER_ERROR, null, "bad request");
                return Reply(StatusCode.QUERY_SUCCESS, new Dictionary<string, object>
                {
                    { "mt", s.Maintenance != null }, { "mta", s.Maintenance ?? "" },
                    { "sa", "http://127.0.0.1:" + s.BoundPort }, { "sb", s.PhotonHost },
                });
            });
            app.MapGet("/20160715/tfgg.txt", () => Results.Text(s.Closed ?? "", "text/plain", Encoding.UTF8));

            // ---- version and data files ----
            app.MapGet("/api/client/version/check", (string v) =>
            {
                if (s.Closed != null) return Reply(StatusCode.SERVER_CLOSED);
                if (v != s.ClientVersion) return Reply(506, new Dictionary<string, object> { { "url", s.UpdateUrl } });
                return Reply(507);
            });
            app.MapGet("/api/gameplay/md5_check", (string gameplaymd5, string mapmd5) =>
            {
                var missing = new Dictionary<string, object>();
                if (gameplaymd5 != data.DbMd5) missing["gameplay"] = 1;
                if (mapmd5 != data.MapMd5) missing["map"] = 1;
                return missing.Count == 0 ? Reply(502) : Reply(503, missing);
            });
            app.MapGet("/api/gameplay/sqlite/download", () => Results.File(File.ReadAllBytes(data.DbFile), "application/octet-stream"));
            app.MapGet("/api/gameplay/map/download", () => Results.File(File.ReadAllBytes(data.MapZipFile), "application/zip"));

            // ---- accounts ----
            app.MapPost("/api/player/signup", async (HttpContext ctx) =>
            {
                var a = await Args(ctx);
                string username = Str(a, "username"), password = Str(a, "password");
                return accounts.Locked(() =>
                {
                    if (!IsUsername(username)) return Reply(StatusCode.SIGNUP_USERNAME_ERROR);
                    if (IsSensitive(username)) return Reply(StatusCode.SENSITIVE_FAILE);
                    if (!IsPassword(password)) return Reply(StatusCode.SIGNUP_PASSWORD_ERROR);
                    if (accounts.ByUsername(username) != null) return Reply(StatusCode.SIGNUP_USERNAME_EXIST);
                    Account p = accounts.Create(username, password, null);
                    p.Token = AccountStore.NewToken();
                    return Reply(StatusCode.OK_NOT_NAME, new Dictionary<string, object> { { "token", p.Token } });
                });
            });
            app.MapPost("/api/player/login", async (HttpContext ctx) =>
            {
                var a = await Args(ctx);
                string username = Str(a, "username"), password = Str(a, "password");
                return accounts.Locked(() =>
                {
                    if (string.IsNullOrEmpty(username)) return Reply(StatusCode.LOGIN_USERNAME_EMPTY);
                    if (string.IsNullOrEmpty(password)) return Reply(StatusCode.LOGIN_PASSWORD_EMPTY);
                    Account p = accounts.ByUsername(username);
                    if (p == null) return Reply(StatusCode.LOGIN_USERNAME_NOT_EXIST);
                    if (p.Password != password) return Reply(StatusCode.LOGIN_PASSWORD_ERROR);
                    p.Token = AccountStore.NewToken();
                    return Reply(StatusCode.OK_BEGIN, new Dictionary<string, object> { { "token", p.Token } });
                });
            });
            app.MapPost("/api/player/loginuuid", async (HttpContext ctx) =>
            {
                var a = await Args(ctx);
                string uuid = Str(a, "uuid");
                return accounts.Locked(() =>
                {
                    if (string.IsNullOrEmpty(uuid)) return Reply(StatusCode.PARAMETER_ERROR, null, "uuid is empty");
                    Account p = accounts.ByUuid(uuid) ?? accounts.Create(uuid, uuid, uuid);
                    p.Token = AccountStore.NewToken();
                    return Reply(p.Nickname.Length == 0 ? StatusCode.OK_NOT_NAME : StatusCode.OK_BEGIN, new Dictionary<string, object> { { "token", p.Token } });
                });
            });
            // The SMS code was sent by the device's SMS service, which is not here to confirm it:
            // a reset needs a code given, and the phone's account.
            app.MapPost("/api/player/new_psw", async (HttpContext ctx) =>
            {
                var a = await Args(ctx);
                string phone = Str(a, "phone"), psw = Str(a, "psw"), code = Str(a, "code");
                return accounts.Locked(() =>
                {
                    if (string.IsNullOrEmpty(code)) return Reply(StatusCode.CHANGE_PASSWORD_FAILD_SMS_CODE_ERROR);
                    if (!IsPassword(psw)) return Reply(StatusCode.SIGNUP_PASSWORD_ERROR);
                    Account p = accounts.ByPhone(phone) ?? accounts.ByUsername(phone);
                    if (p == null) return Reply(StatusCode.LOGIN_USERNAME_NOT_EXIST);
                    p.Password = psw;
                    return Reply(116);
                });
            });
            app.MapPost("/api/player/nickname", async (HttpContext ctx) =>
            {
                var a = await Args(ctx);
                string nickname = Str(a, "nickname");
                return WithPlayer(ctx, accounts, p =>
                {
                    if (!IsNickname(nickname)) return Reply(StatusCode.NICKNAME_FORMAT_ERROR);
                    if (IsSensitive(nickname)) return Reply(StatusCode.NICKNAME_ILLEGAL);
                    Account other = accounts.ByNickname(nickname);
                    if (other != null && other != p) return Reply(StatusCode.NICKNAME_EXIST);
                    // Naming oneself the first time is free; a change costs diamonds, as the
                    // client shows (it deducts them when it holds more than the cost).
                    if (p.Nickname.Length > 0)
                    {
                        if (p.Diamond <= NicknameCost) return Reply(StatusCode.PURCHASE_FAILED_NOT_ENOUGH_DIAMOND);
                        p.Diamond -= NicknameCost;
                    }
                    p.Nickname = nickname;
                    return Reply(StatusCode.NICKNAME_SUCCESS);
                });
            });
            app.MapPost("/api/player/bind_account", async (HttpContext ctx) =>
            {
                var a = await Args(ctx);
                string username = Str(a, "username"), password = Str(a, "password");
                return WithPlayer(ctx, accounts, p =>
                {
                    if (!p.IsGuest) return Reply(StatusCode.BIND_ACCOUNT_ALREADY_BIDN);
                    if (!IsUsername(username) || IsSensitive(username) || !IsPassword(password)) return Reply(StatusCode.BIND_ACCOUNT_USERNAME_ILLEGAL);
                    if (accounts.ByUsername(username) != null) return Reply(StatusCode.BIND_ACCOUNT_USERNAME_EXIST);
                    p.IsGuest = false; p.Username = username; p.Password = password;
                    return Reply(StatusCode.BIND_ACCOUNT_SUCCESS);
                });
            });
            app.MapPost("/api/player/can_binding_phone", async (HttpContext ctx) =>
            {
                var a = await Args(ctx);
                string phone = Str(a, "phone");
                return WithPlayer(ctx, accounts, p => Reply(accounts.ByPhone(phone) != null ? StatusCode.PHONE_IS_BINDING : StatusCode.PHONE_UNBINDING));
            });
            app.MapPost("/api/player/binding_phone", async (HttpContext ctx) =>
            {
                var a = await Args(ctx);
                string phone = Str(a, "phone");
                return WithPlayer(ctx, accounts, p =>
                {
                    if (!IsPhone(phone)) return Reply(StatusCode.PHONE_FORMAT_ERROR);
                    Account other = accounts.ByPhone(phone);
                    if (other != null && other != p) return Reply(StatusCode.BIND_ACCOUNT_PHONE_EXIST);
                    p.Phone = phone;
                    return Reply(StatusCode.QUERY_SUCCESS);
                });
            });
            app.MapPost("/api/player/binding_email", async (HttpContext ctx) =>
            {
                var a = await Args(ctx);
                string email = Str(a, "email");
                return WithPlayer(ctx, accounts, p =>
                {
                    if (email == null || !Regex.IsMatch(email, @"^\w+([-+.]\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*$")) return Reply(StatusCode.EMAIL_FORMAT_ERROR);
                    p.Email = email;
                    return Reply(StatusCode.QUERY_SUCCESS);
                });
            });
            // The mail that confirms an address is the mail service's: an address counts as
            // confirmed once it is bound.
            app.MapGet("/api/player/email_is_valid", (HttpContext ctx) => WithPlayer(ctx, accounts, p =>
                Reply(StatusCode.QUERY_SUCCESS, new Dictionary<string, object> { { "email_is_valid", p.Email.Length > 0 ? 1 : 0 } })));
            app.MapGet("/api/player/token_version_is_valid", (HttpContext ctx, string v) => accounts.Locked(() =>
            {
                Account p = accounts.ByToken(Token(ctx));
                if (p == null) return Reply(-2);
                if (v != s.ClientVersion)
                {
                    int now = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                    return Reply(506, new Dictionary<string, object> { { "url", s.UpdateUrl }, { "exphpnt", AccountStore.CountEnergy(p, now) }, { "exphp", p.Energy }, { "timestamp", now } });
                }
                return Reply(507);
            }));

            // ---- the player's data ----
            app.MapGet("/api/player/gamedata/info", (HttpContext ctx) => WithPlayer(ctx, accounts, p =>
            {
                int now = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                var d = new Dictionary<string, object>
                {
                    { "id", p.Id }, { "nn", p.Nickname }, { "pl", p.Level }, { "pe", p.Exp }, { "pme", 100 * p.Level },
                    { "ts", AccountStore.TreasuresJson(p) }, { "ll", p.Ladder }, { "le", p.LadderExp }, { "lme", s.Room.LadderExpFull },
                    { "lr", p.LadderTopRank }, { "lsml", p.LadderRecord }, { "c", p.Coin }, { "d", p.Diamond },
                    { "cw", p.CareerWin }, { "ct", p.CareerTotal }, { "ev", p.Email.Length > 0 ? 1 : 0 }, { "pb", p.Phone.Length > 0 ? 1 : 0 },
                    { "ba", p.IsGuest ? 0 : 1 }, { "ach", AchievementApi.Progress(data, p) }, { "lhr", AchievementApi.LadderHistory(data, p) }, { "frdlmt", FriendsApi.Limit }, { "ia", s.RootAccounts.Contains(p.Username) ? 1 : 0 },
                    { "missions", AccountStore.MissionsJson(p) }, { "exphpnt", AccountStore.CountEnergy(p, now) }, { "exphp", p.Energy }, { "timestamp", now },
                    { "gdi", p.Gdi }, { "grdLv", p.Grade }, { "gdps", p.GuideStep },
                    { "1yg", p.PayPointsBought.Contains(0) }, { "b60d", p.PayPointsBought.Contains(1) }, { "b300d", p.PayPointsBought.Contains(2) }, { "b980d", p.PayPointsBought.Contains(3) },
                    { "b1980d", p.PayPointsBought.Contains(4) }, { "b3280d", p.PayPointsBought.Contains(5) }, { "b6480d", p.PayPointsBought.Contains(6) },
                    { "photon_c", "UDP" },
                };
                return Reply(StatusCode.QUERY_SUCCESS, d);
            }));
            app.MapGet("/api/player/gamedata/cards", (HttpContext ctx) => WithPlayer(ctx, accounts, p =>
            {
                var d = new Dictionary<string, object>(p.Decks.ToDictionary(kv => kv.Key, kv => (object)kv.Value));
                d["cards"] = AccountStore.CardsJson(p);
                for (int race = 1; race <= 3; race++) d["def_sel_deck_" + race + "_index"] = p.DefaultDeck[race - 1];
                return Reply(StatusCode.QUERY_SUCCESS, d);
            }));
            app.MapPost("/api/announcement/check", (HttpContext ctx, int v) => WithPlayer(ctx, accounts, p =>
                v >= AnnouncementVersion ? Reply(505)
                    : Reply(StatusCode.POST_ANNOUNCEMENT_SUCCESS, new Dictionary<string, object> { { "r", JsonSerializer.Serialize(Announcements) }, { "v", AnnouncementVersion } })));
            ExploreApi.Map(app, s, data, accounts);
            AchievementApi.Map(app, s, data, accounts);
            CardsApi.Map(app, s, data, accounts);
            ShopApi.Map(app, s, data, accounts);
            MatchingApi.Map(app, s, data, accounts);
            PayApi.Map(app, s, data, accounts);
            FriendsApi.Map(app, s, data, accounts);
            BattleApi.Map(app, s, data, accounts);
        }

        // ---- the envelope ----
        internal static IResult Reply(StatusCode code, Dictionary<string, object> data = null, string msg = "") => Reply((int)code, data, msg);
        internal static IResult Reply(int code, Dictionary<string, object> data = null, string msg = "")
            => Results.Json(new Dictionary<string, object> { { "code", code }, { "msg", msg }, { "data", data ?? new Dictionary<string, object>() } });

        internal static string Token(HttpContext ctx)
        {
            string auth = ctx.Request.Headers["Authorization"].ToString();
            if (!auth.StartsWith("Basic ")) return null;
            try
            {
                string user = Encoding.UTF8.GetString(Convert.FromBase64String(auth.Substring(6)));
                int colon = user.IndexOf(':');
                return colon < 0 ? user : user.Substring(0, colon);
            }
            catch (FormatException) { return null; }
        }

        internal static IResult WithPlayer(HttpContext ctx, AccountStore accounts, Func<Account, IResult> f) => accounts.Locked(() =>
        {
            Account p = accounts.ByToken(Token(ctx));
            return p == null ? Results.StatusCode(401) : f(p);
        });

        /// <summary>The request's arguments: the JSON in the body's "data", decoded by its "dataMode".</summary>
        internal static async Task<Dictionary<string, JsonElement>> Args(HttpContext ctx)
        {
            try
            {
                using JsonDocument body = await JsonDocument.ParseAsync(ctx.Request.Body);
                int mode = body.RootElement.GetProperty("dataMode").GetInt32();
                string text = body.RootElement.GetProperty("data").GetString();
                string json = Utils.Decrypt(text, mode);
                return JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(json);
            }
            catch (Exception e) when (e is JsonException || e is KeyNotFoundException || e is FormatException || e is InvalidOperationException || e is System.Security.Cryptography.CryptographicException)
            {
                return null;
            }
        }

        internal static string Str(Dictionary<string, JsonElement> a, string key)
            => a != null && a.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;

        // ---- the server's rules, the same as the client's checks ----
        static bool IsUsername(string s) => s != null && Regex.IsMatch(s, @"^[a-zA-Z0-9_]{6,16}$");
        static bool IsPassword(string s) => s != null && Regex.IsMatch(s, @"((?=.*\d)(?=.*\D)|(?=.*[a-zA-Z])(?=.*[^a-zA-Z]))^.{6,16}$");
        static bool IsSensitive(string s) => SensitiveWords.Any(w => s.IndexOf(w, StringComparison.OrdinalIgnoreCase) >= 0);
        static bool IsPhone(string s) => s != null && Regex.IsMatch(s, @"^1[3-9]\d{9}$");
        static bool IsNickname(string s)
        {
            if (s == null) return false;
            int width = 0;
            foreach (char c in s)
            {
                if (c >= '\u4e00' && c <= '\u9fa5') width += 2;
                else if (c < 128 && (char.IsLetterOrDigit(c) || c == '_')) width += 1;
                else return false;
            }
            return width >= 1 && width <= 20;
        }
    }
}
