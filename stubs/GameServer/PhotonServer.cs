// The servers' stand-in: Photon's side. The game's PUN client (stubs/Photon) connects over
// WebSocket to the Photon address (the gateway's "sb") on port 5055, or 4530 when the game is
// told to use TCP; each message is an object[] in the shared Codec's encoding, { operation,
// arguments... }. Rooms: JoinRandomRoom on expected properties, the maximum of players and the
// SQL lobby's filter, CreateRoom with its properties, lobby properties, maximum and lobby; the
// creator is the master until it leaves, then the lowest actor left. Events, RPCs,
// instantiations, removals, view streams and property changes are handed on to the room's other
// clients, and the events to the room's logic (RoomLogic.cs).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.WebSockets;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using ExitGames.Client.Photon;

namespace GameServer
{
    /// <summary>
    /// Each WebSocket gets a peer whose messages are encoded at once and queued, then written in
    /// order by one background task, so Send never waits on the network. Serve handles every
    /// message under the server's Lock, which also guards the delayed pong, the room list and the
    /// master choice. When the socket ends, the peer leaves its room inside that lock before its
    /// queue is completed.
    /// </summary>
    public sealed class PhotonPeerConnection
    {
        readonly WebSocket m_Socket;
        readonly Channel<byte[]> m_Out = Channel.CreateUnbounded<byte[]>();
        public PhotonRoom Room;
        public int ActorNr;

        public PhotonPeerConnection(WebSocket socket)
        {
            m_Socket = socket;
            Task.Run(async () =>
            {
                try
                {
                    await foreach (byte[] data in m_Out.Reader.ReadAllAsync())
                        await m_Socket.SendAsync(new ArraySegment<byte>(data), WebSocketMessageType.Binary, true, CancellationToken.None);
                }
                catch (Exception e) when (e is WebSocketException || e is ObjectDisposedException || e is IOException) { }
            });
        }

        public void Send(params object[] message) => m_Out.Writer.TryWrite(Codec.Serialize(message));

        /// <summary>A server event: the content is a Dictionary&lt;byte, object&gt; with the payload at key 1.</summary>
        public void SendEvent(byte code, object payload) => Send("event", code, new Dictionary<byte, object> { { 1, payload } }, 0);

        public void Close() => m_Out.Writer.TryComplete();

        /// <summary>The connection lost: the socket broken off at once.</summary>
        public void Drop() => m_Socket.Abort();
    }

    public sealed class PhotonRoom
    {
        public string Name, LobbyName;
        public byte LobbyType, MaxPlayers;
        public Hashtable Props = new Hashtable();
        public string[] LobbyProps = new string[0];
        public bool Open = true;
        public readonly List<PhotonPeerConnection> Actors = new List<PhotonPeerConnection>();
        public int NextActor = 1, MasterId;
        public RoomLogic Logic;

        public IEnumerable<PhotonPeerConnection> Others(PhotonPeerConnection p) => Actors.Where(a => a != p);
    }

    public sealed class PhotonServer
    {
        const int NoMatchFound = 32760, GameIdAlreadyExists = 32766;
        public readonly object Lock = new object();
        readonly List<PhotonRoom> m_Rooms = new List<PhotonRoom>();
        readonly Stopwatch m_Clock = Stopwatch.StartNew();
        readonly Random m_Random = new Random();
        readonly Func<PhotonRoom, RoomLogic> m_NewLogic;
        int m_Peers;

        readonly RoomSettings m_Settings;

        public PhotonServer(Func<PhotonRoom, RoomLogic> newLogic, RoomSettings settings) { m_NewLogic = newLogic; m_Settings = settings; }

        /// <summary>The server's clock in milliseconds, which PhotonNetwork.time follows.</summary>
        public int Time => (int)m_Clock.ElapsedMilliseconds;

        public async Task Serve(WebSocket socket)
        {
            PhotonPeerConnection peer = new PhotonPeerConnection(socket);
            lock (Lock)
            {
                m_Peers++;
                peer.Send("welcome", Time, m_Peers, InRooms);
            }
            byte[] buffer = new byte[64 * 1024];
            try
            {
                object[] m;
                while ((m = await Codec.Receive(socket, buffer)) != null)
                    lock (Lock) Handle(peer, m);
            }
            catch (Exception e) when (e is WebSocketException || e is IOException || e is OperationCanceledException) { }
            finally
            {
                lock (Lock)
                {
                    Leave(peer);
                    m_Peers--;
                }
                peer.Close();
            }
        }

