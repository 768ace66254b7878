// Stand-in for the game's own server (not rebuilt here): port 80 answers Patch's version query and serves
// release files as "<md5>!<name>"; port 8080 takes ErrUploader's error reports and PlatformWrapper's ZZ image uploads.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Server
    {
        private static string Md5Hex(byte[] bytes)
        {
            return Convert.ToHexString(MD5.HashData(bytes)).ToLowerInvariant();
        }

        private Reply HandleGame(HttpListenerRequest req)
        {
            string path = req.Url.AbsolutePath;
            if (req.HttpMethod == "POST" && path == "/php.action")
            {
                JObject body;
                try
                {
                    body = JObject.Parse(Encoding.UTF8.GetString(ReadBody(req)));
                }
                catch (JsonException)
                {
                    return new Reply(400, "bad json");
                }
                if ((string)body["cmd"] != "version")
                {
                    return new Reply(400, "unknown cmd");
                }
                string versionFile = Path.Combine(Options.Release, "version.txt");
                if (!File.Exists(versionFile))
                {
                    return new Reply(404, "no version.txt in the release");
                }
                var answer = new JObject
                {
                    ["version"] = Md5Hex(File.ReadAllBytes(versionFile)) + "!version.txt",
                    ["url"] = "http://" + Options.Host + ":" + Options.GamePort,
                    ["minimumVer"] = Options.MinimumVer,
                    ["permissionsVer"] = Options.PermissionsVer,
                };
                return new Reply(200, answer.ToString(Formatting.None), "application/json");
            }
            // /AssetBundles/<Platform>/<dir...>/<md5>!<name>; <dir> may be empty (Patch then sends "//").
            string[] parts = Uri.UnescapeDataString(path).Split('/', StringSplitOptions.RemoveEmptyEntries);
            if (req.HttpMethod == "GET" && parts.Length >= 3 && parts[0] == "AssetBundles")
            {
                string last = parts[parts.Length - 1];
                int bang = last.IndexOf('!');
                if (bang > 0 && Options.Release != null)
                {
                    string root = Path.GetFullPath(Options.Release);
                    string rel = Path.Combine(parts.Skip(2).Take(parts.Length - 3).Append(last.Substring(bang + 1)).ToArray());
                    string file = Path.GetFullPath(Path.Combine(root, rel));
                    if (file.StartsWith(root + Path.DirectorySeparatorChar) && File.Exists(file))
                    {
                        byte[] bytes = File.ReadAllBytes(file);
                        if (Md5Hex(bytes) == last.Substring(0, bang))
                        {
                            return new Reply(200, bytes, "application/octet-stream");
                        }
                    }
                }
            }
            return new Reply(404, "not found");
        }

        private Reply HandleUpload(HttpListenerRequest req)
        {
            string path = req.Url.AbsolutePath;
            if (req.HttpMethod == "GET" && path == "/error")
            {
                string msg = req.QueryString["err"] ?? "";
                lock (gate)
                {
                    errors.Add(msg);
                }
                return new Reply(200, "ok", line: "error: " + msg);
            }
            if (req.HttpMethod == "POST" && path == "/UploadPlayerZZImg")
            {
                var (fileName, data) = FindFilePart(req, "user_zzimg");
                if (fileName == null)
                {
                    return new Reply(400, "no user_zzimg file");
                }
                string file = Path.Combine(Options.Uploads, fileName);
                File.WriteAllBytes(file, data);
                lock (gate)
                {
                    uploads.Add(new Upload(fileName, file, data.Length));
                }
                return new Reply(200, "uploaded " + fileName);
            }
            return new Reply(404, "not found");
        }

        /// <summary>The file part named <paramref name="name"/> of a multipart/form-data body (null name when absent).
        /// Parameters may be quoted (curl) or not (.NET's MultipartFormDataContent).</summary>
        private static (string, byte[]) FindFilePart(HttpListenerRequest req, string name)
        {
            var boundary = Regex.Match(req.ContentType ?? "", "boundary=\"?([^\";]+)");
            // Latin-1 maps bytes to chars one to one, so the text keeps the file's bytes.
            string body = Encoding.Latin1.GetString(ReadBody(req));
            foreach (string part in boundary.Success ? body.Split("--" + boundary.Groups[1].Value) : new string[0])
            {
                int end = part.IndexOf("\r\n\r\n");
                string head = end < 0 ? "" : part.Substring(0, end);
                var file = Regex.Match(head, "; *filename=\"?([^\";\r\n]+)");
                if (Regex.IsMatch(head, "; *name=\"?" + name + "(?=[\";\r]|$)") && file.Success && part.EndsWith("\r\n"))
                {
                    string fileName = Encoding.UTF8.GetString(Encoding.Latin1.GetBytes(file.Groups[1].Value));
                    return (Path.GetFileName(fileName), Encoding.Latin1.GetBytes(part.Substring(end + 4, part.Length - end - 6)));
                }
            }
            return (null, null);
        }
    }
}
