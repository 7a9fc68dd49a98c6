// Stand-in for BestHTTP.SocketIO.SocketManager. BestHTTP multiplexes every namespace over one
// Engine.IO link; here each namespace is its own SocketIOClient connection (see Socket.cs), made on
// first use. The Uri is BestHTTP's form, http://host:port/socket.io/: its path becomes the
// client's Path option and the namespace is appended to the server base. Because the namespaces no
// longer share a link, every connection of one manager carries the same query parameter
// "manager=<id>", so that the server can tell which "/" connection a "/login" login belongs to.
using System;
using System.Collections.Generic;

namespace BestHTTP.SocketIO
{
    public sealed class SocketManager
    {
        readonly Dictionary<string, Socket> m_Sockets = new Dictionary<string, Socket>();

        internal Uri ServerUri { get; private set; }
        internal string Path { get; private set; }
        internal string Id { get; private set; }
        internal bool IsClosed { get; private set; }

        /// <summary>The root namespace "/", where the server's pushes arrive.</summary>
        public Socket Socket => GetSocket("/");

        public SocketManager(Uri uri)
        {
            ServerUri = new Uri(uri.GetLeftPart(UriPartial.Authority) + "/");
            string path = uri.AbsolutePath.TrimEnd('/');
            Path = path.Length == 0 ? "/socket.io" : path;
            Id = Guid.NewGuid().ToString("N");
            GetSocket("/"); // BestHTTP opens the manager and its root namespace at once
        }

        public Socket GetSocket(string nsp)
        {
            if (string.IsNullOrEmpty(nsp)) nsp = "/";
            if (nsp[0] != '/') nsp = "/" + nsp;
            lock (m_Sockets)
            {
                if (!m_Sockets.TryGetValue(nsp, out Socket socket))
                {
                    socket = new Socket(this, nsp);
                    m_Sockets.Add(nsp, socket);
                    if (IsClosed) socket.Close(); else socket.Open();
                }
                return socket;
            }
        }

        public void Close()
        {
            lock (m_Sockets)
            {
                IsClosed = true;
                foreach (Socket socket in m_Sockets.Values) socket.Close();
            }
        }
    }
}
