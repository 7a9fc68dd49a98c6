using System;
using System.Collections.Generic;
using System.IO;
using GameServer;
using Microsoft.AspNetCore.Builder;

namespace Game.Tests
{
    /// <summary>The servers' stand-in, run in the test on a port of its own.</summary>
    public sealed class TestServer : IDisposable
    {
        readonly WebApplication m_App;
        public ServerOptions Settings { get; private set; }

        static readonly Random s_Random = new Random();

        public TestServer(Action<ServerOptions> configure = null)
        {
            // The game's Photon ports are fixed: each server gets a loopback address of its own, another one where that is
            // taken (by a test run beside this one).
            for (int attempt = 1; ; attempt++)
            {
                lock (s_Random) Settings = new ServerOptions { Port = 0, PhotonHost = "127." + s_Random.Next(20, 250) + "." + s_Random.Next(256) + "." + s_Random.Next(2, 255) };
                configure?.Invoke(Settings);
                try { m_App = Program.Start(Settings); return; }
                catch (IOException) when (attempt < 5) { try { Directory.Delete(Settings.WorkDir, true); } catch (IOException) { } }
            }
        }

        /// <summary>The game's fixed hosts reach the server through the proxy setting; 127.0.0.1 directly.</summary>
        public Dictionary<string, string> Environment => new Dictionary<string, string>
        {
            { "HTTP_PROXY", "http://127.0.0.1:" + Settings.BoundPort },
            { "NO_PROXY", "127.0.0.1,localhost" },
        };

        public void Start(GameProcess game) => game.Start(Environment);

        public AccountStore Players => m_App.Services.GetService(typeof(AccountStore)) as AccountStore;

        /// <summary>An account the server already holds, as one signed up and named earlier.</summary>
        public Account AddAccount(string username, string password, string nickname, string phone = "")
            => Players.Locked(() => { Account p = Players.Create(username, password, null); p.Nickname = nickname; p.Phone = phone; return p; });

        public void Dispose()
        {
            m_App.StopAsync().Wait();
            m_App.DisposeAsync().AsTask().Wait();
            try { Directory.Delete(Settings.WorkDir, true); } catch (IOException) { }
        }
    }
}
