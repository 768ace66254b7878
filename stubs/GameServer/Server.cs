// Stand-in for the game's servers (not rebuilt here): the game server (version query and patch files on
// port 80, error reports and ZZ image uploads on port 8080) and WeChat sign-in (port 8081), over HttpListener.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace GameServer
{
    public class ServerOptions
    {
        /// <summary>Folder laid out like StreamingAssets: MD5File.bytes, version.txt, bundles in subfolders.</summary>
        public string Release;
        public string Host = "localhost";
        public int MinimumVer;
        public int PermissionsVer;
        public string Uploads = Path.Combine(Path.GetTempPath(), "gameserver-uploads");
        public int GamePort = 80;
        public int UploadPort = 8080;
        public int WeChatPort = 8081;

        /// <summary>Options as "--name value" pairs, names as the fields (--release, --minimumVer, --gamePort, ...).</summary>
        public static ServerOptions Parse(string[] args)
        {
            var o = new ServerOptions();
            for (int i = 0; i < args.Length; i += 2)
            {
                var field = typeof(ServerOptions).GetField(args[i].TrimStart('-'),
                    System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.IgnoreCase);
                if (field == null || i + 1 >= args.Length)
                {
                    throw new ArgumentException("bad option " + args[i]);
                }
                field.SetValue(o, Convert.ChangeType(args[i + 1], field.FieldType));
            }
            return o;
        }
    }

    /// <summary>A file stored by POST /UploadPlayerZZImg.</summary>
    public record Upload(string FileName, string Path, int Length);

    /// <summary>What a handler answers; Line, when set, is printed instead of the request line.</summary>
    record Reply(int Status, byte[] Body, string ContentType = "text/plain; charset=utf-8", string Line = null)
    {
        public Reply(int status, string text, string contentType = "text/plain; charset=utf-8", string line = null)
            : this(status, Encoding.UTF8.GetBytes(text), contentType, line) { }
    }

    public partial class Server : IDisposable
    {
        public ServerOptions Options { get; }
        private readonly object gate = new object();
        private readonly List<string> errors = new List<string>();
        private readonly List<Upload> uploads = new List<Upload>();
        private readonly List<HttpListener> listeners = new List<HttpListener>();
        private readonly List<Task> loops = new List<Task>();

        public Server(ServerOptions options) => Options = options;

        /// <summary>Messages received on GET /error, in order.</summary>
        public IReadOnlyList<string> Errors { get { lock (gate) return errors.ToArray(); } }

        /// <summary>Files stored by POST /UploadPlayerZZImg, in order.</summary>
        public IReadOnlyList<Upload> Uploads { get { lock (gate) return uploads.ToArray(); } }

        public void Start()
        {
            Directory.CreateDirectory(Options.Uploads);
            Listen(Options.GamePort, HandleGame);
            Listen(Options.UploadPort, HandleUpload);
            Listen(Options.WeChatPort, HandleWeChat);
        }

        public void Stop()
        {
            foreach (var l in listeners)
            {
                l.Close();
            }
            Task.WaitAll(loops.ToArray(), 5000);
            listeners.Clear();
            loops.Clear();
        }

        public void Dispose() => Stop();

        private void Listen(int port, Func<HttpListenerRequest, Reply> handle)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add("http://" + Options.Host + ":" + port + "/");
            listener.Start();
            listeners.Add(listener);
            loops.Add(Task.Run(async () =>
            {
                while (true)
                {
                    HttpListenerContext ctx;
                    try
                    {
                        ctx = await listener.GetContextAsync();
                    }
                    catch (Exception)
                    {
                        return; // closed by Stop
                    }
                    _ = Task.Run(() => Respond(port, ctx, handle));
                }
            }));
        }

        private void Respond(int port, HttpListenerContext ctx, Func<HttpListenerRequest, Reply> handle)
        {
            Reply reply;
            try
            {
                reply = handle(ctx.Request);
            }
            catch (Exception e)
            {
                reply = new Reply(500, e.Message);
            }
            Console.WriteLine(reply.Line ?? port + " " + ctx.Request.HttpMethod + " " + ctx.Request.Url.PathAndQuery + " -> " + reply.Status);
            ctx.Response.StatusCode = reply.Status;
            ctx.Response.ContentType = reply.ContentType;
            ctx.Response.Close(reply.Body, false);
        }

        private static byte[] ReadBody(HttpListenerRequest req)
        {
            using (var ms = new MemoryStream())
            {
                req.InputStream.CopyTo(ms);
                return ms.ToArray();
            }
        }
    }
}
