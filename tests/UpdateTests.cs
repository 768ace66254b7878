/*
 * Checks the hot-update flow: how the game fetches and installs its version files and asset
 * bundles, with each test starting the game against a local content server. Md5 and NewerRelease
 * build a temporary release that differs from the shipped StreamingAssets only in its Lua bundle,
 * so only that one file should be downloaded. Tests start a server, run the game with a list of
 * prompt answers or Lua lines, and assert on the captured log. With keepData set, a later start
 * reuses the data an earlier start installed.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Xunit;

public class UpdateTests
{
    private static readonly string Shipped = Path.Combine(Game.Assets, "StreamingAssets");

    private static string Md5(string file)
    {
        // Gives the digest as 32 lowercase hex characters, the same form NewerRelease writes into
        // MD5File and version.txt.
        return Convert.ToHexString(MD5.HashData(File.ReadAllBytes(file))).ToLower();
    }

    /// <summary>
    /// A copy of the shipped release whose Lua bundle prints its version, with MD5File and version.txt to match.
    /// </summary>
    private static string NewerRelease(string version)
    {
        // A new GUID directory for each call keeps releases from different tests apart. The "N"
        // format has no dashes.
        string dir = Path.Combine(Path.GetTempPath(), "xxzzmj-release-" + Guid.NewGuid().ToString("N"));
        foreach (var file in Directory.GetFiles(Shipped, "*", SearchOption.AllDirectories))
        {
            string copy = Path.Combine(dir, Path.GetRelativePath(Shipped, file));
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(file, copy);
        }
        string lua = Path.Combine(dir, "luascripts.assetbundle");
        // The bundle text holds HotfixMain.Start followed by an escaped quote, so the version
        // lands inside the printed string. For 1.0.1 the Lua then prints "HotfixMain.Start 1.0.1".
        File.WriteAllText(lua, File.ReadAllText(lua).Replace("HotfixMain.Start\\\")", "HotfixMain.Start " + version + "\\\")"));
        string md5File = Path.Combine(dir, "MD5File.bytes");
        File.WriteAllLines(md5File, File.ReadAllLines(md5File).Select(line =>
        {
            string name = line.Split('|')[0];
            // Keeps only the name before the first '|', recomputes that file's hash from the copy,
            // and writes the same third field on every line.
            return name + "|" + Md5(Path.Combine(dir, name)) + "|1";
        }));
        string versionFile = Path.Combine(dir, "version.txt");
        string text = File.ReadAllText(versionFile).Replace("1.0.0", version);
        // An MD5 hex digest is 32 characters, so cutting 32 characters before "!MD5File" drops the
        // old MD5File digest and puts the new one in its place.
        File.WriteAllText(versionFile, text.Substring(0, text.IndexOf("!MD5File") - 32) + Md5(md5File) + text.Substring(text.IndexOf("!MD5File")));
        return dir;
    }

    [Fact]
    public void FirstStartExtractsChecksTheVersionAndLoadsTheBundles()
    {
        string output;
        using (Game.Serve(Shipped))
        {
            output = Game.Start(new string[0], new[] { "print('version', CUR_VERSION)" });
        }
        // The extraction notice must come before the version fetch, and the loading notice before
        // the login scene.
        Assert.True(output.IndexOf("[LoadingDesc] 解压资源文件") < output.IndexOf("[LoadingDesc] 获取版本文件"), output);
        Assert.True(output.IndexOf("[LoadingDesc] 加载资源文件") < output.IndexOf("LoadScene LogInScene"), output);
        Assert.Contains("LUA: version\t1.0.0", output);
        // Because the server holds exactly the shipped files, the first start must not request any
        // bundle.
        Assert.DoesNotContain("GET /AssetBundles", output);
    }

    [Fact]
    public void NewerReleaseDownloadsOnlyTheChangedFileAfterTheSizeNoticeOffWifi()
    {
        string release = NewerRelease("1.0.1");
        using (Game.Serve(Shipped))
        {
            // This start installs the 1.0.0 data that the keepData starts below compare against.
            Game.Start(new string[0], new string[0]);
        }
        using (Game.Serve(release))
        {
            // On mobile data the game shows the size of the update first, and cancelling quits
            // before the login scene.
            string quit = Game.Start(new[] { "--mobile-data" }, new[] { "取消" }, keepData: true);
            Assert.Contains("[Content] 本次更新文件约为1KB", quit);
            Assert.Contains("Application.Quit", quit);
            Assert.DoesNotContain("LogInScene", quit);

            string update = Game.Start(new[] { "--mobile-data" }, new[] { "确定", "print('version', CUR_VERSION)" }, keepData: true);
            // Only the changed Lua bundle is fetched; patch.assetbundle is unchanged, so it is not
            // downloaded.
            Assert.Contains("!luascripts.assetbundle -> 200", update);
            Assert.DoesNotContain("!patch.assetbundle", update);
            Assert.Contains("LUA: HotfixMain.Start 1.0.1", update);
            Assert.Contains("LUA: version\t1.0.1", update);
            Assert.Equal(File.ReadAllText(Path.Combine(release, "version.txt")), File.ReadAllText(Path.Combine(Game.Data, "AssetBundles", "version.txt")));

            // With no flags and the new version already installed, the start makes no bundle
            // requests and goes straight to login.
            string again = Game.Start(new string[0], new string[0], keepData: true);
            Assert.DoesNotContain("GET /AssetBundles", again);
            Assert.Contains("LoadScene LogInScene", again);
        }
    }

    [Fact]
    public void VersionFailureAsksAgainOrQuits()
    {
        string offline = Game.Start(new[] { "--offline" }, new[] { "取消" });
        Assert.Contains("[Content] 获取版本文件失败，请检查网络后重试~", offline);
        Assert.Contains("Application.Quit", offline);

        // The answers arrive through a blocking collection, so the game waits for them. The server
        // starts one second later, so the first version fetch fails and the confirm answer retries
        // it against the live server.
        var input = new BlockingCollection<string>();
        IDisposable server = null;
        Task.Delay(1000).ContinueWith(_ =>
        {
            server = Game.Serve(Shipped);
            input.Add("确定");
            input.CompleteAdding();
        });
        string retried = Game.Start(new string[0], input);
        server.Dispose();
        // The failure notice has to come before the successful version POST.
        Assert.True(retried.IndexOf("[Content] 获取版本文件失败") < retried.IndexOf("POST /php.action -> 200"), retried);
        Assert.Contains("LoadScene LogInScene", retried);
    }

    [Fact]
    public void WrongFileOnTheServerFailsThreeTimesThenNotices()
    {
        string release = NewerRelease("1.0.2");
        // One extra byte makes the bundle's hash differ from the one MD5File lists.
        File.AppendAllText(Path.Combine(release, "luascripts.assetbundle"), " ");
        using (Game.Serve(release))
        {
            string output = Game.Start(new string[0], new string[0]);
            // Split gives one more part than there are matches, so two occurrences give three
            // parts.
            Assert.Equal(3, output.Split("!luascripts.assetbundle -> 404").Length - 1);
            Assert.Contains("[Content] 获取补丁文件失败，请检查网络后重试~", output);
        }
    }

    [Fact]
    public void VersionLimitsFromTheServer()
    {
        // A server minimum of 101 marks the shipped build as too old. Confirming the notice opens
        // the download page.
        using (Game.Serve(Shipped, minimumVer: 101))
        {
            string output = Game.Start(new string[0], new[] { "确定" });
            Assert.Contains("[Content] 您的游戏版本过低", output);
            Assert.Contains("Application.OpenURL http://localhost/app/xxzzmj.apk", output);
        }
        using (Game.Serve(Shipped, permissionsVer: 99))
        {
            // A permissions version of 99 from the server closes the pay option and is exposed to
            // Lua unchanged.
            string output = Game.Start(new string[0], new[] { "print('pay closed', CLOSE_WECHAT_PAY, PERMISSION_VERSION)" });
            Assert.Contains("LUA: pay closed\ttrue\t99", output);
        }
    }
}
