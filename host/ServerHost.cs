// Starts the game server stand-in (stubs/GameServer) on this machine and maps the fixed addresses that
// the code names onto it, unless BELVIRIA_HOST_MAP already says otherwise.
using System;
using System.IO;
using UnityEngine;

namespace BelviriaHost
{
    public static class ServerHost
    {
        static GameServer.Server server;

        public static void Start()
        {
            int port = GameServer.Server.PortFromSetting;
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("BELVIRIA_HOST_MAP")))
                Environment.SetEnvironmentVariable("BELVIRIA_HOST_MAP",
                    "203.0.113.10=127.0.0.1:" + port + ";203.0.113.12=127.0.0.1:" + port);
            Stop();
            server = new GameServer.Server(Path.Combine(Application.persistentDataPath, "GameServer"));
            server.Start(port);
        }

        public static void Stop()
        {
            if (server != null) server.Stop();
            server = null;
        }
    }
}
