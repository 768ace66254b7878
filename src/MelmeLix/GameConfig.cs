using System;

namespace MelmeLix
{
    /// <summary>
    /// The game's settings. Uri is the game server's host (this machine unless GAME_SERVER_HOST names another).
    /// </summary>
    public static class GameConfig
    {
        public static string Uri = Environment.GetEnvironmentVariable("GAME_SERVER_HOST") ?? "localhost";

        public static bool EnablePatch = true;

        /// <summary>
        /// The app's own version number, compared with the server's minimumVer and permissionsVer.
        /// </summary>
        public static string CsVersion = "100";

        public static string GetCsVersion()
        {
            return CsVersion;
        }
    }
}
