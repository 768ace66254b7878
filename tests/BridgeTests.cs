/*
 * Drives PlatformWrapper from Lua and checks both directions. Calls meant for the device appear in
 * the output as Device plus the method and its arguments. Callbacks meant for Lua appear as prints
 * from the PLATFORM_WRAPPER table that Wrapper installs. Tests that need the network start the
 * local server first, and some dispose it partway through to reach the error paths.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class BridgeTests
{
    /// <summary>
    /// Prefix that every device call carries in the captured output; the analytics calls further
    /// down use another class prefix.
    /// </summary>
    const string Device = "Android com.sydavik.xxzzmj.SDKTool.";

    // Boots to LogInScene with PLATFORM_WRAPPER callbacks that print their name and arguments, and W the PlatformWrapper.
    internal static void Wrapper()
    {
        Game.Boot();
        // The __index metamethod makes any callback the wrapper looks up print its own name and
        // arguments, so a test can see which one fired. GetUserID is the one real entry and
        // returns 10086.
        Game.Lua("PLATFORM_WRAPPER = setmetatable({GetUserID = function() return '10086' end}, {__index = function(t, k) return function(...) print(k, ...) end end}) " +
            "CS.UnityEngine.GameObject('PlatformWrapper'):AddComponent(typeof(CS.PlatformWrapper)) W = CS.PlatformWrapper.Instance");
    }

    /// <summary>
    /// Disposing the server early is how the server-down cases are made.
    /// </summary>
    static GameServer.Server Serve() => Game.Serve(Game.Assets + "/StreamingAssets");

    [Fact]
    public void WeChatLoginGetsTokensForTheCodeAndRefreshesThem()
    {
        using var server = Serve();
        Wrapper();
        Assert.Contains(Device + "weChatLogin()", Game.Lua("W:WeChatLogin('default')"));
        // Group 1 is the whole open id, access token and refresh token triple. Group 2 is the open
        // id, which starts with o. Group 3 is the refresh token, which is reused below as the
        // login code.
        var token = Regex.Match(Game.Lua("W:GetTokenFromServer('c1')"), "OnGetTokenInfo\t((o\\w+)\tAT_\\w+\t(RT_\\w+))");
        Assert.True(token.Success);
        Assert.Contains("LUA: " + token.Groups[1].Value, Game.Lua("print(W:GetOpenId(), W:GetToken(), W:GetRefreshToken())"));
        // A refresh token given as the code takes the refresh route: the same open id comes back
        // with an access token, and the literal word refresh stands where a refresh token would
        // be.
        string refresh = Game.Lua("W:WeChatLogin('" + token.Groups[3].Value + "')");
        Assert.Matches("OnGetTokenInfo\t" + token.Groups[2].Value + "\tAT_\\w+\trefresh\n", refresh);
    }

    [Fact]
    public void UsedCodeCancelAndServerDownEndLogin()
    {
        using var server = Serve();
        Wrapper();
        Game.Lua("W:GetTokenFromServer('c2')");
        // The first use of code c2 succeeds, so this second use of the same code must fail with
        // get token error.
        Assert.Contains("OnGetTokenInfo\tget token error", Game.Lua("W:GetTokenFromServer('c2')"));
        Assert.Contains("LUA: OnCancelLogin", Game.Lua("W:GetTokenFromServer('cancel')"));
        server.Dispose();
        Assert.Contains("OnGetTokenInfo\tnetwork error", Game.Lua("W:GetTokenFromServer('c3')"));
    }

    [Fact]
    public void ShareAndClipboardReachTheDeviceAndShareResultReachesLua()
    {
        Wrapper();
        string output = Game.Lua("W:ShareRoom('m', '123') W:ShareGame(1) W:ShareGameScreen('/s.png', 2) W:ShareTextureBytes('abc', 1) " +
            "W:ShareWebUrl('http://u', 't', 'd', 0) W:CopyToClipBoard('txt', 1) W:ShareSuccCallBack('ok')");
        // Arguments print comma-separated, and a byte array prints as its length, so 'abc' becomes
        // byte[3].
        foreach (var call in new[] { "weChatShare(m, 123)", "shareGame(1)", "shareGameScreen(/s.png, 2)", "ShareTextureBytes(byte[3], 1)", "ShareWebUrl(http://u, t, d, 0)", "CopyToClipBoard(txt, 1)" })
        {
            Assert.Contains(Device + call, output);
        }
        Assert.Contains("LUA: ShareGameCallBack\tok", output);
    }

    [Fact]
    public void WeChatPayAndAliPayReachTheDeviceAndTheirResultsReachLua()
    {
        Wrapper();
        string output = Game.Lua("W:Pay('order1') W:AliPay('order2') W:PayResultCallBack('0') W:AliPayResultCallback('9000')");
        Assert.Contains(Device + "weChatPay(order1)", output);
        Assert.Contains(Device + "aliPay(order2)", output);
        Assert.Contains("LUA: OnPayCallBack\t0", output);
        Assert.Contains("LUA: OnAliPayCallback\t9000", output);
    }

    [Fact]
    public void RoomsRelayToLuaAndCachedIdsGoThroughTheDevice()
    {
        Wrapper();
        // Primes what the device returns for the two cache getters.
        AndroidJavaObject.SetReturn("GetCacheRoomID", "r7");
        AndroidJavaObject.SetReturn("GetCacheGroupID", "g7");
        string output = Game.Lua("W:JoinPlayRoom('r1') W:JoinGameGroup('g1') W:SetCacheRoomID('r2') W:SetCacheGroupID('g2') " +
            "print(W:GetCacheRoomID(), W:GetCacheGroupID(), W:GetUserIdFromLua())");
        Assert.Contains("LUA: JoinPlayRoom\tr1", output);
        Assert.Contains("LUA: JoinGameGroup\tg1", output);
        Assert.Contains(Device + "SetCacheRoomID(r2)", output);
        Assert.Contains(Device + "SetCacheGroupID(g2)", output);
        // r7 and g7 come from the primed device returns, not from the r2 and g2 set just before,
        // and 10086 comes from the Lua GetUserID.
        Assert.Contains("LUA: r7\tg7\t10086", output);
    }

    [Fact]
    public void ZzImageIsChosenOnTheDeviceAndUploadedToTheServer()
    {
        using var server = Serve();
        Wrapper();
        AndroidJavaObject.SetReturn("GetZZImgData", "img");
        string chosen = Game.Lua("W:SelectLocalImage(5) W:HaveChooseZziMg('')");
        Assert.Contains(Device + "SelectLocalImage(5)", chosen);
        Assert.Contains("LUA: GetZZImgCallback\timg", chosen);
        Assert.Contains("LUA: UploadZZImgCallback\t0", Game.Lua("W:UploadPlayerZzImag('u1', 'jpeg')"));
        // The upload arrives at the server as u1.jpg holding the passed text. Callback code 0
        // marks success here, and after Dispose code 1 marks the failure.
        Assert.Equal("jpeg", File.ReadAllText(server.Uploads.Single(u => u.FileName == "u1.jpg").Path));
        server.Dispose();
        Assert.Contains("LUA: UploadZZImgCallback\t1", Game.Lua("W:UploadPlayerZzImag('u1', 'jpeg')"));
    }

    [Fact]
    public void UmengReachesTheDeviceAndDeviceInfoAndKeysReachLua()
    {
        Wrapper();
        AndroidJavaObject.SetReturn("getBatteryLevel", 0.5f);
        AndroidJavaObject.SetReturn("GetChannelName", "ch");
        AndroidJavaObject.SetReturn("GetAddInfoStr", "loc");
        string output = Game.Lua("W:UmengOnEvent('e', 'l') W:UmengOnEventObject('e', 'a') W:UmengSetFirstLaunchEvent('x') W:UmengStartLevel('1') " +
            "W:UmengFailLevel('2') W:UmengFinishLevel('3') W:UmengBuy('i', 2, 1.5) W:UmengPay(6, 60, 1) W:UmengUse('i', 1, 2) W:UmengBonus(5, 3) " +
            "W:StartLocationService() print(W:GetBatteryLevel(), W:GetChannelName(), W:GetLocationInfo()) W:BackKeyDown()");
        // Pause and resume come from the engine rather than Lua, so they are captured separately;
        // each one reaches Lua as BackToForeGround with the pause flag.
        output += Game.Capture(() => { Engine.ApplicationPause(true); Engine.ApplicationPause(false); });
        foreach (var call in new[] { "onEvent(e, l)", "onEventObject(e, a)", "setFirstLaunchEvent(x)", "startLevelIOS(1)", "failLevel(2)", "finishLevel(3)", "buy(i, 2, 1.5)", "pay(6, 60, 1)", "use(i, 1, 2)", "bonus(5, 3)" })
        {
            Assert.Contains("Android com.sydavik.xxzzmj.UmengAPI." + call, output);
        }
        Assert.Contains(Device + "StartLocationService()", output);
        Assert.Contains("LUA: 0.5\tch\tloc", output);
        Assert.Contains("LUA: BackKeyDown\nLUA: BackToForeGround\ttrue\nLUA: BackToForeGround\tfalse", output);
    }

    [Fact]
    public void ErrorsUploadWithThePlayerIdOnceUntilAnotherComes()
    {
        using var server = Serve();
        Game.Boot();
        // Of the five messages, the repeated 'a b&c' is skipped once, sent again after 'd' comes
        // between, and the empty one sends nothing. Each upload carries the PLAYER_ID prefix, and
        // spaces and & arrive intact.
        Game.Lua("PLAYER_ID = '42' for _, m in ipairs({'a b&c', 'a b&c', 'd', 'a b&c', ''}) do CS.ErrUploader.GetInstance():UploadErrMsg(m) end");
        Assert.Equal(new[] { "a b&c", "a b&c", "d" }.Select(m => "[Player_ID = 42]  " + m), server.Errors.OrderBy(e => e, System.StringComparer.Ordinal));
    }
}
