/*
 * Checks the web view wrapper's listener methods as seen from Lua and from C#. The first test
 * wires a print for each event, drives page loads, message links, back key and rotation, and
 * checks the events, the values parsed from message links and the generated ids. The second test
 * separates handlers added through the Add methods from ones subscribed to the event directly.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class WebViewTests
{
    [Fact]
    public void ListenersAddedFromLuaHearTheViewUntilRemoved()
    {
        Game.Boot();
        string url = "file://" + Application.persistentDataPath + "/p.html";
        File.WriteAllText(url.Substring(7), "<p>");
        Game.Lua("v = CS.UnityEngine.GameObject('v'):AddComponent(typeof(CS.CustomUniWebView)) " +
            "for _, e in ipairs({'PageStarted', 'PageFinished', 'PageErrReceived', 'ShouldClose', 'KeyCodeReceived', 'OrientationChanged'}) do " +
            "v['Add' .. e .. 'Listener'](v, function(w, a, b) print(e, a, b) return false end) end " +
            "v:AddMessageReceivedListener(function(w, m) print('room', v:GetValueByKey(m, 'room')) end)");
        Assert.Equal($"LUA: PageStarted\t{url}\tnil\nLUA: PageFinished\t200\t{url}\nLUA: room\t12345\n",
            Game.Lua($"v:Load('{url}')") + Game.Lua("v:Load('uniwebview://join?room=12345')"));
        // A missing page still raises PageStarted, followed by an error.
        Assert.StartsWith($"LUA: PageStarted\t{url}x\tnil\nLUA: PageErrReceived\t", Game.Lua($"v:Load('{url}x')"));
        Assert.Equal("LUA: KeyCodeReceived\t4\tnil\nLUA: ShouldClose\tnil\tnil\nLUA: OrientationChanged\tPortrait\tnil\n",
            Game.Lua("v:PressBackKey() v:Rotate(CS.UnityEngine.ScreenOrientation.Portrait)"));
        // Substring(5) removes the "LUA: " prefix. The second id is trimmed because it carries the
        // trailing newline.
        string[] ids = Game.Lua("print(v:GenUUID(), v:GenUUID())").Substring(5).Split('\t');
        Assert.Matches("^[0-9a-f]{32}$", ids[0]);
        Assert.NotEqual(ids[0], ids[1].Trim());
        // After the listeners are removed, all the same actions must print nothing at all.
        Assert.Equal("", Game.Lua("for _, e in ipairs({'Started', 'PageFinished', 'PageErrReceived', 'MessageReceived', 'ShouldClose', 'KeyCodeReceived', 'OrientationChanged'}) do " +
            $"v['RemoveAll' .. e .. 'Listener'](v) end v:Load('{url}') v:Load('uniwebview://a?b=c') v:Load('{url}x') v:Rotate(CS.UnityEngine.ScreenOrientation.Portrait)") + Game.Lua("v:PressBackKey()"));
    }

    [Fact]
    public void RemoveAllDetachesEachAddedCopyButKeepsAHandlerAttachedStraight()
    {
        Engine.Reset();
        var view = new GameObject("v").AddComponent<CustomUniWebView>();
        var heard = new List<string>();
        view.OnOrientationChanged += (w, o) => heard.Add("direct");
        UniWebView.OrientationChangedDelegate added = (w, o) => heard.Add("added");
        view.AddOrientationChangedListener(added);
        // Adding the same delegate twice makes it run twice per event.
        view.AddOrientationChangedListener(added);
        view.Rotate(ScreenOrientation.Portrait);
        view.RemoveAllOrientationChangedListener();
        view.Rotate(ScreenOrientation.Portrait);
        // RemoveAll detaches both added copies, while the handler subscribed straight to the event
        // still runs.
        Assert.Equal(new[] { "direct", "added", "added", "direct" }, heard);
    }
}
