using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One game per test run, booted by the player's own start against the server stand-in on a free port.</summary>
public static class TestGame
{
    static Process server;

    public static string Root
    {
        get
        {
            var d = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(d.FullName, "Game.csproj"))) d = d.Parent;
            return d.FullName;
        }
    }

    /// <summary>Starts the server stand-in (once) and boots the game; frames: how long to run after the boot.</summary>
    public static void Boot(int frames = 600)
    {
        if (server != null) return;
        string dir = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        string config = new DirectoryInfo(AppContext.BaseDirectory).Parent.Name;
        var info = new ProcessStartInfo("dotnet", Path.Combine(Root, "stubs/GameServer/bin", config, "net10.0/GameServer.dll") + " --urls http://127.0.0.1:" + port)
        { UseShellExecute = false, RedirectStandardOutput = true };
        info.Environment["GAMESERVER_DB"] = Path.Combine(dir, "server.db");
        server = Process.Start(info);
        server.OutputDataReceived += (s, e) => { };
        server.BeginOutputReadLine();
        AppDomain.CurrentDomain.ProcessExit += (s, e) => { if (!server.HasExited) server.Kill(); };
        for (int i = 0; i < 100 && !Listening(port); i++) System.Threading.Thread.Sleep(100);

        Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(dir, "data"));
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port);
        Assert.True(Player.Program.Start());
        Engine.RunFrames(frames);
    }

    static bool Listening(int port)
    {
        try { using (new TcpClient("127.0.0.1", port)) return true; } catch (SocketException) { return false; }
    }

    /// <summary>Runs frames until the condition holds (false if it never does).</summary>
    public static bool RunUntil(Func<bool> condition, int maxFrames = 3000)
    {
        for (int i = 0; i < maxFrames; i++)
        {
            if (condition()) return true;
            Engine.RunFrames(1);
        }
        return condition();
    }
}
