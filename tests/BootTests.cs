/*
 * Boots without patching and checks that the hotfix start runs and the login scene loads before
 * the fed Lua line prints.
 */
using Xunit;

public class BootTests
{
    [Fact]
    public void WithoutPatchingBootsToLogInSceneAndRunsLuaInTheGameEnv()
    {
        string output = Game.Start(new[] { "--no-patch" }, new[] { "print('ok', PERMISSION_VERSION)" });
        Assert.Contains("LUA: HotfixMain.Start", output);
        Assert.True(output.IndexOf("LoadScene LogInScene") < output.IndexOf("LUA: ok\t0"), output);
    }
}
