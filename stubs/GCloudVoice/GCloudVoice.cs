// Stand-in for Tencent's GVoice SDK (the voice service is not rebuilt): the engine GVoiceObj drives, with rooms, and voice messages kept in a local store.
using System;
using System.Collections.Generic;
using System.IO;
using static gcloud_voice.IGCloudVoice.GCloudVoiceCompleteCode;

namespace gcloud_voice
{
    public enum GCloudVoiceMode
    {
        RealTime,
        Messages
    }

    // Requests complete on the next Poll, as in the SDK.
    public abstract class IGCloudVoice
    {
        public enum GCloudVoiceCompleteCode
        {
            GV_ON_JOINROOM_SUCC,
            GV_ON_JOINROOM_SVR_ERR,
            GV_ON_QUITROOM_SUCC,
            GV_ON_MESSAGE_KEY_APPLIED_SUCC,
            GV_ON_UPLOAD_RECORD_DONE,
            GV_ON_UPLOAD_RECORD_ERROR,
            GV_ON_DOWNLOAD_RECORD_DONE,
            GV_ON_DOWNLOAD_RECORD_ERROR,
            GV_ON_PLAYFILE_DONE
        }

        public event Action<GCloudVoiceCompleteCode, string, int> OnJoinRoomComplete;
        public event Action<GCloudVoiceCompleteCode, string, int> OnQuitRoomComplete;
        /// <summary>
        /// Never raised in this stub. The SDK raises it in a real-time room as members start and
        /// stop speaking.
        /// </summary>
        public event Action<int[], int> OnMemberVoice;
        public event Action<GCloudVoiceCompleteCode> OnApplyMessageKeyComplete;
        public event Action<GCloudVoiceCompleteCode, string, string> OnUploadReccordFileComplete;
        public event Action<GCloudVoiceCompleteCode, string, string> OnDownloadRecordFileComplete;
        public event Action<GCloudVoiceCompleteCode, string> OnPlayRecordFilComplete;

        private const int Fail = 1;
        private static readonly string Store = Directory.CreateDirectory(Path.GetTempPath() + "gcloudvoice-store").FullName;
        private readonly Queue<Action> _completions = new Queue<Action>();
        private readonly Dictionary<string, int> _rooms = new Dictionary<string, int>();
        private string _recordingPath;
        private string _playingPath;

        private bool _paused;

        // Stand-in only, for tests.
        public GCloudVoiceMode Mode { get; private set; }
        public bool MicOpen { get; private set; }
        public bool SpeakerOpen { get; private set; }

        public int SetAppInfo(string appID, string appKey, string openID)
        {
            return 0;
        }

        public int Init()
        {
            return 0;
        }

        public int Poll()
        {
            for (int n = _paused ? 0 : _completions.Count; n > 0; n--)
            {
                _completions.Dequeue()();
            }
            return 0;
        }

        public int Pause()
        {
            _paused = true;
            return 0;
        }

        public int Resume()
        {
            _paused = false;
            return 0;
        }

        public int SetMode(GCloudVoiceMode mode)
        {
            Mode = mode;
            return 0;
        }

        /// <summary>
        /// msTimeout is ignored here and a join never times out, unlike the SDK, which reports a
        /// timeout when the server does not answer in time.
        /// </summary>
        public int JoinTeamRoom(string roomName, int msTimeout)
        {
            return Later(() =>
            {
                if (string.IsNullOrEmpty(roomName))
                {
                    OnJoinRoomComplete?.Invoke(GV_ON_JOINROOM_SVR_ERR, roomName, 0);
                    return;
                }
                _rooms.TryAdd(roomName, _rooms.Count + 1);
                OnJoinRoomComplete?.Invoke(GV_ON_JOINROOM_SUCC, roomName, _rooms[roomName]);
            });
        }

        public int QuitRoom(string roomName, int msTimeout)
        {
            if (!_rooms.Remove(roomName ?? "", out int memberId))
            {
                return Fail;
            }
            return Later(() => OnQuitRoomComplete?.Invoke(GV_ON_QUITROOM_SUCC, roomName, memberId));
        }

        public int OpenMic()
        {
            MicOpen = true;
            return 0;
        }

        public int CloseMic()
        {
            MicOpen = false;
            return 0;
        }

        public int OpenSpeaker()
        {
            SpeakerOpen = true;
            return 0;
        }

        public int CloseSpeaker()
        {
            SpeakerOpen = false;
            return 0;
        }

        public int ApplyMessageKey(int msTimeout)
        {
            return Later(() => OnApplyMessageKeyComplete?.Invoke(GV_ON_MESSAGE_KEY_APPLIED_SUCC));
        }

        public int StartRecording(string filePath)
        {
            _recordingPath = filePath;
            return 0;
        }

        // No microphone: an empty AMR file.
        public int StopRecording()
        {
            if (_recordingPath == null)
            {
                return Fail;
            }
            File.WriteAllText(_recordingPath, "#!AMR\n");
            _recordingPath = null;
            return 0;
        }

        /// <summary>
        /// Nothing goes to a server. The file is copied into a folder under the temp path, named by
        /// a new GUID that serves as its file ID, and a download copies it back, so only this
        /// machine can fetch it.
        /// </summary>
        public int UploadRecordedFile(string filePath, int msTimeout)
        {
            return Later(() =>
            {
                string fileId = Guid.NewGuid().ToString("N");
                bool done = Copy(filePath, Path.Combine(Store, fileId));
                OnUploadReccordFileComplete?.Invoke(done ? GV_ON_UPLOAD_RECORD_DONE : GV_ON_UPLOAD_RECORD_ERROR, filePath, done ? fileId : "");
            });
        }

        public int DownloadRecordedFile(string fileID, string downloadFilePath, int msTimeout)
        {
            return Later(() =>
            {
                bool done = Copy(Path.Combine(Store, fileID ?? ""), downloadFilePath);
                OnDownloadRecordFileComplete?.Invoke(done ? GV_ON_DOWNLOAD_RECORD_DONE : GV_ON_DOWNLOAD_RECORD_ERROR, downloadFilePath, fileID);
            });
        }

        /// <summary>
        /// No sound plays. Completion comes on the next Poll whatever the recording's length, and
        /// is dropped if StopPlayFile or another play changed _playingPath first.
        /// </summary>
        public int PlayRecordedFile(string downloadFilePath)
        {
            if (!File.Exists(downloadFilePath))
            {
                return Fail;
            }
            _playingPath = downloadFilePath;
            return Later(() =>
            {
                if (_playingPath == downloadFilePath)
                {
                    OnPlayRecordFilComplete?.Invoke(GV_ON_PLAYFILE_DONE, downloadFilePath);
                }
            });
        }

        public int StopPlayFile()
        {
            _playingPath = null;
            return 0;
        }

        private int Later(Action completion)
        {
            _completions.Enqueue(completion);
            return 0;
        }

        private static bool Copy(string from, string to)
        {
            if (!File.Exists(from))
            {
                return false;
            }
            File.Copy(from, to, true);
            return true;
        }
    }

    public class GCloudVoiceEngine : IGCloudVoice
    {
    }

    public class GCloudVoice
    {
        private static IGCloudVoice _engine;

        public static IGCloudVoice GetEngine()
        {
            return _engine ??= new GCloudVoiceEngine();
        }

        // Stand-in only: the next GetEngine makes a new one.
        public static void Reset()
        {
            _engine = null;
        }
    }
}
