// The servers' stand-in: the socket.io side, a plain subset of the socket.io v4 protocol (Engine.IO 4)
// over WebSocket at /socket.io/, as the client's SocketIOClient package speaks it: the open packet,
// ping/pong, namespace connects ("/", "/login", "/friend", "/battle"), event packets and acks. The
// client makes one connection a namespace; the connections of one game carry the same query
// parameter "manager", so a "login" on "/login" binds all of them to the player id it names. Events
// on other namespaces are handed to their handlers with the sender's player id; Push sends an event
// to the "/" connections of a player, where the game listens.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace GameServer
{
    public sealed class SocketIOServer
    {
        const int PingInterval = 25000, PingTimeout = 20000;

        sealed class Connection
        {
            public WebSocket Socket;
            public string Manager;
            public readonly HashSet<string> Namespaces = new HashSet<string>();
            public readonly SemaphoreSlim SendLock = new SemaphoreSlim(1, 1);
        }

        /// <summary>A handler of an event: the sender's player id and the event's arguments.</summary>
        public delegate void Handler(int player, JsonElement[] args);

        readonly object m_Lock = new object();
        readonly List<Connection> m_Connections = new List<Connection>();
        readonly Dictionary<string, int> m_Players = new Dictionary<string, int>();
        readonly Dictionary<string, Handler> m_Handlers = new Dictionary<string, Handler>();

        /// <summary>Called with a player id when it logs in, and when its last "/" connection closes (online false).</summary>
        public event Action<int, bool> OnlineChanged;

        /// <summary>Serves /socket.io/ (the program has turned WebSockets on).</summary>
        public void Map(WebApplication app)
        {
            app.Map("/socket.io", async (HttpContext ctx) =>
            {
                if (!ctx.WebSockets.IsWebSocketRequest || ctx.Request.Query["EIO"] != "4") { ctx.Response.StatusCode = 400; return; }
                using WebSocket ws = await ctx.WebSockets.AcceptWebSocketAsync();
                await Serve(new Connection { Socket = ws, Manager = ctx.Request.Query["manager"].ToString() });
            });
        }

        /// <summary>Handles an event sent on a namespace.</summary>
        public void On(string nsp, string eventName, Handler handler) => m_Handlers[nsp + " " + eventName] = handler;

        public bool IsOnline(int player)
        {
            lock (m_Lock) return RootsOf(player).Any();
        }

        /// <summary>Sends an event to the game of this player, on its "/" connections.</summary>
        public void Push(int player, string eventName, params object[] args)
        {
            List<Connection> to;
            lock (m_Lock) to = RootsOf(player).ToList();
            string packet = "42" + JsonSerializer.Serialize(new object[] { eventName }.Concat(args).ToArray());
            foreach (Connection c in to) _ = Send(c, packet);
        }

        IEnumerable<Connection> RootsOf(int player)
            => m_Connections.Where(c => c.Namespaces.Contains("/") && m_Players.TryGetValue(c.Manager, out int p) && p == player);

        async Task Serve(Connection c)
        {
            lock (m_Lock) m_Connections.Add(c);
            using CancellationTokenSource stop = new CancellationTokenSource();
            try
            {
                string sid = Guid.NewGuid().ToString("N");
                await Send(c, "0" + JsonSerializer.Serialize(new Dictionary<string, object>
                    { { "sid", sid }, { "upgrades", new string[0] }, { "pingInterval", PingInterval }, { "pingTimeout", PingTimeout }, { "maxPayload", 1000000 } }));
                _ = Ping(c, stop.Token);
                string text;
                while ((text = await Receive(c.Socket)) != null) await OnPacket(c, text);
            }
            catch (Exception e) when (e is WebSocketException || e is OperationCanceledException) { }
            finally
            {
                stop.Cancel();
                int player = 0;
                bool offline;
                lock (m_Lock)
                {
                    m_Connections.Remove(c);
                    offline = c.Namespaces.Contains("/") && m_Players.TryGetValue(c.Manager, out player) && !RootsOf(player).Any();
                }
                if (offline) OnlineChanged?.Invoke(player, false);
            }
        }

        async Task Ping(Connection c, CancellationToken stop)
        {
            try
            {
                while (true) { await Task.Delay(PingInterval, stop); await Send(c, "2"); }
            }
            catch (Exception e) when (e is WebSocketException || e is OperationCanceledException || e is ObjectDisposedException) { }
        }

        // An Engine.IO packet: 2 ping, 3 pong, 4 a socket.io packet (0 connect, 1 disconnect, 2 event, 3 ack).
        async Task OnPacket(Connection c, string text)
        {
            if (text == "2") { await Send(c, "3"); return; }
            if (text.Length < 2 || text[0] != '4') return;
            char type = text[1];
            string rest = text.Substring(2), nsp = "/";
            if (rest.StartsWith("/"))
            {
                int comma = rest.IndexOf(',');
                nsp = comma < 0 ? rest : rest.Substring(0, comma);
                rest = comma < 0 ? "" : rest.Substring(comma + 1);
            }
            string prefix = nsp == "/" ? "" : nsp + ",";
            switch (type)
            {
                case '0':
                    lock (m_Lock) c.Namespaces.Add(nsp);
                    await Send(c, "40" + prefix + JsonSerializer.Serialize(new Dictionary<string, string> { { "sid", Guid.NewGuid().ToString("N") } }));
                    break;
                case '1':
                    lock (m_Lock) c.Namespaces.Remove(nsp);
                    break;
                case '2':
                    int bracket = rest.IndexOf('[');
                    if (bracket < 0) return;
                    string ack = rest.Substring(0, bracket);
                    JsonElement[] items;
                    try { items = JsonDocument.Parse(rest.Substring(bracket)).RootElement.EnumerateArray().ToArray(); }
                    catch (JsonException) { return; }
                    if (items.Length == 0 || items[0].ValueKind != JsonValueKind.String) return;
                    OnEvent(c, nsp, items[0].GetString(), items.Skip(1).ToArray());
                    if (ack.Length > 0) await Send(c, "43" + prefix + ack + "[]");
                    break;
            }
        }

        void OnEvent(Connection c, string nsp, string eventName, JsonElement[] args)
        {
            if (nsp == "/login" && eventName == "login")
            {
                if (args.Length == 0 || !args[0].TryGetInt32(out int id)) return;
                lock (m_Lock) m_Players[c.Manager] = id;
                OnlineChanged?.Invoke(id, true);
                return;
            }
            int player;
            lock (m_Lock) if (!m_Players.TryGetValue(c.Manager, out player)) return;
            if (m_Handlers.TryGetValue(nsp + " " + eventName, out Handler handler)) handler(player, args);
        }

        static async Task<string> Receive(WebSocket ws)
        {
            byte[] buffer = new byte[8192];
            using System.IO.MemoryStream message = new System.IO.MemoryStream();
            while (true)
            {
                WebSocketReceiveResult r = await ws.ReceiveAsync(buffer, CancellationToken.None);
                if (r.MessageType == WebSocketMessageType.Close) return null;
                message.Write(buffer, 0, r.Count);
                if (r.EndOfMessage) return r.MessageType == WebSocketMessageType.Text ? Encoding.UTF8.GetString(message.ToArray()) : "";
            }
        }

        static async Task Send(Connection c, string text)
        {
            await c.SendLock.WaitAsync();
            try
            {
                if (c.Socket.State == WebSocketState.Open)
                    await c.Socket.SendAsync(Encoding.UTF8.GetBytes(text), WebSocketMessageType.Text, true, CancellationToken.None);
            }
            catch (Exception e) when (e is WebSocketException || e is ObjectDisposedException) { }
            finally { c.SendLock.Release(); }
        }
    }
}
