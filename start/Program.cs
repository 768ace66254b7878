using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using MelmeLix;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start program: does the engine's part of booting the game as a phone would. It creates the first
/// scene's Patch, runs frames and prints what the screen shows. A typed line equal to a shown button's label
/// presses it; after LogInScene each line is Lua run in the game's Lua env.
/// </summary>
public static class Program
{
    private static readonly Dictionary<Component, string> shown = new Dictionary<Component, string>();

    public static int Main(string[] args)
    {
        Configure(args);
        var input = new BlockingCollection<string>();
        var reader = new Thread(() =>
        {
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                input.Add(line);
            }
            input.CompleteAdding();
        }) { IsBackground = true };
        reader.Start();
        Run(input);
        return 0;
    }

    /// <summary>
    /// Options: --no-patch, --data DIR (persistentDataPath), --assets DIR, --platform NAME, --offline, --mobile-data.
    /// </summary>
    public static void Configure(string[] args)
    {
        string assets = FindAssets();
        string data = Path.Combine(Path.GetTempPath(), "xxzzmj");
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "--no-patch": GameConfig.EnablePatch = false; break;
                case "--data": data = Path.GetFullPath(args[++i]); break;
                case "--assets": assets = Path.GetFullPath(args[++i]); break;
                case "--platform": Application.platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[++i]); break;
                case "--offline": Application.internetReachability = NetworkReachability.NotReachable; break;
                case "--mobile-data": Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork; break;
                default: throw new ArgumentException("unknown option " + args[i]);
            }
        }
        Application.dataPath = assets;
        Application.streamingAssetsPath = Path.Combine(assets, "StreamingAssets");
        Application.persistentDataPath = data;
        Application.temporaryCachePath = Path.Combine(data, "cache");
        Directory.CreateDirectory(Application.temporaryCachePath);
        if (!NetworkSettings.HostMap.ContainsKey("api.weixin.qq.com"))
        {
            NetworkSettings.HostMap["api.weixin.qq.com"] = "http://" + GameConfig.Uri + ":8081";
        }
    }

    private static string FindAssets()
    {
        for (var dir = new DirectoryInfo(Directory.GetCurrentDirectory()); dir != null; dir = dir.Parent)
        {
            if (Directory.Exists(Path.Combine(dir.FullName, "Assets", "StreamingAssets")))
            {
                return Path.Combine(dir.FullName, "Assets");
            }
        }
        return Path.GetFullPath("Assets");
    }

    /// <summary>
    /// Boots the game and plays the input until it ends or the game quits. A line waits until it is a shown
    /// button's label or LogInScene has loaded; a line that matches no shown button is dropped.
    /// </summary>
    public static void Run(BlockingCollection<string> input)
    {
        new GameObject("Patch").AddComponent<Patch>();
        string pending = null;
        int idleFrames = 0;
        while (!Engine.QuitRequested)
        {
            Engine.Step();
            PrintScreen();
            if (pending != null || input.TryTake(out pending, 2))
            {
                idleFrames = 0;
                if (Press(pending) || RunLua(pending))
                {
                    pending = null;
                }
                else if (VisibleButtons().Count > 0)
                {
                    Console.WriteLine("> no button " + pending);
                    pending = null;
                }
            }
            else if (input.IsCompleted && !Engine.Busy &&
                (InLogInScene || VisibleButtons().Count > 0 || ++idleFrames > 3000))
            {
                break;
            }
        }
    }

    private static bool InLogInScene
    {
        get { return SceneManager.GetActiveScene().name == "LogInScene"; }
    }

    private static bool RunLua(string line)
    {
        if (!InLogInScene)
        {
            return false;
        }
        XLuaManager.Instance.SafeDoString(line);
        Engine.Settle();
        PrintScreen();
        return true;
    }

    private static bool Press(string label)
    {
        foreach (var button in VisibleButtons())
        {
            if (button.GetComponentInChildren<Text>().text == label)
            {
                Console.WriteLine("> press " + label);
                button.onClick.Invoke();
                return true;
            }
        }
        return false;
    }

    private static List<Button> VisibleButtons()
    {
        return new List<Button>(UnityEngine.Object.FindObjectsOfType<Button>());
    }

    /// <summary>
    /// Prints each shown text that changed since the last frame, as "Name: text".
    /// </summary>
    public static void PrintScreen()
    {
        var texts = UnityEngine.Object.FindObjectsOfType<Text>();
        var now = new HashSet<Component>(texts);
        foreach (var text in texts)
        {
            string last;
            if ((!shown.TryGetValue(text, out last) && !string.IsNullOrEmpty(text.text)) || (last != null && last != text.text))
            {
                shown[text] = text.text;
                string name = text.gameObject.name == "Text" ? text.transform.parent.name : text.gameObject.name;
                Console.WriteLine("[{0}] {1}", name, text.text);
            }
        }
        foreach (var gone in new List<Component>(shown.Keys))
        {
            if (!now.Contains(gone))
            {
                shown.Remove(gone);
            }
        }
    }
}
