using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Linq;
using System.Net.Sockets;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

[assembly: CollectionBehavior(DisableTestParallelization = true)]
// the classes share one game: they run in name order, the same on every run
[assembly: TestCollectionOrderer("TestGame+ByName", "Game.Tests")]

/// <summary>One game per test run, booted by the player's own start against the server stand-in on a free port.</summary>
public static class TestGame
{
    static Process server;

    public class ByName : ITestCollectionOrderer
    {
        public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> collections) { return collections.OrderBy(c => c.DisplayName, StringComparer.Ordinal); }
    }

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

        DataDir = Path.Combine(dir, "data");
        ServerUrl = "http://127.0.0.1:" + port;
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", ServerUrl);
        Assert.True(Player.Program.Start());
        Engine.RunFrames(frames);
    }

    static bool Listening(int port)
    {
        try { using (new TcpClient("127.0.0.1", port)) return true; } catch (SocketException) { return false; }
    }

    /// <summary>The booted game's data folder and server stand-in address.</summary>
    public static string DataDir { get; private set; }
    public static string ServerUrl { get; private set; }

    /// <summary>The scene the game shows now.</summary>
    public static string Scene()
    {
        var s = Core.Base.CachedMonoSingleton<SceneManager>.instance.getNowScene();
        return s == null ? null : s.mSceneName;
    }

    /// <summary>Taps the named object (or the one showing that text), then runs frames; false if nothing took the tap.</summary>
    public static bool Tap(string name, int frames = 60)
    {
        bool taken = Engine.Tap(name);
        Engine.RunFrames(frames);
        return taken;
    }

    /// <summary>The name the first run types (after an empty one, refused).</summary>
    public const string LastName = "山田", FirstName = "花子";
    /// <summary>What the first run met, in order: the scenes, and the screen after the empty name.</summary>
    public static readonly List<string> FirstRun = new List<string>();

    /// <summary>Boots the game and takes the new player through the first run to My Page as the README's lines do:
    /// title, registration, prologue, first outfit, prologue, character choice with its name entry, first episode.
    /// Later calls bring the player back to My Page.</summary>
    public static void AtMyPage()
    {
        Boot();
        if (FirstRun.Count > 0)
        {
            Assert.True(FirstRun[FirstRun.Count - 1] == "02_MyPage", "the first run stopped early");
            // back to My Page as the global menu's button goes there
            if (Scene() == "02_MyPage") return;
            AppManager.instance.menu_btn_mypage();
            Assert.True(RunUntil(() => Scene() == "02_MyPage"));
            Engine.RunFrames(300);
            return;
        }
        Step("01_Title", () => { });
        Step("04_Story", () => Engine.Call("TitleScene.Next"));
        Step("18_PrologFitting", () => Tap("skip"));
        Step("04_Story", () => { foreach (var b in new[] { "1001", "1101", "1301", "1201", "BtnOk" }) Tap(b); });
        Step("20_SelectChara", () => Tap("skip"));
        Tap("Chara3", 120);
        Tap("CharaButton", 120);
        Engine.Type("LastNameInput", "");
        Engine.Type("FirstNameInput", "");
        Tap("さっそく恋をする");
        FirstRun.Add(Engine.ScreenText());
        Tap("閉じる");
        Tap("CharaButton", 120);
        Engine.Type("LastNameInput", LastName);
        Engine.Type("FirstNameInput", FirstName);
        Step("04_Story", () => Tap("さっそく恋をする"));
        Tap("skip");
        Assert.True(RunUntil(() => Engine.ScreenText().Contains("そうです")));
        Tap("そうです");
        Tap("select_ok");
        Step("04_StoryResult", () => Tap("skip"));
        Assert.True(RunUntil(() => Engine.ScreenText().Contains("マイページに戻る")));
        Tap("OK");
        Step("02_MyPage", () => Tap("マイページに戻る"));
        foreach (var b in new[] { "閉じる", "BtnOk" })
        {
            Assert.True(RunUntil(() => Engine.ScreenText().Contains(b)), b);
            Tap(b, 300);
        }
    }

    static void Step(string scene, Action act)
    {
        act();
        Assert.True(RunUntil(() => Scene() == scene), "expected " + scene + ", at " + Scene());
        FirstRun.Add(scene);
        Engine.RunFrames(300);
    }

    /// <summary>A second start of the player, as a process, with a copy of the game's data folder: runs the typed lines,
    /// gives what it printed, then the game's log (the error stream). newPlayer: with a new data folder instead.</summary>
    public static string SecondStart(string lines, bool newPlayer = false)
    {
        string data = DataDir + "-" + Guid.NewGuid().ToString("N");
        foreach (var f in newPlayer ? new string[0] : Directory.GetFiles(DataDir, "*", SearchOption.AllDirectories))
        {
            string to = data + f.Substring(DataDir.Length);
            Directory.CreateDirectory(Path.GetDirectoryName(to));
            File.Copy(f, to);
        }
        string config = new DirectoryInfo(AppContext.BaseDirectory).Parent.Name;
        var info = new ProcessStartInfo("dotnet", Path.Combine(Root, "Player/bin", config, "net10.0/Player.dll"))
        { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = Root };
        info.Environment["GAME_DATA_DIR"] = data;
        info.Environment["GAME_SERVER_URL"] = ServerUrl;
        using (var player = Process.Start(info))
        {
            var log = new System.Text.StringBuilder();
            player.ErrorDataReceived += (o, e) => { lock (log) log.AppendLine(e.Data); };
            player.BeginErrorReadLine();
            player.StandardInput.Write(lines);
            player.StandardInput.Close();
            string output = player.StandardOutput.ReadToEnd();
            player.WaitForExit(120000);
            lock (log) return output + log;
        }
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
