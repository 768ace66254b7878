/*
 * Covers the UI components: TouchEventCom's Lua handlers, Gradient vertex colouring, and the image
 * material effects for water, grey and rim light. Paint runs a Gradient over vertices at given
 * heights and reads their colours back. Make builds components whose fields are set before Awake.
 */
using System;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UiTests
{
    /// <summary>
    /// Creates the component and a pointer event with id 7; E lists the event methods in the order
    /// the tests fire them.
    /// </summary>
    const string Touch = "t = CS.UnityEngine.GameObject('b'):AddComponent(typeof(CS.TouchEventCom)) d = CS.UnityEngine.EventSystems.PointerEventData() d.pointerId = 7 " +
        "E = {'OnPointerClick', 'OnBeginDrag', 'OnDrag', 'OnEndDrag', 'OnPointerDown', 'OnPointerUp', 'OnPointerEnter'} ";
    static readonly Color32 Red = new Color32(255, 0, 0, 255), Blue = new Color32(0, 0, 255, 255);

    static Color32[] Paint(float center, params float[] ys)
    {
        var g = new GameObject("t").AddComponent<Gradient>();
        g.topColor = Red;
        g.bottomColor = Blue;
        g.center = center;
        var vh = new VertexHelper(ys.Select(y => new UIVertex { position = new Vector3(0, y, 0) }).ToList());
        g.ModifyMesh(vh);
        // Reads each vertex's colour back by index after ModifyMesh.
        return ys.Select((_, i) => { var v = new UIVertex(); vh.PopulateUIVertex(ref v, i); return v.color; }).ToArray();
    }

    // On an Image, with fields set before Awake as a prefab's are.
    static T Make<T>(Action<T> set) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        go.AddComponent<Image>();
        T c = go.AddComponent<T>();
        set(c);
        go.SetActive(true);
        return c;
    }

    [Fact]
    public void TouchHandlersAddedFromLuaRunOnTheirEventsPressAndReleaseIncluded()
    {
        Game.Boot();
        string output = Game.Lua(Touch + "for _, n in ipairs({'Click', 'DragBegin', 'Drag', 'DragEnd', 'PointerDown', 'PointerUp', 'PointerEnter', 'ClickBegin', 'ClickEnd'}) do " +
            "t['Add' .. n .. 'Listener'](t, function(e) s[#s + 1] = n .. e.pointerId end) end " +
            "for _, ev in ipairs(E) do s = {} t[ev](t, d) table.sort(s) print(ev, table.concat(s, ' ')) end");
        Assert.Equal("LUA: OnPointerClick\tClick7\nLUA: OnBeginDrag\tDragBegin7\nLUA: OnDrag\tDrag7\nLUA: OnEndDrag\tDragEnd7\n" +
            "LUA: OnPointerDown\tClickBegin7 PointerDown7\nLUA: OnPointerUp\tClickEnd7 PointerUp7\nLUA: OnPointerEnter\tPointerEnter7\n", output);
    }

    [Fact]
    public void TouchEventsDoNothingBeforeAnAddAndAddingAgainReplacesTheHandler()
    {
        Game.Boot();
        // Firing every event before any handler is added prints nothing, and the second
        // AddClickListener replaces the first.
        Assert.Equal("LUA: second\n", Game.Lua(Touch + "for _, ev in ipairs(E) do t[ev](t, d) end " +
            "t:AddClickListener(function() print('first') end) t:AddClickListener(function() print('second') end) t:OnPointerClick(d)"));
    }

    [Fact]
    public void UiEffectsColourTextAndSetImageMaterials()
    {
        Engine.Reset();
        // With centre 0.25 over heights 0 to 10, the top at 10 is red and the bottom at 0 is blue.
        // Height 2.5 is a quarter of the span and lands on the centre, which gives the midpoint
        // 127,0,127.
        Assert.Equal(new[] { new Color32(127, 0, 127, 255), Red, Blue }, Paint(0.25f, 2.5f, 10, 0));
        var shader = Shader.Find("Water");
        Material water = Make<SetWaterShake>(s => { s.shader = shader; s.magnitude = 3; }).GetComponent<Image>().material;
        Assert.Same(shader, water.shader);
        // Magnitude 3 comes from the field; the other three are values the test never sets.
        Assert.Equal(new[] { 3, 1, 10, 0.5f }, new[] { "_Magnitude", "_Frequency", "_InvWaveLength", "_Speed" }.Select(water.GetFloat));
        var grey = new Material(Shader.Find("Grey"));
        var turn = Make<TurnGrey>(t => t.grey = grey);
        var image = turn.GetComponent<Image>();
        Assert.Same(grey, image.material);
        turn.enabled = false;
        // Disabling TurnGrey takes its material off the Image.
        Assert.Null(image.material);
        Assert.True(image.IsSameOrSubclassOf<Graphic>() && image.IsSameOrSubclassOf<Image>());
        // A null component is never counted as the same type or a subclass.
        Assert.False(image.IsSameOrSubclassOf<Text>() || ((Component)null).IsSameOrSubclassOf<Image>());
    }

    [Fact]
    public void GradientCentreAtAnEndGivesOneFlatColourAndWaterShakeWithoutImageMakesNothing()
    {
        Engine.Reset();
        // With the centre at either end, every vertex gets one flat colour: blue at 0 and red at
        // 1.
        Assert.Equal(new[] { Blue, Blue, Blue }, Paint(0, 0, 5, 10));
        Assert.Equal(new[] { Red, Red, Red }, Paint(1, 0, 5, 10));
        // Without an Image, SetWaterShake prints nothing.
        Assert.Empty(Game.Capture(() => new GameObject("w").AddComponent<SetWaterShake>()));
    }

    [Fact]
    public void RimlightAngleFallsOverRateHoldsWhileDisabledAndRestarts()
    {
        Engine.Reset();
        var rim = Make<ControlAngleRimlight>(r => r.shader = Shader.Find("Rim"));
        var image = rim.GetComponent<Image>();
        Material mat = image.material;
        Assert.Same(rim.shader, mat.shader);
        // The rim colour is yellow without being set.
        Assert.Equal(Color.yellow, mat.GetColor("_RimLightColor"));
        Engine.RunUntil(() => Time.time >= 2f);
        Assert.Equal(0.6, mat.GetFloat("_angle"), 2);
        rim.enabled = false;
        Engine.RunUntil(() => Time.time >= 3f);
        Assert.Null(image.material);
        // While disabled, the material is off the Image and the angle stays at 0.6.
        Assert.Equal(0.6, mat.GetFloat("_angle"), 2);
        rim.enabled = true;
        Engine.RunUntil(() => Time.time >= 4f);
        Assert.Same(mat, image.material);
        // Re-enabling puts the same material back, and one second later the angle reads 0.2.
        Assert.Equal(0.2, mat.GetFloat("_angle"), 2);
    }
}
