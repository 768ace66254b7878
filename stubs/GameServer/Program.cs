// Stand-in for the game's servers, as a program: starts GameServer.Server with the options given and runs until
// Ctrl+C (or until killed).
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            ServerOptions options;
            try
            {
                options = ServerOptions.Parse(args);
                if (options.Release == null)
                {
                    throw new ArgumentException("--release <folder> is required");
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
                Console.Error.WriteLine("usage: GameServer --release <folder> [--host localhost] [--minimumVer N] [--permissionsVer N]"
                    + " [--uploads <folder>] [--gamePort 80] [--uploadPort 8080] [--wechatPort 8081]");
                return 2;
            }
            using (var server = new Server(options))
            {
                server.Start();
                Console.WriteLine("GameServer: release " + options.Release + " on " + options.Host + " ports "
                    + options.GamePort + ", " + options.UploadPort + ", " + options.WeChatPort + "; uploads in " + options.Uploads);
                var quit = new ManualResetEventSlim();
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; quit.Set(); };
                quit.Wait();
            }
            return 0;
        }
    }
}
