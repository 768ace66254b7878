/*
 * Keeps one component alive across scene loads that sends error text to the game's server over
 * HTTP. GetInstance creates it on demand, and Awake stores the instance and takes the Lua
 * environment. Each message is tagged with the player ID from Lua and sent as an escaped query
 * parameter in a GET request.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MelmeLix;

public class ErrUploader : MonoBehaviour
{

    public static ErrUploader Instance;

    public string curErrMsg = string.Empty;

    public XLua.LuaEnv luaEnv;
    private string playerId;

    public string PlayerId
    {
        get
        {
            if (string.IsNullOrEmpty(playerId))
            {
                playerId = luaEnv.Global.Get<string>("PLAYER_ID");
            }
            return playerId;
        }
    }

    void Awake()
    {
        Instance = this;
        luaEnv = XLuaManager.Instance.GetLuaEnv();

        DontDestroyOnLoad(this);
    }

    public static ErrUploader GetInstance()
    {
        if (Instance == null)
        {
            GameObject gameObj = new GameObject();
            // AddComponent runs Awake at once on this new active object, so Instance is already
            // set by the return below.
            gameObj.AddComponent<ErrUploader>();
            gameObj.name = "ErrUploader";
        }
        return Instance;
    }

    public void UploadErrMsg(string errMsg)
    {
        StartCoroutine(UploadErrMsgReal(errMsg));
    }

    private IEnumerator UploadErrMsgReal(string errMsg)
    {
        if (string.IsNullOrEmpty(errMsg))
        {
            yield break;
        }
        errMsg = "[Player_ID = " + PlayerId + "]  " + errMsg;

        // Only the last message is remembered, so A, A sends once, but A, B, A sends three times.
        // The message is recorded before the request, so a failed send still suppresses the
        // repeat.
        if (errMsg == curErrMsg)
        {
            yield break;
        }
        curErrMsg = errMsg;
        string uploadUri = "http://" + GameConfig.Uri + ":8080/" + "error" + "?err=" + System.Uri.EscapeDataString(errMsg);
        WWW www = new WWW(uploadUri);

        yield return www;

        if (www.error == null)
        {
            print("upload err ok!");
        }
        www.Dispose();
    }
}
