// Stand-in for the UniWebView plug-in (the native web view is not rebuilt): loads pages over real HTTP or files and raises the view's events as the native view does.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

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

    /// <summary>
    /// On later frames: a uniwebview:// URL raises a message; an http(s) or file URL raises started, then
    /// finished with the status, or an error when no page came (fetched with the engine's WWW); any other
    /// scheme raises started, then an error.
    /// </summary>
    public void Load(string url)
    {
        StartCoroutine(Loading(url));
    }

    /// <summary>Stand-in only: the device's back key (key code 4, then should-close; closing destroys the view).</summary>
    public void PressBackKey()
    {
        OnKeyCodeReceived?.Invoke(this, 4);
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
        Uri uri;
        string scheme = Uri.TryCreate(url, UriKind.Absolute, out uri) ? uri.Scheme : null;
        if (scheme == "uniwebview")
        {
            OnMessageReceived?.Invoke(this, new UniWebViewMessage(url));
            yield break;
        }
        OnPageStarted?.Invoke(this, url);
        if (scheme != "http" && scheme != "https" && scheme != "file")
        {
            OnPageErrorReceived?.Invoke(this, -10, "net::ERR_UNKNOWN_URL_SCHEME");
            yield break;
        }
        var page = new WWW(url);
        yield return page;
        // WWW's error is null on success, "404 Not Found" for an HTTP error status, else what failed.
        int status = 200;
        if (page.error == null || int.TryParse(page.error.Split(' ')[0], out status))
        {
            OnPageFinished?.Invoke(this, status, url);
        }
        else
        {
            OnPageErrorReceived?.Invoke(this, -6, page.error);
        }
    }
}

/// <summary>A uniwebview://path?key=value URL; Args holds its query, unescaped (a repeated key's values joined by commas).</summary>
public struct UniWebViewMessage
{
    public UniWebViewMessage(string rawMessage)
    {
        Args = new Dictionary<string, string>();
        int query = rawMessage.IndexOf('?');
        foreach (string pair in (query < 0 ? "" : rawMessage.Substring(query + 1)).Split('&'))
        {
            string[] kv = pair.Split('=', 2);
            if (kv.Length == 2)
            {
                string key = Uri.UnescapeDataString(kv[0].Replace('+', ' '));
                string value = Uri.UnescapeDataString(kv[1].Replace('+', ' '));
                Args[key] = Args.TryGetValue(key, out string old) ? old + "," + value : value;
            }
        }
    }

    public Dictionary<string, string> Args { get; private set; }
}
