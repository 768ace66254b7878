/*
 * Tests the voice bridge from Lua: room join and quit, mic, speaker and mode switches, recorded
 * messages, and behaviour off mobile and while paused. Voice resets the engine, the wrapper and
 * the singleton and sets the platform, so each test begins from a fresh state. Results come back
 * as printed Lua callbacks, with engine flags checked directly.
 */
using System.IO;
using System.Text.RegularExpressions;
using gcloud_voice;
using UnityEngine;
using Xunit;

public class VoiceTests
{
    // A fresh voice engine and PlatformWrapper; GVoiceObj starts on the first call, on the given platform.
    static void Voice(RuntimePlatform platform = RuntimePlatform.Android)
    {
        BridgeTests.Wrapper();
        GCloudVoice.Reset();
        // Clearing the singleton makes the next bridge call create a new GVoiceObj on the platform
        // set next.
        GVoiceObj.Instance = null;
        Application.platform = platform;
    }

    [Fact]
    public void RoomIsJoinedWithMicSpeakerAndModeAndQuit()
    {
        Voice();
        Assert.Contains("LUA: OnJoinRoomSucc\tr1\t1", Game.Lua("W:JoinRoom('r1')"));
        var engine = GCloudVoice.GetEngine();
        Game.Lua("W:OpenMic() W:CloseMic() W:OpenSpeaker() W:SetVoiceMode('realTime')");
        Assert.True(!engine.MicOpen && engine.SpeakerOpen && engine.Mode == GCloudVoiceMode.RealTime);
        // OpenMic on the instance returns 0, which is the only line printed. Any mode other than
        // 'realTime', such as 'm', switches to Messages.
        Assert.Equal("LUA: 0\n", Game.Lua("W:CloseSpeaker() W:SetVoiceMode('m') print(CS.GVoiceObj.Instance:OpenMic())"));
        Assert.True(engine.MicOpen && !engine.SpeakerOpen && engine.Mode == GCloudVoiceMode.Messages);
        Assert.Contains("LUA: OnQuitRoomSucc", Game.Lua("W:QuitRoom('r1')"));
        // An empty room name still reports the join, with "Fail" and 0 in place of the room and
        // success.
        Assert.Contains("LUA: OnJoinRoomSucc\tFail\t0", Game.Lua("W:JoinRoom('')"));
    }

    [Fact]
    public void VoiceMessageIsRecordedUploadedUnderItsIdDownloadedAndPlayed()
    {
        Voice();
        string upload = Game.Lua("W:ApplyMessageKey() W:StartRecording('a.amr') W:StopRecording() W:UploadRecording('a.amr')");
        Assert.Contains("OnApplyMessageKeyComplete succ", upload);
        // Upload reports an id, and the recording is then stored under that id instead of under
        // its own file name.
        string id = Regex.Match(upload, "LUA: OnUploadReccordFileComplete\ta.amr\t(\\w+)").Groups[1].Value;
        Assert.True(File.Exists(Path.Combine(Application.temporaryCachePath, id)) && !File.Exists(Path.Combine(Application.temporaryCachePath, "a.amr")), upload);
        string played = Game.Lua("W:DownloadFile('" + id + "') W:PlayRecordFile('" + id + "')");
        Assert.Contains("LUA: OnDownloadRecordFileComplete\t" + id, played);
        Assert.Contains("LUA: OnPlayRecordFilComplete\t" + id, played);
    }

    [Fact]
    public void VoiceStaysOffOffMobileAndWaitsWhileTheAppIsPaused()
    {
        Voice(RuntimePlatform.LinuxPlayer);
        // On a desktop platform every call is silent except the printed 0. The pause call is
        // appended to prove that it prints nothing either.
        Assert.Equal("LUA: 0\n", Game.Lua("W:JoinRoom('r1') W:ApplyMessageKey() W:StartRecording('a.amr') W:StopRecording() W:UploadRecording('a.amr') " +
            "W:DownloadFile('a') W:PlayRecordFile('a') W:StopPlayRecordFile() print(CS.GVoiceObj.Instance:OpenMic())") + Game.Lua("CS.GVoiceObj.Instance:OnApplicationPause(true)"));
        Voice();
        Game.Lua("W:SetVoiceMode('realTime')");
        Game.Capture(() => Engine.ApplicationPause(true));
        // While the app is paused the join is held back. An empty Lua chunk after resuming is
        // enough to deliver it.
        Assert.DoesNotContain("OnJoinRoomSucc", Game.Lua("W:JoinRoom('r2')"));
        Game.Capture(() => Engine.ApplicationPause(false));
        Assert.Contains("LUA: OnJoinRoomSucc\tr2", Game.Lua(""));
    }
}