        int InRooms => m_Rooms.Sum(r => r.Actors.Count);

        void Handle(PhotonPeerConnection peer, object[] m)
        {
            PhotonRoom room = peer.Room;
            switch ((string)m[0])
            {
                case "ping":
                    if (m_Settings.PingDelay > 0) Task.Delay(m_Settings.PingDelay).ContinueWith(_ => { lock (Lock) peer.Send("pong", m[1], Time, m_Peers, InRooms); });
                    else peer.Send("pong", m[1], Time, m_Peers, InRooms);
                    break;
                case "joinRandom": JoinRandom(peer, (Hashtable)m[1], (byte)m[2], (int)m[3], (string)m[4], (byte)m[5], (string)m[6]); break;
                case "create":
                    {
                        string name = (string)m[1] ?? Guid.NewGuid().ToString();
                        if (m_Rooms.Any(r => r.Name == name)) { peer.Send("joinFailed", "create", GameIdAlreadyExists, "A game with the specified id already exist."); break; }
                        PhotonRoom created = new PhotonRoom
                        {
                            Name = name, Props = (Hashtable)m[2], LobbyProps = (string[])m[3], MaxPlayers = (byte)m[4], LobbyName = (string)m[5], LobbyType = (byte)m[6],
                        };
                        created.Logic = m_NewLogic(created);
                        m_Rooms.Add(created);
                        Join(peer, created, true);
                        break;
                    }
                case "leave":
                    Leave(peer);
                    peer.Send("left");
                    break;
                case "event":
                    if (room == null) break;
                    // Events always go to every other actor, uncached; Photon's RaiseEvent can
                    // also target the master or all actors and cache events for late joiners.
                    foreach (PhotonPeerConnection o in room.Others(peer)) o.Send("event", m[1], m[2], peer.ActorNr);
                    room.Logic.OnEvent(peer, (byte)m[1], m[2]);
                    break;
                case "rpc":
                    {
                        if (room == null) break;
                        PhotonTargets target = (PhotonTargets)(byte)m[4];
                        // Buffered targets reach only the actors present now: nothing is cached,
                        // unlike Photon, which replays buffered RPCs to actors who join later.
                        IEnumerable<PhotonPeerConnection> to = target == PhotonTargets.AllViaServer || target == PhotonTargets.AllBufferedViaServer ? room.Actors
                            : target == PhotonTargets.MasterClient ? room.Actors.Where(a => a.ActorNr == room.MasterId) : room.Others(peer);
                        foreach (PhotonPeerConnection o in to.ToList()) o.Send("rpc", m[1], m[2], m[3], peer.ActorNr);
                        break;
                    }
                case "inst":
                    // Instantiations aren't cached either, so a later joiner never hears of
                    // objects made before it, unlike Photon's room cache.
                    if (room != null) foreach (PhotonPeerConnection o in room.Others(peer)) o.Send("inst", m[1], m[2], m[3], m[4], m[5], peer.ActorNr, m[6]);
                    break;
                case "destroy":
                    if (room != null) foreach (PhotonPeerConnection o in room.Others(peer)) o.Send("destroy", m[1]);
                    break;
                case "serialize":
                    if (room != null) foreach (PhotonPeerConnection o in room.Others(peer)) o.Send("serialize", peer.ActorNr, m[1]);
                    break;
                case "props":
                    if (room == null) break;
                    foreach (KeyValuePair<object, object> kv in (Dictionary<object, object>)(Hashtable)m[1])
                    {
                        if (kv.Value == null) room.Props.Remove(kv.Key);
                        else room.Props[kv.Key] = kv.Value;
                    }
                    foreach (PhotonPeerConnection o in room.Others(peer)) o.Send("props", m[1]);
                    break;
                case "roomOpts":
                    if (room == null) break;
                    room.Open = (bool)m[1];
                    room.MaxPlayers = (byte)m[2];
                    room.LobbyProps = (string[])m[3];
                    foreach (PhotonPeerConnection o in room.Others(peer)) o.Send("roomOpts", m[1], m[2]);
                    break;
            }
        }

