// Stand-in for Tencent's GVoice SDK (the voice service is not rebuilt): the engine GVoiceObj drives, with rooms, and voice messages kept in a local store.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace gcloud_voice
{
    public enum GCloudVoiceMode
    {
        RealTime = 0,
        Messages,
        Translation
    }

    public abstract class IGCloudVoice
    {
        public enum GCloudVoiceCompleteCode
        {
            GV_ON_JOINROOM_SUCC = 1,
            GV_ON_JOINROOM_TIMEOUT,
            GV_ON_JOINROOM_SVR_ERR,
            GV_ON_JOINROOM_UNKNOWN,
            GV_ON_NET_ERR,
            GV_ON_QUITROOM_SUCC,
            GV_ON_MESSAGE_KEY_APPLIED_SUCC,
            GV_ON_MESSAGE_KEY_APPLIED_TIMEOUT,
            GV_ON_MESSAGE_KEY_APPLIED_SVR_ERR,
            GV_ON_MESSAGE_KEY_APPLIED_UNKNOWN,
            GV_ON_UPLOAD_RECORD_DONE,
            GV_ON_UPLOAD_RECORD_ERROR,
            GV_ON_DOWNLOAD_RECORD_DONE,
            GV_ON_DOWNLOAD_RECORD_ERROR,
            GV_ON_PLAYFILE_DONE,
            GV_ON_UNKNOWN
        }

        public delegate void JoinRoomCompleteHandler(GCloudVoiceCompleteCode code, string roomName, int memberID);
        public delegate void QuitRoomCompleteHandler(GCloudVoiceCompleteCode code, string roomName, int memberID);
        public delegate void MemberVoiceHandler(int[] members, int count);
        public delegate void ApplyMessageKeyCompleteHandler(GCloudVoiceCompleteCode code);
        public delegate void UploadReccordFileCompleteHandler(GCloudVoiceCompleteCode code, string filepath, string fileid);
        public delegate void DownloadRecordFileCompleteHandler(GCloudVoiceCompleteCode code, string filepath, string fileid);
        public delegate void PlayRecordFilCompleteHandler(GCloudVoiceCompleteCode code, string filepath);

        public abstract event JoinRoomCompleteHandler OnJoinRoomComplete;
        public abstract event QuitRoomCompleteHandler OnQuitRoomComplete;
        public abstract event MemberVoiceHandler OnMemberVoice;
        public abstract event ApplyMessageKeyCompleteHandler OnApplyMessageKeyComplete;
        public abstract event UploadReccordFileCompleteHandler OnUploadReccordFileComplete;
        public abstract event DownloadRecordFileCompleteHandler OnDownloadRecordFileComplete;
        public abstract event PlayRecordFilCompleteHandler OnPlayRecordFilComplete;

        public abstract int SetAppInfo(string appID, string appKey, string openID);
        public abstract int Init();
        public abstract int Poll();
        public abstract int Pause();
        public abstract int Resume();
        public abstract int SetMode(GCloudVoiceMode mode);
        public abstract int JoinTeamRoom(string roomName, int msTimeout);
        public abstract int QuitRoom(string roomName, int msTimeout);
        public abstract int OpenMic();
        public abstract int CloseMic();
        public abstract int OpenSpeaker();
        public abstract int CloseSpeaker();
        public abstract int ApplyMessageKey(int msTimeout);
        public abstract int StartRecording(string filePath);
        public abstract int StopRecording();
        public abstract int UploadRecordedFile(string filePath, int msTimeout);
        public abstract int DownloadRecordedFile(string fileID, string downloadFilePath, int msTimeout);
        public abstract int PlayRecordedFile(string downloadFilePath);
        public abstract int StopPlayFile();
    }

    public class GCloudVoice
    {
        private static GCloudVoiceEngine _engine;

        public static IGCloudVoice GetEngine()
        {
            if (_engine == null)
            {
                _engine = new GCloudVoiceEngine();
            }
            return _engine;
        }

        /// <summary>Stand-in only: drops the engine (its rooms, handlers and pending completions); the next GetEngine makes a new one.</summary>
        public static void Reset()
        {
            _engine = null;
        }
    }

    /// <summary>
    /// Requests are answered on the next Poll, as the SDK's completions are. A recording is an AMR file of
    /// no-data frames (there is no microphone), one per 20 ms recorded; uploads go to a folder under the
    /// system temp dir, named by their file id.
    /// </summary>
    public class GCloudVoiceEngine : IGCloudVoice
    {
        private const int Succ = 0;
        private const int NeedInit = 0x1003;
        private const int RecordingErr = 0x1004;
        private const int ModeStateErr = 0x1006;
        private const int ParamInvalid = 0x1007;
        private const int PathAccessErr = 0x3002;

        private readonly Queue<Action> _completions = new Queue<Action>();
        private readonly Dictionary<string, int> _rooms = new Dictionary<string, int>();
        private string _appId;
        private int _lastMemberId;
        private string _recordingPath;
        private Stopwatch _recordingTime;
        private string _playingPath;

        public override event JoinRoomCompleteHandler OnJoinRoomComplete;
        public override event QuitRoomCompleteHandler OnQuitRoomComplete;
#pragma warning disable 67 // no other member speaks here
        public override event MemberVoiceHandler OnMemberVoice;
#pragma warning restore 67
        public override event ApplyMessageKeyCompleteHandler OnApplyMessageKeyComplete;
        public override event UploadReccordFileCompleteHandler OnUploadReccordFileComplete;
        public override event DownloadRecordFileCompleteHandler OnDownloadRecordFileComplete;
        public override event PlayRecordFilCompleteHandler OnPlayRecordFilComplete;

        /// <summary>Stand-in only: the folder that holds uploaded voice messages.</summary>
        public static string StorePath = Path.Combine(Path.GetTempPath(), "gcloudvoice-store");

        // Stand-in only: the engine's state, for tests.
        public bool Initialized { get; private set; }
        public bool Paused { get; private set; }
        public GCloudVoiceMode Mode { get; private set; }
        public bool MicOpen { get; private set; }
        public bool SpeakerOpen { get; private set; }

        public override int SetAppInfo(string appID, string appKey, string openID)
        {
            if (string.IsNullOrEmpty(appID))
            {
                return ParamInvalid;
            }
            _appId = appID;
            return Succ;
        }

        public override int Init()
        {
            if (_appId == null)
            {
                return NeedInit;
            }
            Initialized = true;
            return Succ;
        }

        /// <summary>Raises the completions of the requests made since the last Poll (none while paused).</summary>
        public override int Poll()
        {
            if (Paused)
            {
                return Succ;
            }
            for (int n = _completions.Count; n > 0; n--)
            {
                _completions.Dequeue()();
            }
            return Succ;
        }

        public override int Pause()
        {
            Paused = true;
            return Succ;
        }

        public override int Resume()
        {
            Paused = false;
            return Succ;
        }

        public override int SetMode(GCloudVoiceMode mode)
        {
            Mode = mode;
            return Succ;
        }

        public override int JoinTeamRoom(string roomName, int msTimeout)
        {
            if (!Initialized)
            {
                return NeedInit;
            }
            _completions.Enqueue(() =>
            {
                if (string.IsNullOrEmpty(roomName))
                {
                    OnJoinRoomComplete?.Invoke(GCloudVoiceCompleteCode.GV_ON_JOINROOM_SVR_ERR, roomName, 0);
                    return;
                }
                if (!_rooms.ContainsKey(roomName))
                {
                    _rooms[roomName] = ++_lastMemberId;
                }
                OnJoinRoomComplete?.Invoke(GCloudVoiceCompleteCode.GV_ON_JOINROOM_SUCC, roomName, _rooms[roomName]);
            });
            return Succ;
        }

        public override int QuitRoom(string roomName, int msTimeout)
        {
            int memberId;
            if (roomName == null || !_rooms.TryGetValue(roomName, out memberId))
            {
                return ParamInvalid;
            }
            _rooms.Remove(roomName);
            if (_rooms.Count == 0)
            {
                MicOpen = false;
                SpeakerOpen = false;
            }
            _completions.Enqueue(() =>
            {
                OnQuitRoomComplete?.Invoke(GCloudVoiceCompleteCode.GV_ON_QUITROOM_SUCC, roomName, memberId);
            });
            return Succ;
        }

        /// <summary>The mic and the speaker open only in a room, as in the SDK.</summary>
        public override int OpenMic()
        {
            if (_rooms.Count == 0)
            {
                return ModeStateErr;
            }
            MicOpen = true;
            return Succ;
        }

        public override int CloseMic()
        {
            MicOpen = false;
            return Succ;
        }

        public override int OpenSpeaker()
        {
            if (_rooms.Count == 0)
            {
                return ModeStateErr;
            }
            SpeakerOpen = true;
            return Succ;
        }

        public override int CloseSpeaker()
        {
            SpeakerOpen = false;
            return Succ;
        }

        public override int ApplyMessageKey(int msTimeout)
        {
            if (!Initialized)
            {
                return NeedInit;
            }
            _completions.Enqueue(() => OnApplyMessageKeyComplete?.Invoke(GCloudVoiceCompleteCode.GV_ON_MESSAGE_KEY_APPLIED_SUCC));
            return Succ;
        }

        public override int StartRecording(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                return ParamInvalid;
            }
            if (_recordingPath != null)
            {
                return RecordingErr;
            }
            string dir = Path.GetDirectoryName(Path.GetFullPath(filePath));
            if (!Directory.Exists(dir))
            {
                return PathAccessErr;
            }
            _recordingPath = filePath;
            _recordingTime = Stopwatch.StartNew();
            return Succ;
        }

        /// <summary>Writes the recording: an AMR-NB file of "no data" frames, one per 20 ms (at least one).</summary>
        public override int StopRecording()
        {
            if (_recordingPath == null)
            {
                return RecordingErr;
            }
            int frames = Math.Max(1, (int)(_recordingTime.ElapsedMilliseconds / 20));
            byte[] amr = new byte[6 + frames];
            "#!AMR\n"u8.CopyTo(amr);
            Array.Fill(amr, (byte)0x7C, 6, frames);
            string path = _recordingPath;
            _recordingPath = null;
            try
            {
                File.WriteAllBytes(path, amr);
            }
            catch (IOException)
            {
                return PathAccessErr;
            }
            return Succ;
        }

        public override int UploadRecordedFile(string filePath, int msTimeout)
        {
            if (!Initialized)
            {
                return NeedInit;
            }
            _completions.Enqueue(() =>
            {
                if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
                {
                    OnUploadReccordFileComplete?.Invoke(GCloudVoiceCompleteCode.GV_ON_UPLOAD_RECORD_ERROR, filePath, "");
                    return;
                }
                string fileId = Guid.NewGuid().ToString("N").ToUpperInvariant();
                Directory.CreateDirectory(StorePath);
                File.Copy(filePath, Path.Combine(StorePath, fileId));
                OnUploadReccordFileComplete?.Invoke(GCloudVoiceCompleteCode.GV_ON_UPLOAD_RECORD_DONE, filePath, fileId);
            });
            return Succ;
        }

        public override int DownloadRecordedFile(string fileID, string downloadFilePath, int msTimeout)
        {
            if (!Initialized)
            {
                return NeedInit;
            }
            _completions.Enqueue(() =>
            {
                string stored = string.IsNullOrEmpty(fileID) || Path.GetFileName(fileID) != fileID ? null : Path.Combine(StorePath, fileID);
                if (stored == null || !File.Exists(stored) || string.IsNullOrEmpty(downloadFilePath))
                {
                    OnDownloadRecordFileComplete?.Invoke(GCloudVoiceCompleteCode.GV_ON_DOWNLOAD_RECORD_ERROR, downloadFilePath, fileID);
                    return;
                }
                try
                {
                    File.Copy(stored, downloadFilePath, true);
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                {
                    OnDownloadRecordFileComplete?.Invoke(GCloudVoiceCompleteCode.GV_ON_DOWNLOAD_RECORD_ERROR, downloadFilePath, fileID);
                    return;
                }
                OnDownloadRecordFileComplete?.Invoke(GCloudVoiceCompleteCode.GV_ON_DOWNLOAD_RECORD_DONE, downloadFilePath, fileID);
            });
            return Succ;
        }

        /// <summary>A missing file fails at once, as in the SDK; otherwise the play is done on the next Poll unless stopped first.</summary>
        public override int PlayRecordedFile(string downloadFilePath)
        {
            if (string.IsNullOrEmpty(downloadFilePath) || !File.Exists(downloadFilePath))
            {
                return PathAccessErr;
            }
            _playingPath = downloadFilePath;
            _completions.Enqueue(() =>
            {
                if (_playingPath != downloadFilePath)
                {
                    return;
                }
                _playingPath = null;
                OnPlayRecordFilComplete?.Invoke(GCloudVoiceCompleteCode.GV_ON_PLAYFILE_DONE, downloadFilePath);
            });
            return Succ;
        }

        public override int StopPlayFile()
        {
            _playingPath = null;
            return Succ;
        }
    }
}
