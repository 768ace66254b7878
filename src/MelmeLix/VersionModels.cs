using System;

namespace MelmeLix
{
    /// <summary>
    /// version.txt: the version name, where to download the app and the resources, and the MD5 list's file name.
    /// </summary>
    [Serializable]
    public class AppVersion
    {
        public string version;
        public string app_download_url;
        public string res_download_url;
        public string md5file;
    }

    /// <summary>
    /// One line of MD5File.bytes: "name|md5|size", size in KB.
    /// </summary>
    public class MD5Data
    {
        public string name;
        public string md5;
        public int size;
    }

    public enum VersionResType
    {
        DownloadFail,
        DownloadSuccess,
        Different,
        Unusual
    }

    public enum DownloadStatus
    {
        Done,
        Failed,
        Unusual
    }

    /// <summary>
    /// The version query sent to the game server: {"cmd":"version","args":{"platform":"android"}}.
    /// </summary>
    [Serializable]
    public class VersionNameCmdModel
    {
        public string cmd;
        public VersionNameArgsModel args;
    }

    [Serializable]
    public class VersionNameArgsModel
    {
        public string platform;
    }

    /// <summary>
    /// The server's answer: the version file's name ("md5!version.txt"), the download url and the version limits.
    /// </summary>
    [Serializable]
    public class VersionNameResultModel
    {
        public string version;
        public string url;
        public int minimumVer;
        public int permissionsVer;
    }
}
