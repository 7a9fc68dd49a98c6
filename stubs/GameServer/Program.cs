// The stand-in for the game's servers: one plain ASP.NET Core program on 127.0.0.1 that answers
// as the gateway, the CDN and the HTTP game server, keeping players in memory. The client's fixed
// hosts reach it through the standard HTTP_PROXY setting (it answers a request by its path,
// whatever host it names). Settings:
//   --port N                 the port (default 5200; 0 picks a free one)
//   --client-version V       the client version the server accepts (default 1.2.0)
//   --maintenance TEXT       the gateway reports maintenance with this text
//   --closed TEXT            the server is closed: the version check answers 910, the CDN file says TEXT
//   --photon-host ADDRESS    the loopback address of the Photon side, on ports 5055 and 4530 (default 127.0.0.1)
//   --root USERNAME          an account the game treats as root (its connection overlay); may repeat
using System;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace GameServer
{
    public sealed class ServerOptions
    {
        public int Port = 5200;
        public string ClientVersion = "1.2.0";
        public string UpdateUrl = "http://127.0.0.1/download/kf.apk";
        public string Maintenance;
        public string Closed;
        public string PhotonHost = "127.0.0.1";
        public readonly System.Collections.Generic.HashSet<string> RootAccounts = new System.Collections.Generic.HashSet<string>();
        public RoomSettings Room = new RoomSettings();
        public string DataDir = Path.Combine(AppContext.BaseDirectory, "data");
        public string WorkDir = Path.Combine(Path.GetTempPath(), "kf-gameserver-" + Environment.ProcessId + "-" + Guid.NewGuid().ToString("N").Substring(0, 8));
        /// <summary>The port the server listens on once started.</summary>
        public int BoundPort;

        public static ServerOptions Parse(string[] args)
        {
            ServerOptions s = new ServerOptions();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port": s.Port = int.Parse(args[i + 1]); break;
                    case "--client-version": s.ClientVersion = args[i + 1]; break;
                    case "--maintenance": s.Maintenance = args[i + 1]; break;
                    case "--closed": s.Closed = args[i + 1]; break;
                    case "--photon-host": s.PhotonHost = args[i + 1]; break;
                    case "--root": s.RootAccounts.Add(args[i + 1]); break;
                    default: throw new ArgumentException("unknown setting " + args[i]);
                }
            }
            if (args.Length % 2 != 0) throw new ArgumentException("a setting needs a value: " + args[args.Length - 1]);
            return s;
        }
    }

    public static class Program
    {
        /// <summary>The game's fixed Photon ports: 5055 (its UDP setting) and 4530 (TCP).</summary>
        public const int PhotonUdpPort = 5055, PhotonTcpPort = 4530;

        public static void Main(string[] args)
        {
            WebApplication app = Start(ServerOptions.Parse(args));
            Console.WriteLine("Game server stand-in on http://127.0.0.1:" + app.Services.GetRequiredService<ServerOptions>().BoundPort);
            app.WaitForShutdown();
        }

        /// <summary>Builds the data files, starts listening and returns the running server.</summary>
        public static WebApplication Start(ServerOptions settings)
        {
            GameData data = new GameData(settings.DataDir, settings.WorkDir);
            // No watch on the settings files: a test process starts many servers, and each watch holds one of the system's few inotify instances.
            WebApplicationBuilder builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory, Args = new[] { "--hostBuilder:reloadConfigOnChange=false" } });
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls("http://127.0.0.1:" + settings.Port, "http://" + settings.PhotonHost + ":" + PhotonUdpPort, "http://" + settings.PhotonHost + ":" + PhotonTcpPort);
            builder.Services.AddSingleton(settings);
            builder.Services.AddSingleton(new AccountStore(data));
            WebApplication app = builder.Build();
            AccountStore accounts = app.Services.GetRequiredService<AccountStore>();
            GameTables tables = data.Tables;
            PhotonServer photon = null;
            photon = new PhotonServer(room => new RoomLogic(room, photon, accounts, settings.Room, tables), settings.Room);
            app.UseWebSockets();
            app.Use(async (ctx, next) =>
            {
                int port = ctx.Connection.LocalPort;
                if ((port == PhotonUdpPort || port == PhotonTcpPort) && ctx.WebSockets.IsWebSocketRequest)
                    await photon.Serve(await ctx.WebSockets.AcceptWebSocketAsync());
                else await next(ctx);
            });
            Api.Map(app, settings, data, accounts);
            app.Start();
            string url = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First(a => a.StartsWith("http://127.0.0.1:") && !a.EndsWith(":" + PhotonUdpPort) && !a.EndsWith(":" + PhotonTcpPort));
            settings.BoundPort = new Uri(url).Port;
            return app;
        }
    }
}
