// Stand-in for the engine's network layer under WWW and UnityWebRequest: real HTTP over HttpClient, a plain
// path or file:// URL read from disk, and a host map (a setting of this stand-in, not Unity's) that sends a
// named host such as api.weixin.qq.com to a server on this machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public static class NetworkSettings
    {
        /// <summary>Host -> base URL ("http://localhost:8081"): a request to that host gets the base's scheme,
        /// host and port, keeping its path and query. Filled at start from UNITY_HOST_MAP="host=url;host2=url2".</summary>
        public static Dictionary<string, string> HostMap = Parse(Environment.GetEnvironmentVariable("UNITY_HOST_MAP"));

        static Dictionary<string, string> Parse(string setting)
        {
            var map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string entry in (setting ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                int eq = entry.IndexOf('=');
                if (eq > 0)
                {
                    map[entry.Substring(0, eq).Trim()] = entry.Substring(eq + 1).Trim();
                }
            }
            return map;
        }

        internal static Uri Map(string url)
        {
            var uri = new Uri(url);
            string target;
            if (HostMap == null || !HostMap.TryGetValue(uri.Host, out target))
            {
                return uri;
            }
            var to = new Uri(target);
            return new UriBuilder(uri) { Scheme = to.Scheme, Host = to.Host, Port = to.Port }.Uri;
        }
    }

    internal sealed class WebResult
    {
        public byte[] Data = new byte[0];
        public long Status;
        public string Reason;
        /// <summary>Set when no answer came (refused, unreachable, timed out, file missing).</summary>
        public string NetworkError;
    }

    internal static class WebTransport
    {
        static readonly HttpClient client = new HttpClient(new SocketsHttpHandler
        {
            ConnectTimeout = TimeSpan.FromSeconds(5),
            UseProxy = false
        })
        {
            Timeout = TimeSpan.FromSeconds(30)
        };

        public static Task<WebResult> Start(string method, string url, HttpContent body)
        {
            return Task.Run(() => Run(method, url, body));
        }

        static async Task<WebResult> Run(string method, string url, HttpContent body)
        {
            var result = new WebResult();
            try
            {
                if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) || !url.Contains("://"))
                {
                    string path = url.Contains("://") ? new Uri(url).LocalPath : url;
                    result.Data = await File.ReadAllBytesAsync(path);
                    result.Status = 200;
                    return result;
                }
                using (var request = new HttpRequestMessage(new HttpMethod(method), NetworkSettings.Map(url)) { Content = body })
                using (HttpResponseMessage response = await client.SendAsync(request))
                {
                    result.Status = (long)response.StatusCode;
                    result.Reason = response.ReasonPhrase;
                    result.Data = await response.Content.ReadAsByteArrayAsync();
                }
            }
            catch (Exception e)
            {
                result.NetworkError = e.InnerException != null ? e.InnerException.Message : e.Message;
            }
            return result;
        }
    }
}
