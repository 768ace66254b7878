/*
 * Wraps the GCloud voice engine as a Unity singleton component that runs only on iOS and Android.
 * Awake creates and initializes the engine with a user id taken from PlatformWrapper, then
 * subscribes completion handlers that forward results back to PlatformWrapper. Update polls the
 * engine every frame while it exists. On other platforms every public call returns early, and the
 * int-returning ones return 0. Recorded, uploaded, downloaded and played files all live under
 * Application.temporaryCachePath, and a finished upload renames the local file to the returned
 * file id.
 */
using UnityEngine;
using System;
using System.IO;
using gcloud_voice;

public class GVoiceObj : MonoBehaviour
{
	private IGCloudVoice _gcloudEngine;
	private string _userId;
	private bool _voiceEnabled = false;
	/// <summary>
	/// Set in Awake; GetInstance creates a host GameObject when it is still null.
	/// </summary>
	public static GVoiceObj Instance;
	
	void Awake()
    {
		Instance = this;
        // Keeps the engine and its subscribed handlers alive across scene loads.
        DontDestroyOnLoad (this);
		
		// On any other platform _voiceEnabled stays false and _gcloudEngine stays null, which is
		// why Update and OnApplicationPause null-check or flag-check before touching it.
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
		{
			_voiceEnabled = true;
		}

		if (!_voiceEnabled) {
			return;
		}
		
       	_gcloudEngine = GCloudVoice.GetEngine ();

		// The user id must be fetched before SetAppInfo, and SetAppInfo comes before Init.
		_userId = PlatformWrapper.Instance.GetUserIdFromLua ();
		
       	_gcloudEngine.SetAppInfo("YOUR_GVOICE_APP_ID", "YOUR_GVOICE_APP_KEY", _userId);

		_gcloudEngine.Init ();
		
		// Listen to the onJoinRoom event
		_gcloudEngine.OnJoinRoomComplete += delegate(IGCloudVoice.GCloudVoiceCompleteCode code, string roomName, int memberID) {
			if (code == IGCloudVoice.GCloudVoiceCompleteCode.GV_ON_JOINROOM_SUCC) {	
				PlatformWrapper.Instance.OnJoinRoomSucc(roomName, memberID);
			} else {
				// A failed join still goes through OnJoinRoomSucc, with room name "Fail" and
				// member id 0, so the receiver tells failure apart by those values.
				PlatformWrapper.Instance.OnJoinRoomSucc("Fail", 0);
			}
		};
		
		// Listen to the onQuitRoom event
		_gcloudEngine.OnQuitRoomComplete += delegate(IGCloudVoice.GCloudVoiceCompleteCode code, string roomName, int memberID) {
			if (code == IGCloudVoice.GCloudVoiceCompleteCode.GV_ON_QUITROOM_SUCC) {	
				// A failed quit is only dropped and is never reported to PlatformWrapper.
				PlatformWrapper.Instance.OnQuitRoomSucc();
			}
		};
		
		// Listen to the OnMemberVoice event
		_gcloudEngine.OnMemberVoice += delegate(int[] members, int count) {
		};

		_gcloudEngine.OnApplyMessageKeyComplete += delegate(IGCloudVoice.GCloudVoiceCompleteCode code)
		{
			UnityEngine.Debug.Log("OnApplyMessageKeyComplete c# callback " + code);
			if (code == IGCloudVoice.GCloudVoiceCompleteCode.GV_ON_MESSAGE_KEY_APPLIED_SUCC)
			{

				UnityEngine.Debug.Log("OnApplyMessageKeyComplete succ11");
				
			}
			else
			{
				UnityEngine.Debug.Log("OnApplyMessageKeyComplete error");
			}
		};

		_gcloudEngine.OnUploadReccordFileComplete += delegate(IGCloudVoice.GCloudVoiceCompleteCode code, string filepath, string fileid)
		{
			UnityEngine.Debug.Log("OnUploadReccordFileComplete c# callback");
			if (code == IGCloudVoice.GCloudVoiceCompleteCode.GV_ON_UPLOAD_RECORD_DONE)
			{
				UnityEngine.Debug.Log("OnUploadReccordFileComplete succ, filepath:" +  filepath + " len:" + fileid.Length + " fileid:" + fileid);

				// For filepath "/cache/a.amr" this gives folderPath "/cache/" and fileName
				// "a.amr", and the file is moved to "/cache/<fileid>". That is the same path
				// DownloadFile writes to and PlayRecordFile reads when given the file id as the
				// name.
				String folderPath = filepath.Substring(0,filepath.LastIndexOf("/")+1);
				String fileName = filepath.Substring (filepath.LastIndexOf ("/") + 1);
				System.IO.File.Move(filepath, folderPath+fileid);
				// The original name is reported, not the renamed one, so the caller can map its
				// own name to the file id.
				PlatformWrapper.Instance.OnUploadReccordFileComplete(fileName, fileid);
			}
			else
			{
				UnityEngine.Debug.Log("OnUploadReccordFileComplete error");
			}
		};
		
		_gcloudEngine.OnDownloadRecordFileComplete += delegate(IGCloudVoice.GCloudVoiceCompleteCode code, string filepath, string fileid)
		{
			UnityEngine.Debug.Log("OnDownloadRecordFileComplete c# callback");
			if (code == IGCloudVoice.GCloudVoiceCompleteCode.GV_ON_DOWNLOAD_RECORD_DONE)
			{
				UnityEngine.Debug.Log("OnDownloadRecordFileComplete succ, filepath:" +  filepath + " fileid:" + fileid);
				// Only the part after the last slash is reported, which matches the name
				// PlayRecordFile expects.
				String fileName = filepath.Substring (filepath.LastIndexOf ("/") + 1);
				PlatformWrapper.Instance.OnDownloadRecordFileComplete(fileName);
			}
			else
			{
				UnityEngine.Debug.Log("OnDownloadRecordFileComplete error");
			}
		};
		
		_gcloudEngine.OnPlayRecordFilComplete += delegate(IGCloudVoice.GCloudVoiceCompleteCode code, string filepath)
		{
			UnityEngine.Debug.Log("OnPlayRecordFilComplete c# callback");
			if (code == IGCloudVoice.GCloudVoiceCompleteCode.GV_ON_PLAYFILE_DONE)
			{
				UnityEngine.Debug.Log("OnPlayRecordFilComplete succ, filepath:" +  filepath);
				// 操作播放完毕
				String fileName = filepath.Substring (filepath.LastIndexOf ("/") + 1);
				PlatformWrapper.Instance.OnPlayRecordFileComplete(fileName);
			}
			else
			{
				UnityEngine.Debug.Log("OnPlayRecordFilComplete error");
			}
		};
	}

