/*
 * Exercises the C# members that Lua reaches in the game's env: XLuaManager's error logging, hotfix
 * restart, version flags, script reload and full restart, along with the Patch and DOTween wraps
 * and the delegate-bridge list. Most tests run Lua and match its printed lines. The last two check
 * C# tables directly without booting.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using XLua;
using Xunit;

public class LuaTests
{
    /// <summary>
    /// Binds m to the manager at the start of each Lua chunk.
    /// </summary>
    const string M = "local m = CS.MelmeLix.XLuaManager.Instance; ";

    [Fact]
    public void XLuaManagerFromLuaLogsBrokenLuaRestartsHotfixAndSetsFlags()
    {
        Game.Boot();
        string output = Game.Lua(M + "m:SafeDoString('not lua'); print('on'); m:StartHotfix(true); " +
            "m:SetCurVersion('1.2.3'); m:SetPermissionVersion(7); m:CloseWeChatPay(); " +
            "print(CUR_VERSION, PERMISSION_VERSION, CLOSE_WECHAT_PAY)");
        // The broken chunk is logged before the next print, so SafeDoString reports the error and
        // the rest of the chunk still runs.
        Assert.True(output.IndexOf("xLua exception") < output.IndexOf("LUA: on"), output);
        // StartHotfix(true) stops the running hotfix before starting it again.
        Assert.Contains("LUA: on\nLUA: HotfixMain.Stop\nLUA: HotfixMain.Start\nLUA: 1.2.3\t7\ttrue", output);
    }

    [Fact]
    public void ReloadScriptRerunsAChangedModuleThatTheLoaderFindsByDottedName()
    {
        Game.Boot();
        string dir = Path.Combine(Game.Data, "assets");
        // With dataPath pointed at the data folder, the loader finds ui.Mod at
        // assets/LuaScripts/ui/Mod.lua.
        Application.dataPath = dir;
        string file = Path.Combine(dir, "LuaScripts", "ui", "Mod.lua");
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, "print('v1')");
        Assert.Contains("LUA: v1", Game.Lua("require('ui.Mod')"));
        File.WriteAllText(file, "print('v2')");
        string output = Game.Lua("require('ui.Mod'); " + M + "m:ReloadScript('ui.Mod'); " +
            "print(m:GetLuaScriptContent('ui.Mod'), m:GetLuaScriptContent('ui.None'))");
        // ReloadScript reruns the edited file and prints v2; a module with no file gives nil
        // content.
        Assert.Contains("LUA: v2\nLUA: print('v2')\tnil", output);
    }

    [Fact]
    public void RestartFromLuaGivesAFreshEnvThatLuaBehaviourAlsoReturns()
    {
        Game.Boot();
        Game.Lua("X = 1; " + M + "m:Restart()");
        // X, set in the old env, must be nil after Restart, and LuaBehaviour's env must be the new
        // one.
        Assert.Contains("LUA: nil\ttrue", Game.Lua(M + "print(X, CS.LuaBehaviour.luaEnv == m:GetLuaEnv())"));
    }

    [Fact]
    public void PatchWrapCopiesFilesGivesTheServerUrlAndRefusesWrongArguments()
    {
        Game.Boot();
        string dst = Path.Combine(Game.Data, "copy.txt");
        // The copy runs as a coroutine on the manager, and Game.Lua settles the engine afterwards,
        // so the file exists by the time of the check. pcall(CS.Patch, 1) checks that a wrong
        // argument is refused.
        string output = Game.Lua("CS.MelmeLix.WWWManager.Instance:StartCoroutine(CS.Patch.AsyncCopyFile(" +
            "CS.UnityEngine.Application.streamingAssetsPath .. '/version.txt', '" + dst + "')); " +
            "print(CS.Patch():GetServerUrl(), pcall(CS.Patch, 1))");
        Assert.Contains("LUA: http://localhost:80/\tfalse\tinvalid arguments to Patch constructor!", output);
        Assert.Equal(File.ReadAllText(Path.Combine(Game.Assets, "StreamingAssets", "version.txt")), File.ReadAllText(dst));
    }

    [Fact]
    public void DOTweenWrapsGiveEnumsCastsAndUintTweenArithmetic()
    {
        Game.Boot();
        string output = Game.Lua("local D = CS.DG.Tweening; local N, O = D.Core.Enums.UpdateNotice, D.Plugins.Options.OrientType; " +
            "print(N.None, O.LookAtPosition, N.__CastFrom(1) == N.RewindStep, O.__CastFrom('ToPath') == O.ToPath, " +
            "pcall(O.__CastFrom, 'Up')); print(pcall(D.TweenSettingsExtensions)); " +
            "local p, o = D.Plugins.UintPlugin(), D.Plugins.Options.UintOptions(); " +
            "p:EvaluateAndApply(o, nil, false, nil, function(v) print('set', v) end, 0.5, 10, 20, 2, false, N.None); " +
            "print(p:ConvertToStartValue(nil, 42), p:GetSpeedBasedDuration(o, 4, 10))");
        // __CastFrom takes a number or a name, and the unknown name Up raises an error. With
        // elapsed 0.5 of duration 2, start 10 and change 20, the setter gets 15. A change of 10 at
        // 4 units per second lasts 2.5.
        Assert.Contains("LUA: None\tLookAtPosition\ttrue\ttrue\tfalse\tinvalid string for DG.Tweening.Plugins.Options.OrientType!\n" +
            "LUA: false\tDG.Tweening.TweenSettingsExtensions does not have a constructor!\nLUA: set\t15\nLUA: 42\t2.5", output);
    }

    [Fact]
    public void LuaCallbacksReadByGetInPathAreCalledFromCSharpWithConvertedValues()
    {
        Game.Boot();
        Game.Lua("PLATFORM_WRAPPER = { OnJoinRoomSucc = function(r, id) print('join', r, id + 1) end, " +
            "GetUserID = function() return 10086 end, GetZZImgCallback = function(d) print('img', d) end }; " +
            "CS.UnityEngine.GameObject('PW'):AddComponent(typeof(CS.PlatformWrapper))");
        AndroidJavaObject.SetReturn("GetZZImgData", "png");
        string output = Game.Capture(() =>
        {
            // The C# integer 7 arrives in Lua as a number, so id + 1 prints 8, and the Lua number
            // 10086 comes back as the C# user id.
            PlatformWrapper.ins.OnJoinRoomSucc("room1", 7);
            Console.WriteLine(PlatformWrapper.ins.GetUserIdFromLua());
            PlatformWrapper.ins.GetZZImgData("");
        });
        // Sets the primed return back to null.
        AndroidJavaObject.SetReturn("GetZZImgData", null);
        Assert.Contains("LUA: join\troom1\t8\n10086\n", output);
        Assert.Contains("LUA: img\tpng", output);
    }

    [Fact]
    public void DotweenExportListsTheTypesOfBothDOTweenAssemblies()
    {
        Assert.Contains(typeof(DG.Tweening.Plugins.UintPlugin), DotweenExport.LuaCallCSharp);
        // LuaCallCSharp2 must hold types from the DOTween46 assembly.
        Assert.Contains(DotweenExport.LuaCallCSharp2, t => t.Assembly.GetName().Name == "DOTween46");
    }

    [Fact]
    public void HotfixDelegateBridgeSetPastTheEndGrowsTheListAndGetPastItIsNull()
    {
        int n = DelegateBridge.DelegateBridgeList.Length;
        var bridge = new DelegateBridge();
        // Setting two slots past the end grows the list by three, so index n + 2 exists; reading
        // one past the new end gives null. For example, n = 10 sets index 12, the length becomes
        // 13, and Get(13) is null.
        HotfixDelegateBridge.Set(n + 2, bridge);
        Assert.Equal(n + 3, DelegateBridge.DelegateBridgeList.Length);
        Assert.Same(bridge, HotfixDelegateBridge.Get(n + 2));
        Assert.Null(HotfixDelegateBridge.Get(n + 3));
    }
}