        /// <summary>The game modes (the client's kgmode property) always played against the AI, Explore (4) and Guide (5): their
        /// rooms take no one at random, from their creation.</summary>
        static readonly int[] AiModes = { 4, 5 };

        void JoinRandom(PhotonPeerConnection peer, Hashtable expected, byte maxPlayers, int matchmakingMode, string lobbyName, byte lobbyType, string sqlFilter)
        {
            // A MaxPlayers of 0, which Photon treats as no limit, never fits here, since no count
            // is below 0.
            List<PhotonRoom> fits = m_Rooms.Where(r => r.Open && !r.Logic.Matched && !(r.Props["kgmode"] is int mode && AiModes.Contains(mode))
                && r.Actors.Count > 0 && r.Actors.Count < r.MaxPlayers
                && (maxPlayers == 0 || r.MaxPlayers == maxPlayers) && r.LobbyName == lobbyName && r.LobbyType == lobbyType
                && ((Dictionary<object, object>)expected).All(kv => Equals(r.Props[kv.Key], kv.Value))
                && (string.IsNullOrEmpty(sqlFilter) || SqlFilter.Matches(sqlFilter, r.Props))).ToList();
            if (fits.Count == 0) { peer.Send("joinFailed", "random", NoMatchFound, "No match found"); return; }
            // MatchmakingMode: FillRoom (0) takes the oldest room, the others pick at random.
            Join(peer, matchmakingMode == 0 ? fits[0] : fits[m_Random.Next(fits.Count)], false);
        }

        void Join(PhotonPeerConnection peer, PhotonRoom room, bool created)
        {
            peer.Room = room;
            peer.ActorNr = room.NextActor++;
            room.Actors.Add(peer);
            if (created) room.MasterId = peer.ActorNr;
            peer.Send("joined", created, room.Name, room.Props, room.LobbyProps, room.MaxPlayers, room.Open, peer.ActorNr, room.MasterId, room.Actors.Select(a => a.ActorNr).ToArray());
            foreach (PhotonPeerConnection o in room.Others(peer)) o.Send("playerJoined", peer.ActorNr);
        }

        /// <summary>The peer leaves its room: the others are told, with the new master if it was the master; an empty room closes.</summary>
        void Leave(PhotonPeerConnection peer)
        {
            PhotonRoom room = peer.Room;
            if (room == null) return;
            peer.Room = null;
            room.Actors.Remove(peer);
            if (room.MasterId == peer.ActorNr) room.MasterId = room.Actors.Count > 0 ? room.Actors.Min(a => a.ActorNr) : 0;
            foreach (PhotonPeerConnection o in room.Actors) o.Send("playerLeft", peer.ActorNr, room.MasterId);
            room.Logic.OnLeave(peer);
            if (room.Actors.Count == 0)
            {
                m_Rooms.Remove(room);
                room.Logic.Stop();
            }
        }
    }

    /// <summary>The SQL lobby's filter on a room's properties: comparisons of a property with a number or text, joined by AND and OR.</summary>
    public static class SqlFilter
    {
        /// <summary>
        /// AND binds tighter than OR, and parentheses are only stripped from each clause's ends, so
        /// nesting, NOT, LIKE and IN aren't understood.
        /// </summary>
        public static bool Matches(string filter, Hashtable props)
            => Regex.Split(filter, @"\s+OR\s+", RegexOptions.IgnoreCase).Any(group =>
                Regex.Split(group, @"\s+AND\s+", RegexOptions.IgnoreCase).All(c => Compare(c.Trim().Trim('(', ')'), props)));

        static bool Compare(string clause, Hashtable props)
        {
            Match m = Regex.Match(clause, @"^(\w+)\s*(<=|>=|<>|!=|=|<|>)\s*'?([^']*?)'?$");
            if (!m.Success) return false;
            object value = props[m.Groups[1].Value];
            if (value == null) return false;
            int cmp;
            if (double.TryParse(m.Groups[3].Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double number)
                && !(value is string))
                cmp = Convert.ToDouble(value).CompareTo(number);
            else cmp = string.CompareOrdinal(value.ToString(), m.Groups[3].Value);
            switch (m.Groups[2].Value)
            {
                case "<": return cmp < 0;
                case ">": return cmp > 0;
                case "<=": return cmp <= 0;
                case ">=": return cmp >= 0;
                case "=": return cmp == 0;
                default: return cmp != 0;
            }
        }
    }
}
