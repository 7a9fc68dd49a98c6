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
        public ServerOptions Settings { get; }

        public TestServer(Action<ServerOptions> configure = null)
        {
            Settings = new ServerOptions { Port = 0 };
            configure?.Invoke(Settings);
            m_App = Program.Start(Settings);
        }

        /// <summary>The game's fixed hosts reach the server through the proxy setting; 127.0.0.1 directly.</summary>
        public Dictionary<string, string> Environment => new Dictionary<string, string>
        {
            { "HTTP_PROXY", "http://127.0.0.1:" + Settings.BoundPort },
            { "NO_PROXY", "127.0.0.1,localhost" },
        };

        public string Run(GameProcess game, string script) => game.Run(script, Environment);
        public void Start(GameProcess game) => game.Start(Environment);

        public AccountStore Players => m_App.Services.GetService(typeof(AccountStore)) as AccountStore;

        /// <summary>An account the server already holds, as one signed up and named earlier.</summary>
        public Account AddAccount(string username, string password, string nickname, string phone = "")
            => Players.Locked(() => { Account p = Players.Create(username, password, null); p.Nickname = nickname; p.Phone = phone; return p; });

        public void Dispose()
        {
            m_App.StopAsync().Wait();
            try { Directory.Delete(Settings.WorkDir, true); } catch (IOException) { }
        }
    }
}