	// Use this for initialization
	void Start () 
    {
		
    }
	
	public static GVoiceObj GetInstance()
	{
		// AddComponent runs Awake on the new active GameObject, and Awake sets Instance, so the
		// return below is non-null.
		if (Instance == null)
		{
			var go = new GameObject();
			go.AddComponent<GVoiceObj>();
			go.name = "GVoiceObj";
		}
		
		return Instance;
	}

	// Update is called once per frame
	void Update () 
    {
		if (!_voiceEnabled) {
			return;
		}
		
        if (_gcloudEngine != null) 
        {
            // Engine callbacks are handled through this per-frame Poll.
            _gcloudEngine.Poll ();
        }
	}

	public void SetVoiceMode(string mode)
	{
		if (!_voiceEnabled) {
			return;
		}
		
		// Any value other than exactly "realTime", including null, selects message mode.
		if (mode == "realTime") {
			// 即时通话模式
			_gcloudEngine.SetMode (GCloudVoiceMode.RealTime);
		} else {
			// 语音消息模式
			_gcloudEngine.SetMode (GCloudVoiceMode.Messages);
		}
	}
	
	public void JoinRoom(string roomName)
	{
		if (!_voiceEnabled) {
			return;
		}
		
       	// The same 15000 value is passed to JoinTeamRoom and QuitRoom.
       	_gcloudEngine.JoinTeamRoom (roomName, 15000);
	}

	public void QuitRoom(string roomName)
	{
		if (!_voiceEnabled) {
			return;
		}
		
       	_gcloudEngine.QuitRoom (roomName, 15000);
	}
	
	
	public int OpenSpeaker()
	{
		if (!_voiceEnabled) {
			return 0;
		}
		
      	return _gcloudEngine.OpenSpeaker ();
	}
	
	public int CloseSpeaker()
	{
		if (!_voiceEnabled) {
			return 0;
		}
		
        return _gcloudEngine.CloseSpeaker ();
	}
	
	public int OpenMic()
	{
		if (!_voiceEnabled) {
			return 0;
		}
		
        return _gcloudEngine.OpenMic ();
	}
	
	public int CloseMic()
	{
		if (!_voiceEnabled) {
			return 0;
		}
		
        return _gcloudEngine.CloseMic ();
	}
	
	// 开始录音
	public void StartRecording(string fileName)
	{
		if (!_voiceEnabled) {
			return;
		}
		
      	// With fileName "a.amr" this records to temporaryCachePath + "/a.amr". UploadRecording and
      	// PlayRecordFile build the same path, so the same name must be passed to them.
      	_gcloudEngine.StartRecording (Application.temporaryCachePath + "/" + fileName);
	}

	public void StopRecording()
	{
		if (!_voiceEnabled) {
			return;
		}
		
        _gcloudEngine.StopRecording ();
	}

	public void UploadRecording(string fileName)
	{
		if (!_voiceEnabled) {
			return;
		}
		
        _gcloudEngine.UploadRecordedFile (Application.temporaryCachePath + "/" + fileName, 5000);
	}
	
	// 播放录音文件
	public void PlayRecordFile(string fileName)
	{
		if (!_voiceEnabled) {
			return;
		}
		
        _gcloudEngine.PlayRecordedFile (Application.temporaryCachePath + "/" + fileName);
	}

	public void StopPlayRecordFile()
	{
		if (!_voiceEnabled) {
			return;
		}
		
        _gcloudEngine.StopPlayFile ();
	}

	public void DownloadFile(string fileName)
	{
		if (!_voiceEnabled) {
			return;
		}
		
        // fileName serves both as the remote file id and as the local file name.
        _gcloudEngine.DownloadRecordedFile (fileName, Application.temporaryCachePath + "/" + fileName, 5000);
	}
	
	public void ApplyMessageKey()
	{
		if (!_voiceEnabled) {
			return;
		}
		
        _gcloudEngine.ApplyMessageKey (15000);
	}

	/// <summary>
	/// Forwards the app's pause and resume to the engine. The null checks make this a no-op where
	/// the engine was never created.
	/// </summary>
	public void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
			if (_gcloudEngine == null) {
				return;
			}
            _gcloudEngine.Pause ();
        }
        else
        {
			if (_gcloudEngine == null) {
				return;
			}
            _gcloudEngine.Resume ();
        }
    }
}
