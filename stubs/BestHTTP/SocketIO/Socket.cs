// Stand-in for BestHTTP.SocketIO.Socket: one namespace, handed on to one SocketIOClient connection
// (socket.io v4 over WebSocket), opened when the manager first hands the namespace out. Emits go
// out in order once the connection is up (waiting up to 10 s for it when it is down). Incoming
// events' JSON arguments become the plain types BestHTTP gives (Dictionary<string,object>,
// List<object>, string, double, bool, null), and every handler and ack callback runs on the main
// thread through StandIn.Engine.Post. The socket raises "connect" and "disconnect" as its link
// comes and goes, "reconnect" (before "connect") when it comes back, and "error" with the message
// text when it fails.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using BestHTTP.SocketIO.Events;
using SocketIOClient;
using SocketIOClient.Common;
using UnityEngine;

namespace BestHTTP.SocketIO
{
    public sealed class Socket
    {
        readonly SocketIOClient.SocketIO m_Client;
        readonly Dictionary<string, List<SocketIOCallback>> m_Handlers = new Dictionary<string, List<SocketIOCallback>>();
        readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
        readonly object m_Lock = new object();
        Task m_Tail = Task.CompletedTask;
        volatile bool m_Closed;
        bool m_WasOpen;

        public string Namespace { get; private set; }
        public bool IsOpen { get; private set; }

        internal Socket(SocketManager manager, string nsp)
        {
            Namespace = nsp;
            SocketIOOptions options = new SocketIOOptions
            {
                EIO = EngineIO.V4,
                Transport = TransportProtocol.WebSocket,
                Path = manager.Path,
                Query = new NameValueCollection { { "manager", manager.Id } },
            };
            m_Client = new SocketIOClient.SocketIO(new Uri(manager.ServerUri, nsp.Substring(1)), options, null);
            m_Client.OnAny((name, context) =>
            {
                string payload = context.RawText;
                List<object> args = Parse(payload);
                if (args.Count > 0) args.RemoveAt(0); // the event name
                OnMainThread(name, payload, args.ToArray());
                return Task.CompletedTask;
            });
            m_Client.OnConnected += (s, e) => StandIn.Engine.Post(() =>
            {
                if (m_Closed) return;
                bool again = m_WasOpen;
                IsOpen = m_WasOpen = true;
                if (again) Raise("reconnect", "[]");
                Raise("connect", "[]");
            });
            m_Client.OnDisconnected += (s, reason) => StandIn.Engine.Post(() =>
            {
                if (m_Closed) return;
                IsOpen = false;
                Raise("disconnect", "[]");
            });
            m_Client.OnError += (s, error) => OnMainThread("error", "[]", error);
        }

        public void On(string eventName, SocketIOCallback callback)
        {
            if (!m_Handlers.TryGetValue(eventName, out List<SocketIOCallback> list))
                m_Handlers.Add(eventName, list = new List<SocketIOCallback>());
            list.Add(callback);
        }

        public Socket Emit(string eventName, params object[] args)
        {
            SocketIOAckCallback ack = null;
            List<object> data = new List<object>();
            foreach (object a in args ?? new object[0])
                if (ack == null && a is SocketIOAckCallback cb) ack = cb; else data.Add(a);
            return Emit(eventName, ack, data.ToArray());
        }

        public Socket Emit(string eventName, SocketIOAckCallback callback, params object[] args)
        {
            object[] data = args ?? new object[0];
            Func<SocketIOClient.Common.Messages.IDataMessage, Task> ack = null;
            if (callback != null)
                ack = message =>
                {
                    object[] reply = Parse(message.RawText).ToArray();
                    Packet packet = new Packet(Namespace, eventName, message.RawText);
                    StandIn.Engine.Post(() => { if (!m_Closed) Invoke(() => callback(this, packet, reply)); });
                    return Task.CompletedTask;
                };
            Then(async () =>
            {
                // The namespaces reconnect each on its own link: wait for this one if it is down.
                for (int i = 0; i < 100 && !m_Client.Connected; i++) await Task.Delay(100, m_Cancel.Token);
                if (ack == null) await m_Client.EmitAsync(eventName, data, m_Cancel.Token);
                else await m_Client.EmitAsync(eventName, data, ack, m_Cancel.Token);
            });
            return this;
        }

        internal void Open() => Then(() => m_Client.ConnectAsync(m_Cancel.Token));

        internal void Close()
        {
            lock (m_Lock)
            {
                if (m_Closed) return;
                m_Closed = true;
                IsOpen = false;
                m_Cancel.Cancel();
                m_Tail = m_Tail.ContinueWith(async _ =>
                {
                    try
                    {
                        if (m_Client.Connected) await m_Client.DisconnectAsync();
                        m_Client.Dispose();
                    }
                    catch (Exception) { }
                }).Unwrap();
            }
        }

        // Runs the step after the ones before it; a failure is raised as "error".
        void Then(Func<Task> step)
        {
            lock (m_Lock)
            {
                if (m_Closed) return;
                m_Tail = m_Tail.ContinueWith(async _ =>
                {
                    if (m_Closed) return;
                    try { await step(); }
                    catch (Exception e) { if (!m_Closed) OnMainThread("error", "[]", Namespace + ": " + e.Message); }
                }).Unwrap();
            }
        }

        void OnMainThread(string eventName, string payload, params object[] args) =>
            StandIn.Engine.Post(() => { if (!m_Closed) Raise(eventName, payload, args); });

        void Raise(string eventName, string payload, params object[] args)
        {
            if (!m_Handlers.TryGetValue(eventName, out List<SocketIOCallback> list)) return;
            Packet packet = new Packet(Namespace, eventName, payload);
            foreach (SocketIOCallback callback in list.ToArray()) Invoke(() => callback(this, packet, args));
        }

        // A handler's exception is logged and the next handler still runs, as in BestHTTP.
        static void Invoke(Action call)
        {
            try { call(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        // A JSON array as text (SocketIOClient's RawText) to a list of plain values.
        static List<object> Parse(string json)
        {
            if (string.IsNullOrEmpty(json)) return new List<object>();
            using (JsonDocument doc = JsonDocument.Parse(json))
                return Plain(doc.RootElement) as List<object> ?? new List<object>();
        }

        static object Plain(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    Dictionary<string, object> obj = new Dictionary<string, object>();
                    foreach (JsonProperty p in e.EnumerateObject()) obj[p.Name] = Plain(p.Value);
                    return obj;
                case JsonValueKind.Array:
                    List<object> list = new List<object>();
                    foreach (JsonElement item in e.EnumerateArray()) list.Add(Plain(item));
                    return list;
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }
    }
}
