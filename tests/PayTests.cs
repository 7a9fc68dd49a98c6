using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using BrareRa;
using GameServer;
using Xunit;
using static Game.Tests.Scripts;

namespace Game.Tests
{
    /// <summary>Jobs C2 and H5: the gift bags and the diamond packs bought with real money through the
    /// device's billing, which answers unpaid unless the test writes its paid switch (an order code the
    /// server holds as paid) into the game's data folder; and the server's verification of the order.</summary>
    public class PayTests
    {
        /// <summary>Runs the first lines, which end in an unpaid purchase, then switches the billing to pay with
        /// a paid order of this pay point and runs the rest.</summary>
        static List<string> UnpaidThenPaid(TestServer server, Account p, int payPoint, string first, string rest)
        {
            string order = server.Players.Locked(() => server.Players.PaidOrder(p, payPoint));
            using GameProcess game = new GameProcess();
            server.Start(game);
            game.Send(first);
            game.WaitFor("pay point " + payPoint + ": not paid", 60);
            File.WriteAllText(Path.Combine(game.DataDir, "paid-order.txt"), order);
            game.Send(rest + "quit\n");
            return GameProcess.Screens(game.End());
        }

        // C2: the gift bag from the main menu's icon, browsed with the arrows (right to the second bag,
        // left twice round to the last, 铜墙铁壁 at 68); buying it answers unpaid, the shield lifts and
        // nothing is credited. From the shop's gift bag tab, with the test's paid switch, the server
        // credits it (4 large boxes, 8000 coins) and the tip says so.
        [Fact]
        public void TheGiftBagIsBrowsedAndBoughtUnpaidThenPaid()
        {
            using TestServer server = new TestServer();
            string start = ToMainMenu(server, out Account p);
            var screens = UnpaidThenPaid(server, p, 10,
                start + "click GiftBag\nwait 1\nshow\nclick RightArrow\nshow\nclick LeftArrow\nclick LeftArrow\nshow\nclick Buy\nwait 2\nshow\n",
                "click GiftBagPanelGo/Close\nwait 1\nclick Button-Store\nwait 2\nclick Toggle-GiftBag\nwait 1\nclick Buy\nwait 2\nshow\n");
            Assert.Contains("TitleBg <qjfTitleBg>", screens[0]);
            Assert.Contains("Price \"现价<color=red><size=45>198</size></color>元\"", screens[0]);
            Assert.Contains("TitleBg <jylmTitleBg>", screens[1]);
            Assert.Contains("TitleBg <tqtbTitleBg>", screens[2]);
            Assert.Contains("Price \"现价<color=red><size=45>68</size></color>元\"", screens[2]);
            Assert.Matches("UIRootHttp\n(\\[GUI\\].*\n)*$", screens[3].Replace("\r", ""));
            Assert.Contains("Text-Coin \"1000\"", screens[3]);
            Assert.Contains("Text-Tip \"购买成功\"", screens[4]);
            Assert.Contains("Text-Coin \"9000\"", screens[4]);
            Assert.Equal((4, 9000), server.Players.Locked(() => (p.Treasures[3], p.Coin)));
        }

        // H5: a diamond pack bought in the shop (the diamond tab's last, 6480): unpaid, the shield lifts
        // and nothing is credited; with the test's paid switch the server credits it, doubled as the
        // pack's first purchase, the diamonds show and the pack's badge turns to its later extra; the same
        // order code a second time is refused.
        [Fact]
        public void ADiamondPackIsUnpaidThenPaidOnceForItsOrder()
        {
            using TestServer server = new TestServer();
            string start = ToMainMenu(server, out Account p);
            string buy = "click ShopItem(Clone)/Button-Buy\nwait 2\nshow\n";
            var screens = UnpaidThenPaid(server, p, 6, start + "click Button-AddDiamond\nwait 2\n" + buy, buy + buy);
            Assert.Matches("UIRootHttp\n(\\[GUI\\].*\n)*$", screens[0].Replace("\r", ""));
            Assert.Contains("Text-Diamond \"100\"", screens[0]);
            Assert.Contains("Text-Diamond \"13060\"", screens[1]);
            Assert.Contains("Text-DiamondNum \"1288\"", screens[1]);
            Assert.Matches("UIRootHttp\n(\\[GUI\\].*\n)*$", screens[2].Replace("\r", ""));
            Assert.Contains("Text-Diamond \"13060\"", screens[2]);
            Assert.Equal(13060, server.Players.Locked(() => p.Diamond));
        }

        // The verification's rules: an unknown order, another player's and one already credited are
        // refused with nothing changed; the one-yuan box is a medium box and sets 1yg in gamedata/info;
        // a pack's second purchase gets its smaller extra, not the first purchase's double.
        [Fact]
        public void AnOrderIsCreditedOnceToThePlayerWhoPaidIt()
        {
            using TestServer server = new TestServer();
            Account p = server.AddAccount("pilot_one", "abc123", "老玩家"), other = server.AddAccount("pilot_two", "abc123", "新玩家");
            var (box, pack, pack2, others) = server.Players.Locked(() =>
            {
                p.Token = "t1";
                return (server.Players.PaidOrder(p, 0), server.Players.PaidOrder(p, 1), server.Players.PaidOrder(p, 1), server.Players.PaidOrder(other, 1));
            });
            using HttpClient http = new HttpClient { BaseAddress = new Uri("http://127.0.0.1:" + server.Settings.BoundPort) };
            http.DefaultRequestHeaders.Add("Authorization", "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("t1:unused")));
            JsonElement Buy(string code)
            {
                string args = JsonSerializer.Serialize(new Dictionary<string, object> { { "code", code }, { "channel", "88095" }, { "price", 1.0 } });
                string body = JsonSerializer.Serialize(new Dictionary<string, object> { { "dataMode", 2 }, { "data", Utils.Encrypt(args, (int)DataMode.ENCRYPT) } });
                HttpResponseMessage r = http.PostAsync("/api/player/offer/purchase/android/alipay", new StringContent(body, Encoding.UTF8, "application/json")).Result;
                return JsonDocument.Parse(r.Content.ReadAsStringAsync().Result).RootElement;
            }

            Assert.Equal(708, Buy("KF0000").GetProperty("code").GetInt32());
            Assert.Equal(708, Buy(others).GetProperty("code").GetInt32());
            JsonElement first = Buy(box);
            Assert.Equal(704, first.GetProperty("code").GetInt32());
            Assert.True(first.GetProperty("data").GetProperty("isfp").GetBoolean());
            Assert.Equal(708, Buy(box).GetProperty("code").GetInt32());
            Assert.Equal(220, Buy(pack).GetProperty("data").GetProperty("diamond").GetInt32());
            JsonElement again = Buy(pack2).GetProperty("data");
            Assert.Equal((286, false), (again.GetProperty("diamond").GetInt32(), again.GetProperty("isfp").GetBoolean()));
            JsonElement info = JsonDocument.Parse(http.GetStringAsync("/api/player/gamedata/info").Result).RootElement.GetProperty("data");
            Assert.Equal((true, true, false), (info.GetProperty("1yg").GetBoolean(), info.GetProperty("b60d").GetBoolean(), info.GetProperty("b300d").GetBoolean()));
            Assert.Equal((2, 286, 100), server.Players.Locked(() => (p.Treasures[2], p.Diamond, other.Diamond)));
        }
    }
}
