// Stand-in for WeChat sign-in (https://api.weixin.qq.com/sns/oauth2/..., not rebuilt here): the game's host map
// points that host at this port. Tokens are derived from the code; each code works once, as WeChat's do.
using System;
using System.Collections.Generic;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Server
    {
        private readonly HashSet<string> usedCodes = new HashSet<string>();
        /// <summary>Refresh tokens issued, with the openid they belong to.</summary>
        private readonly Dictionary<string, string> refreshTokens = new Dictionary<string, string>();
        private int refreshCount;

        private static string Hash(string text)
        {
            return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
        }

        private static Reply Json(JObject o)
        {
            return new Reply(200, o.ToString(Newtonsoft.Json.Formatting.None), "application/json");
        }

        private static JObject Token(string access, string refresh, string openid)
        {
            return new JObject
            {
                ["access_token"] = access, ["expires_in"] = 7200, ["refresh_token"] = refresh,
                ["openid"] = openid, ["scope"] = "snsapi_userinfo",
            };
        }

        private Reply HandleWeChat(HttpListenerRequest req)
        {
            string path = req.Url.AbsolutePath;
            if (req.HttpMethod == "GET" && path == "/sns/oauth2/access_token")
            {
                string code = req.QueryString["code"];
                // Tokens and openid are hashes of the code, so every new code gives a new openid,
                // unlike WeChat, where the openid belongs to the user and app. The appid and
                // secret are not checked here.
                string refresh = "RT_" + Hash("refresh|" + code), openid = "o" + Hash("openid|" + code).Substring(0, 27);
                lock (gate)
                {
                    if (string.IsNullOrEmpty(code) || !usedCodes.Add(code))
                    {
                        return Json(string.IsNullOrEmpty(code) ? new JObject { ["errcode"] = 40029, ["errmsg"] = "invalid code" }
                            : new JObject { ["errcode"] = 40163, ["errmsg"] = "code been used" });
                    }
                    refreshTokens[refresh] = openid;
                }
                JObject token = Token("AT_" + Hash("access|" + code), refresh, openid);
                token["unionid"] = "u" + Hash("unionid|" + code).Substring(0, 27);
                return Json(token);
            }
            if (req.HttpMethod == "GET" && path == "/sns/oauth2/refresh_token")
            {
                string refresh = req.QueryString["refresh_token"] ?? "";
                lock (gate)
                {
                    if (refreshTokens.TryGetValue(refresh, out string openid))
                    {
                        // Refresh tokens here never expire and live only in memory, whereas
                        // WeChat's last 30 days.
                        return Json(Token("AT_" + Hash("access|" + refresh + "|" + ++refreshCount), refresh, openid));
                    }
                }
                return Json(new JObject { ["errcode"] = 40030, ["errmsg"] = "invalid refresh_token" });
            }
            return new Reply(404, "not found");
        }
    }
}
