using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using GameServer;
using MelmeLix;
using UnityEngine;
using Xunit;

// The engine, the Lua env and the servers' ports are shared: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game as the start program does, on a fresh data folder, and captures what it prints.
/// </summary>
public static class Game
{
    public static readonly string Assets = FindAssets();
    public static string Data;

    private static string FindAssets()
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!Directory.Exists(Path.Combine(dir.FullName, "Assets", "StreamingAssets")))
        {
            dir = dir.Parent;
        }
        return Path.Combine(dir.FullName, "Assets");
    }

    /// <summary>
    /// Boots with the start program's options and feeds it the lines; returns what it printed.
    /// keepData starts again on the last run's data, as a second start on the phone.
    /// </summary>
    public static string Start(string[] args, string[] lines, bool keepData = false)
    {
        var input = new BlockingCollection<string>();
        foreach (var line in lines)
        {
            input.Add(line);
        }
        input.CompleteAdding();
        return Start(args, input, keepData);
    }

    public static string Start(string[] args, BlockingCollection<string> input, bool keepData = false)
    {
        Engine.Reset();
        if (!keepData || Data == null)
        {
            Data = Path.Combine(Path.GetTempPath(), "xxzzmj-test-" + Guid.NewGuid().ToString("N"));
        }
        GameConfig.EnablePatch = true;
        Application.platform = RuntimePlatform.Android;
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        AndroidJavaObject.Calls.Clear();
        Program.Configure(args.Concat(new[] { "--assets", Assets, "--data", Data }).ToArray());
        return Capture(() => Program.Run(input));
    }

    /// <summary>
    /// Boots without patching to LogInScene, so the game's Lua env is up.
    /// </summary>
    public static void Boot()
    {
        Start(new[] { "--no-patch" }, new string[0]);
    }

    /// <summary>
    /// Runs Lua in the game's env as the start's console does; returns what it printed.
    /// </summary>
    public static string Lua(string code)
    {
        return Capture(() =>
        {
            XLuaManager.Instance.SafeDoString(code);
            Engine.Settle();
        });
    }

    public static string Capture(Action action)
    {
        var old = Console.Out;
        var writer = new StringWriter();
        Console.SetOut(writer);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(old);
        }
        return writer.ToString();
    }

    /// <summary>
    /// The game-server stand-in serving the release folder.
    /// </summary>
    public static Server Serve(string release, int minimumVer = 0, int permissionsVer = 0)
    {
        var server = new Server(new ServerOptions
        {
            Release = release,
            MinimumVer = minimumVer,
            PermissionsVer = permissionsVer,
            Uploads = Path.Combine(Path.GetTempPath(), "xxzzmj-uploads-" + Guid.NewGuid().ToString("N"))
        });
        server.Start();
        return server;
    }
}
