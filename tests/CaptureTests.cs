/*
 * Checks the PNGs and textures the capture code produces by reading each PNG's size and first
 * pixel straight from its bytes. The camera's background is red, so camera captures start 255,0,0,
 * while screen captures start 0,0,0. All of them come out at 1280x720. The last test round-trips
 * text through a QR texture read back from an Image's sprite.
 */
using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;
using System.Linq;
using UnityEngine;
using Xunit;

public class CaptureTests
{
    const string Setup = "PLATFORM_WRAPPER = {} pw = CS.UnityEngine.GameObject('w'):AddComponent(typeof(CS.PlatformWrapper)) " +
        "cam = CS.UnityEngine.GameObject('c'):AddComponent(typeof(CS.UnityEngine.Camera)) cam.backgroundColor = CS.UnityEngine.Color.red ";

    // Size and first pixel's RGB of a PNG as the game writes it (IDAT right after IHDR).
    static string Png(string path)
    {
        byte[] b = File.ReadAllBytes(path);
        var px = new byte[4];
        // The 8-byte signature plus the 25-byte IHDR chunk put IDAT's length at offset 33 and its
        // data at 41, with width and height at 16 and 20. The first inflated byte is the row's
        // filter type, so RGB is bytes 1 to 3.
        new ZLibStream(new MemoryStream(b, 41, BinaryPrimitives.ReadInt32BigEndian(b.AsSpan(33))), CompressionMode.Decompress).ReadExactly(px);
        return $"{BinaryPrimitives.ReadInt32BigEndian(b.AsSpan(16))}x{BinaryPrimitives.ReadInt32BigEndian(b.AsSpan(20))} {px[1]},{px[2]},{px[3]}";
    }

    [Fact]
    public void ScreenshotsWriteScreenAndCameraPngsAndHandTheSavedOneToTheAlbum()
    {
        Game.Boot();
        string shot = Application.persistentDataPath + "/Screenshot.png";
        Game.Lua(Setup + "pw:CaptureScreenshot()");
        Assert.Equal("1280x720 0,0,0", Png(shot));
        Game.Lua("pw:CaptureCamreaTextureInShare(cam)");
        Assert.Equal("1280x720 255,0,0", Png(shot));
        AndroidJavaObject.Calls.Clear();
        Game.Lua("pw:CaptureCamreaTextureInSave(cam)");
        var call = AndroidJavaObject.Calls.Single();
        Assert.Equal("SaveCameraTextureAlbum", call.Method);
        // The album call's first argument is the file name and the second is its full path in the
        // data folder.
        Assert.Equal(Application.persistentDataPath + "/" + call.Args[0], call.Args[1]);
        Assert.Equal("1280x720 255,0,0", Png((string)call.Args[1]));
    }

    [Fact]
    public void FromLuaEachCaptureMethodSavesItsPngAndGetScreenshotIsScreenSized()
    {
        Game.Boot();
        string dir = Application.persistentDataPath;
        string output = Game.Lua(Setup + "sc = CS.UnityEngine.GameObject('s'):AddComponent(typeof(CS.ScreenCapture)) " +
            $"for i = 0, 7 do sc:SaveScreenshot(i, '{dir}/m' .. i .. '.png') end " +
            "local t = sc:GetScreenshot(CS.CaptureMethod.ReadPixels_Synch) print(t.width, t.height)");
        Assert.Equal("LUA: 1280\t720", output.Split('\n').Single(l => l.StartsWith("LUA")));
        var black = Enumerable.Repeat("1280x720 0,0,0", 4);
        var red = Enumerable.Repeat("1280x720 255,0,0", 4);
        // Eight methods are asked to save, but only m0 to m6 are read by name; the eighth file is
        // found by the Screenshot_ pattern. The first four are black screen captures and the rest
        // are the red camera background.
        var files = Enumerable.Range(0, 7).Select(i => $"{dir}/m{i}.png").Concat(Directory.GetFiles(dir, "Screenshot_*.png"));
        Assert.Equal(black.Concat(red), files.Select(Png));
    }

    [Fact]
    public void QrTextureOf256PixelsReadsBackItsText()
    {
        Game.Boot();
        string output = Game.Lua(Setup + "img = CS.UnityEngine.GameObject('i'):AddComponent(typeof(CS.UnityEngine.UI.Image)) " +
            "for _, s in ipairs({'room 12345', '房间 7', 'http://a.b/j?id=7&x=1'}) do local t = pw:GenQrTexture(s) " +
            "img.overrideSprite = CS.UnityEngine.Sprite.Create(t, CS.UnityEngine.Rect(0, 0, 256, 256), CS.UnityEngine.Vector2(0.5, 0.5)) " +
            "print(t.width, t.height, pw:GetContentFromQr(img)) end");
        // The texts include non-ASCII characters and a URL with ? and &, each read back exactly
        // from the 256x256 sprite.
        Assert.Equal("LUA: 256\t256\troom 12345\nLUA: 256\t256\t房间 7\nLUA: 256\t256\thttp://a.b/j?id=7&x=1\n", output);
    }
}
