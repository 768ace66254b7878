// Stand-in for the UniWebView plug-in (the native web view is not rebuilt): loads pages over real HTTP or files and raises the view's events as the native view does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;

public class UniWebView : MonoBehaviour
{
    public delegate void PageStartedDelegate(UniWebView webView, string url);
    public delegate void PageFinishedDelegate(UniWebView webView, int statusCode, string url);
    public delegate void PageErrorReceivedDelegate(UniWebView webView, int errorCode, string errorMessage);
    public delegate void MessageReceivedDelegate(UniWebView webView, UniWebViewMessage message);
    public delegate bool ShouldCloseDelegate(UniWebView webView);
    public delegate void KeyCodeReceivedDelegate(UniWebView webView, int keyCode);
    public delegate void OrientationChangedDelegate(UniWebView webView, ScreenOrientation orientation);

    public event PageStartedDelegate OnPageStarted;
    public event PageFinishedDelegate OnPageFinished;
    public event PageErrorReceivedDelegate OnPageErrorReceived;
    public event MessageReceivedDelegate OnMessageReceived;
    public event ShouldCloseDelegate OnShouldClose;
    public event KeyCodeReceivedDelegate OnKeyCodeReceived;
    public event OrientationChangedDelegate OnOrientationChanged;

    // Android's WebViewClient error codes.
    private const int ErrorConnect = -6;
    private const int ErrorTimeout = -8;
    private const int ErrorUnsupportedScheme = -10;
    private const int ErrorBadUrl = -12;
    private const int ErrorFileNotFound = -14;
    private const int BackKeyCode = 4;

    private static readonly HttpClient Http = new HttpClient(new SocketsHttpHandler { ConnectTimeout = TimeSpan.FromSeconds(5), UseProxy = false })
    {
        Timeout = TimeSpan.FromSeconds(30)
    };

    /// <summary>
    /// The answers come on later frames, as the native view's do: a uniwebview:// URL raises
    /// OnMessageReceived; any other raises OnPageStarted, then OnPageFinished with the HTTP status
    /// (200 for a file), or OnPageErrorReceived when the page cannot be had. An http(s) URL goes
    /// through the engine stand-in's host map (NetworkSettings.HostMap), as the game's other requests do.
    /// </summary>
    public void Load(string url)
    {
        StartCoroutine(Loading(url));
    }

    /// <summary>Stand-in only: the device's back key, as the view gets it (key code 4, then should-close; closing destroys the view).</summary>
    public void PressBackKey()
    {
        OnKeyCodeReceived?.Invoke(this, BackKeyCode);
        if (OnShouldClose == null || OnShouldClose(this))
        {
            Destroy(this);
        }
    }

    /// <summary>Stand-in only: the device turned to the given orientation.</summary>
    public void Rotate(ScreenOrientation orientation)
    {
        OnOrientationChanged?.Invoke(this, orientation);
    }

    private IEnumerator Loading(string url)
    {
        yield return null;
        if (url != null && url.StartsWith("uniwebview://", StringComparison.OrdinalIgnoreCase))
        {
            OnMessageReceived?.Invoke(this, new UniWebViewMessage(url));
            yield break;
        }
        OnPageStarted?.Invoke(this, url);
        Task<(int status, int error, string message)> fetch = Fetch(url);
        yield return new Waiting(fetch);
        var result = fetch.Result;
        if (result.error != 0)
        {
            OnPageErrorReceived?.Invoke(this, result.error, result.message);
        }
        else
        {
            OnPageFinished?.Invoke(this, result.status, url);
        }
    }

    private static async Task<(int status, int error, string message)> Fetch(string url)
    {
        Uri uri;
        if (url == null || !Uri.TryCreate(url, UriKind.Absolute, out uri))
        {
            return (0, ErrorBadUrl, "net::ERR_INVALID_URL");
        }
        if (uri.IsFile)
        {
            return File.Exists(uri.LocalPath) ? (200, 0, null) : (0, ErrorFileNotFound, "net::ERR_FILE_NOT_FOUND");
        }
        if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)
        {
            return (0, ErrorUnsupportedScheme, "net::ERR_UNKNOWN_URL_SCHEME");
        }
        string target;
        if (NetworkSettings.HostMap != null && NetworkSettings.HostMap.TryGetValue(uri.Host, out target))
        {
            var to = new Uri(target);
            uri = new UriBuilder(uri) { Scheme = to.Scheme, Host = to.Host, Port = to.Port }.Uri;
        }
        try
        {
            using (HttpResponseMessage response = await Http.GetAsync(uri))
            {
                return ((int)response.StatusCode, 0, null);
            }
        }
        catch (HttpRequestException e)
        {
            return (0, ErrorConnect, e.Message);
        }
        catch (TaskCanceledException e)
        {
            return (0, ErrorTimeout, e.Message);
        }
    }

    private class Waiting : CustomYieldInstruction
    {
        private readonly Task _task;

        public Waiting(Task task)
        {
            _task = task;
        }

        public override bool keepWaiting
        {
            get { return !_task.IsCompleted; }
        }
    }
}

/// <summary>A message from the page: a uniwebview://path?key=value URL, its query unescaped into Args (a repeated key's values joined by commas).</summary>
public struct UniWebViewMessage
{
    public UniWebViewMessage(string rawMessage)
    {
        RawMessage = rawMessage;
        Args = new Dictionary<string, string>();
        int schemeEnd = rawMessage.IndexOf("://", StringComparison.Ordinal);
        if (schemeEnd < 0)
        {
            Debug.LogError("Bad url scheme. Can not be parsed to UniWebViewMessage: " + rawMessage);
            return;
        }
        Scheme = rawMessage.Substring(0, schemeEnd);
        string[] pathAndQuery = rawMessage.Substring(schemeEnd + 3).Split(new[] { '?' }, 2);
        Path = pathAndQuery[0].TrimEnd('/');
        if (pathAndQuery.Length < 2)
        {
            return;
        }
        foreach (string pair in pathAndQuery[1].Split('&'))
        {
            string[] kv = pair.Split(new[] { '=' }, 2);
            if (kv.Length < 2)
            {
                continue;
            }
            string key = Uri.UnescapeDataString(kv[0].Replace('+', ' '));
            string value = Uri.UnescapeDataString(kv[1].Replace('+', ' '));
            string existing;
            Args[key] = Args.TryGetValue(key, out existing) ? existing + "," + value : value;
        }
    }

    public string RawMessage { get; private set; }
    public string Scheme { get; private set; }
    public string Path { get; private set; }
    public Dictionary<string, string> Args { get; private set; }
}
