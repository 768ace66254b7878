/*
 * Bridges Lua game scripts to native Android code, Unity Purchasing and web services. Awake
 * publishes the component through the static Instance, and Start binds functions from the Lua
 * global PLATFORM_WRAPPER table to delegate fields. Many public methods pass a request either to a
 * static method of a Java class through a short-lived AndroidJavaObject or to GVoiceObj, while the
 * matching On… and …CallBack methods relay results back to Lua through those delegates. Token
 * exchange with the WeChat OAuth endpoint and the image upload run as coroutines over WWW, QR
 * codes are made and read with ZXing, and in-app purchases go to a Purchaser component that
 * reports back through IapProcess. The relay methods depend on Start having run, because the
 * delegates are set only there.
 */
using System;
using System.Security.Cryptography;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using Random = UnityEngine.Random;
using XLua;
using CompleteProject;


/// <summary>
/// Marks the class for xLua so Lua scripts can call its public members.
/// </summary>
[LuaCallCSharp(GenFlag.No)]
public class PlatformWrapper : MonoBehaviour {

    /// <summary>
    /// Set in Start, whereas Instance is set earlier in Awake; Purchaser reaches this class through
    /// Instance, so code that runs between Awake and Start should use Instance.
    /// </summary>
    public static PlatformWrapper ins;

    /// <summary>
    /// Both values are concatenated into the authorization-code URL in GetTokenFromServer; only
    /// AppId goes into the refresh URL.
    /// </summary>
    private const string AppId = "YOUR_WECHAT_APP_ID";

    private const string AppSecret = "YOUR_WECHAT_APP_SECRET";

    /// <summary>
    /// Created on first use by the capture methods and then reused by every later capture.
    /// </summary>
    private ScreenCapture _screenCapture;

    /// <summary>
    /// Filled by GetTokenByWWW on a successful response and returned by the getters; a failed
    /// request leaves the previous values in place.
    /// </summary>
    private string _accesstoken;
    private string _openid;
    private string _refreshToken;

    private Purchaser _purchaser;

    /// <summary>
    /// Each GetInPath looks up a function in the Lua global PLATFORM_WRAPPER table and binds it to
    /// a delegate type, so the Lua environment must already exist and that table must be populated
    /// when this runs. Several lookups share ShareGameCallBack because each of those Lua functions
    /// is called with a single string.
    /// </summary>
    void Start()
    {
        ins = this;
        _joinSucc = LuaBehaviour.luaEnv.Global.GetInPath<JoinRoomSucc>("PLATFORM_WRAPPER.OnJoinRoomSucc");

        _getZzImgCallback = LuaBehaviour.luaEnv.Global.GetInPath<GetZZImgCallback>("PLATFORM_WRAPPER.GetZZImgCallback");
        _uploadZzImgCallback = LuaBehaviour.luaEnv.Global.GetInPath<UploadZZImgCallback>("PLATFORM_WRAPPER.UploadZZImgCallback");

        _quitSucc = LuaBehaviour.luaEnv.Global.GetInPath<QuitRoomSucc>("PLATFORM_WRAPPER.OnQuitRoomSucc");

        _getUserId = LuaBehaviour.luaEnv.Global.GetInPath<GetUserID>("PLATFORM_WRAPPER.GetUserID");

        _joinPlayRoom = LuaBehaviour.luaEnv.Global.GetInPath<JoinPlayRoom>("PLATFORM_WRAPPER.JoinPlayRoom");

        _joinGameGroup = LuaBehaviour.luaEnv.Global.GetInPath<JoinGameGroup>("PLATFORM_WRAPPER.JoinGameGroup");

        _tokenInfoCallBack = LuaBehaviour.luaEnv.Global.GetInPath<TokenInfoCallBack>("PLATFORM_WRAPPER.OnGetTokenInfo");

        _payCallBack = LuaBehaviour.luaEnv.Global.GetInPath<PayCallBack>("PLATFORM_WRAPPER.OnPayCallBack");

        _aliPayCallback = LuaBehaviour.luaEnv.Global.GetInPath<AliPayCallback>("PLATFORM_WRAPPER.OnAliPayCallback");

        _shareGameCallBack = LuaBehaviour.luaEnv.Global.GetInPath<ShareGameCallBack>("PLATFORM_WRAPPER.ShareGameCallBack");

        _cancelLogin = LuaBehaviour.luaEnv.Global.GetInPath<CancelLogin>("PLATFORM_WRAPPER.OnCancelLogin");

        _purchaseSucc = LuaBehaviour.luaEnv.Global.GetInPath<PurchaseSucc>("PLATFORM_WRAPPER.OnIAPEvent");

        _onUploadReccordFileComplete = LuaBehaviour.luaEnv.Global.GetInPath<UpLoadFileCallBack>("PLATFORM_WRAPPER.OnUploadReccordFileComplete");

        _OnDownloadRecordFileComplete = LuaBehaviour.luaEnv.Global.GetInPath<ShareGameCallBack>("PLATFORM_WRAPPER.OnDownloadRecordFileComplete");
        _OnPlayRecordFilComplete = LuaBehaviour.luaEnv.Global.GetInPath<ShareGameCallBack>("PLATFORM_WRAPPER.OnPlayRecordFilComplete");

        // The Lua handler receives the raw flag from OnApplicationPause: true when the app is
        // paused, false when it resumes.
        _onEnterBackgroundCallBack = LuaBehaviour.luaEnv.Global.GetInPath<EnterBackgroundCallBack>("PLATFORM_WRAPPER.BackToForeGround");

        _onBackKeyDownCallBack = LuaBehaviour.luaEnv.Global.GetInPath<BackKeyDownCallBack>("PLATFORM_WRAPPER.BackKeyDown");
    }

    void Update()
    {

    }

    /// <summary>
    /// Coroutine shared by the first login and the refresh path; type only changes the third
    /// callback argument. The network-error, server-error and success branches each end with a
    /// single _tokenInfoCallBack call.
    /// </summary>
    IEnumerator GetTokenByWWW(string url, string type)
    {
        WWW www = new WWW(url);
        // Suspends the coroutine until the request finishes; the response is read afterwards.
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("---------token error WWW:-------------" + www.error);
            www.Dispose();
            // On failure the openid slot carries an error label and both token strings are empty,
            // so the Lua handler must check the first argument before treating it as an openid.
            _tokenInfoCallBack("network error", String.Empty, string.Empty);
            yield break;
        }
        string result = www.text;
        www.Dispose();
        // JsonUtility fills LoginInfo's fields from matching JSON keys.
        LoginInfo info = JsonUtility.FromJson<LoginInfo>(result);
        // A response whose parsed errmsg is non-null is treated as rejected even though the
        // transfer itself succeeded.
        if (info.errmsg != null)
        {
            Debug.Log("---------token error sever:-------------" + info.errmsg);
            _tokenInfoCallBack("get token error", String.Empty, string.Empty);
            yield break;
        }
        _accesstoken = info.access_token;
        _openid = info.openid;
        _refreshToken = info.refresh_token;
        // After a refresh, the stored and reported refresh token becomes the literal "refresh".
        // For example, a successful RefreshTokenFromServer(x) calls the Lua handler with (openid,
        // access_token, "refresh"), and GetRefreshToken returns "refresh" from then on.
        if(type == "refresh")
        {
            _refreshToken = "refresh";
        }
        Debug.Log("---------get token succ:-------------" + type);
        _tokenInfoCallBack(_openid, _accesstoken, _refreshToken);
    }

    // login 



    public void GetTokenFromServer(string code)
    {
        // The value "cancel" is taken as a cancelled login rather than a code: the Lua cancel
        // handler runs and no request is made.
        if (code == "cancel")
        {
            _cancelLogin();
            return;
        }
        // code is inserted without URL encoding, so it must already be URL-safe.
        string url = "https://api.weixin.qq.com/sns/oauth2/access_token?appid=" + AppId + "&secret=" + AppSecret + "&code=" + code + "&grant_type=authorization_code";
        StartCoroutine(GetTokenByWWW(url, "default"));
    }

    public void RefreshTokenFromServer(string refreshToken)
    {
        // The refresh request carries AppId and the refresh token but not AppSecret.
        string url = "https://api.weixin.qq.com/sns/oauth2/refresh_token?appid=" + AppId + "&grant_type=refresh_token&refresh_token=" + refreshToken;
        StartCoroutine(GetTokenByWWW(url, "refresh"));
    }

    public void WeChatLogin(string code)
    {
        // "default" starts the native login through the Java SDKTool class; any other value is
        // taken as a stored refresh token and exchanged directly, skipping the native flow.
        if(code == "default")
        {
            // AndroidJavaObject works only in an Android player; the using block releases the Java
            // reference right after the call. Every SDKTool and UmengAPI call below follows this
            // pattern.
            using (var SDKTool = new AndroidJavaObject("com.sydavik.xxzzmj.SDKTool"))
            {
                SDKTool.CallStatic("weChatLogin");
            }
        }
        else 
        {
           RefreshTokenFromServer(code); 
        }

    }

    public string GetToken()
    {
        return _accesstoken;
    }

    public string GetOpenId()
    {
        return _openid;
    }

    public string GetRefreshToken()
    {
        return _refreshToken;
    }

    /// <summary>
    /// Created in Awake; listeners attach through GetLoginInvoke.
    /// </summary>
    private UnityEvent _loginEvent;
    public UnityEvent GetLoginInvoke()
    {
        return _loginEvent;
    }


    //  room func

    public void ShareRoom(string msg, string roomID)
    {
        using (var SDKTool = new AndroidJavaObject("com.sydavik.xxzzmj.SDKTool"))
        {
            SDKTool.CallStatic("weChatShare", msg, roomID);
        }

    }

    public void JoinRoom(string roomName)
    {
        // Room, microphone, speaker and recording requests go to the GVoiceObj singleton, and the
        // On… methods below forward results to Lua.
        GVoiceObj.GetInstance().JoinRoom(roomName);
    }

    public void OnJoinRoomSucc(string roomName, int memID)
    {
        // Like the other relay methods, this calls its delegate without a null check, so it throws
        // a NullReferenceException if it is called before Start has assigned the delegate.
        _joinSucc(roomName, memID);
    }

    public void OnPurchaseSucc(string name, string itemID)
    {
        // Shares _purchaseSucc with IapProcess, so both paths reach the same Lua function,
        // OnIAPEvent.
        _purchaseSucc(name, itemID);
    }

    public void QuitRoom(string roomName)
    {
        GVoiceObj.GetInstance().QuitRoom(roomName);
    }

    public void OnQuitRoomSucc()
    {
        _quitSucc();
    }

    public void OpenMic()
    {
        GVoiceObj.GetInstance().OpenMic();
    }

    public void CloseMic()
    {
        GVoiceObj.GetInstance().CloseMic();
    }

    public void OpenSpeaker()
    {
        GVoiceObj.GetInstance().OpenSpeaker();
    }

    public void CloseSpeaker()
    {
        GVoiceObj.GetInstance().CloseSpeaker();
    }


    public string GetUserIdFromLua()
    {
        // A synchronous call into Lua; the returned string comes straight from the Lua function.
        return _getUserId();
    }


     public void JoinPlayRoom(string roomid)
    {
        _joinPlayRoom(roomid);
    }


     public void JoinGameGroup(string groupId)
    {
        _joinGameGroup(groupId);
    }


    //   pay

    public void Pay(string data)
    {
        using (var SDKTool = new AndroidJavaObject("com.sydavik.xxzzmj.SDKTool"))
        {
            // data is passed to the Java payment call unchanged; PayResultCallBack is the matching
            // relay to Lua.
            SDKTool.CallStatic("weChatPay", data);
        }
    }

    public void PayResultCallBack(string result)
    {
        _payCallBack(result);
    }

    public void AliPay(string orderStr)
    {
        using (var SDKTool = new AndroidJavaObject("com.sydavik.xxzzmj.SDKTool"))
        {
            // orderStr is passed unchanged; AliPayResultCallback relays the outcome string to Lua.
            SDKTool.CallStatic("aliPay", orderStr);
        }
    }

    public void AliPayResultCallback(string result)
    {
        _aliPayCallback(result);
    }
    //  share

    public void ShareGame(int type)
    {
        using (var SDKTool = new AndroidJavaObject("com.sydavik.xxzzmj.SDKTool"))
        {
            SDKTool.CallStatic("shareGame", type);
        }
    }

    public void ShareSuccCallBack(string result)
    {
        _shareGameCallBack(result);
    }

    //    IAP

    public void IapProcess(string result, string itemID)
    {
        // Purchaser calls this with "ok" from ProcessPurchase or "cancel" from OnPurchaseFailed,
        // plus the product ID, for example ("ok", "XXZZMJ_Product030").
        _purchaseSucc(result, itemID);
    }

    public void AppPay(string productID)
    {
        // The Purchaser is looked up only on the first call and cached. GameObject.Find sees only
        // active objects, so if no active object named Purchaser exists, Find returns null and the
        // GetComponent call throws.
        if (_purchaser == null)
        {
            _purchaser = GameObject.Find("Purchaser").GetComponent<Purchaser>();//   avoid null reference
        }
        // BuyProductId only logs when purchasing is not initialized or the product is unavailable,
        // so in those cases Lua gets no IapProcess callback.
        _purchaser.BuyProductId(productID);
    }


    public float GetBatteryLevel()
    {
        using (var SDKTool = new AndroidJavaObject("com.sydavik.xxzzmj.SDKTool"))
        {
            // The float is whatever the Java method returns; no range is checked here.
            return SDKTool.CallStatic<float>("getBatteryLevel");
        }
    }


    public void SetVoiceMode(string mode)
    {
        GVoiceObj.GetInstance().SetVoiceMode(mode);
    }

    public void ApplyMessageKey()
    {
        GVoiceObj.GetInstance().ApplyMessageKey();
    }

    public void StartRecording(string fileName)
    {
        GVoiceObj.GetInstance().StartRecording(fileName);
    }

    public void StopRecording()
    {
        GVoiceObj.GetInstance().StopRecording();
    }

    public void UploadRecording(string fileName)
    {
        GVoiceObj.GetInstance().UploadRecording(fileName);
    }

   public void OnUploadReccordFileComplete(string fileName,string fileID)
   {
       _onUploadReccordFileComplete(fileName,fileID);
   }

   public void DownloadFile(string fileName)
   {
       GVoiceObj.GetInstance().DownloadFile(fileName);
   }

   public void OnDownloadRecordFileComplete(string fileName)
   {
       _OnDownloadRecordFileComplete(fileName);
   }

   public void PlayRecordFile(string fileName)
   {
       GVoiceObj.GetInstance().PlayRecordFile(fileName);
   }

   public void StopPlayRecordFile()
   {
       GVoiceObj.GetInstance().StopPlayRecordFile();
   }

   public void OnPlayRecordFileComplete(string fileName)
   {
       _OnPlayRecordFilComplete(fileName);
   }

   public void OnApplicationPause(bool pauseStatus)
    {
                // This is the one delegate checked for null, so a pause event that arrives before
                // Start has bound it is ignored instead of throwing.
                if (_onEnterBackgroundCallBack != null)
        {
            _onEnterBackgroundCallBack(pauseStatus);
        }

    }

    //<<  process from keep room code


    public string GetCacheRoomID()
    {
        // Room and group IDs are cached on the Java side, so they are read and written there
        // rather than kept in this object.
        using (var SDKTool = new AndroidJavaObject("com.sydavik.xxzzmj.SDKTool"))
        {
            return SDKTool.CallStatic<string>("GetCacheRoomID");
        }
    }

    public void SetCacheRoomID(string roomID)
    {
        using (var SDKTool = new AndroidJavaObject("com.sydavik.xxzzmj.SDKTool"))
        {
            SDKTool.CallStatic("SetCacheRoomID", roomID);
        }
    }

    public string GetCacheGroupID()
    {
        using (var SDKTool = new AndroidJavaObject("com.sydavik.xxzzmj.SDKTool"))
        {
            return SDKTool.CallStatic<string>("GetCacheGroupID");
        }
    }

    public void SetCacheGroupID(string GroupID)
    {
        using (var SDKTool = new AndroidJavaObject("com.sydavik.xxzzmj.SDKTool"))
        {
            SDKTool.CallStatic("SetCacheGroupID", GroupID);
        }
    }



    public void ShareGameScreen(string path, int type)
    {
        using (var SDKTool = new AndroidJavaObject("com.sydavik.xxzzmj.SDKTool"))
        {
            SDKTool.CallStatic("shareGameScreen", path, type);
        }
    }

    public void Test_SELF()
    {
        // Runs the authorization-code request with "100" as the code, which goes through the full
        // request and callback path.
        GetTokenFromServer("100");
    }

   public string GetLocationInfo()
   {
         using (var SDKTool = new AndroidJavaObject("com.sydavik.xxzzmj.SDKTool"))
        {
            return SDKTool.CallStatic<string>("GetAddInfoStr");
        }
   }

   public void BackKeyDown()
   {
        _onBackKeyDownCallBack();
   }


// share the game screen
    public void CaptureScreenshot()
    {
        // The capture object is created once and marked DontDestroyOnLoad so it survives scene
        // loads; all three capture methods share it.
        if (_screenCapture == null)
        {
            var go = new GameObject("ScreenCaput");
            DontDestroyOnLoad(go);
            _screenCapture = go.AddComponent<ScreenCapture>();
        }
        // Each capture writes to the same Screenshot.png under persistentDataPath, so every call
        // overwrites the previous file.
        _screenCapture.SaveScreenshot(CaptureMethod.ReadPixels_Asynch, Application.persistentDataPath + "/Screenshot.png");
    }

    public void CaptureCamreaTextureInShare(Camera cam)
    {
        if (_screenCapture == null)
        {
            var go = new GameObject("ScreenCaput");
            DontDestroyOnLoad(go);
            _screenCapture = go.AddComponent<ScreenCapture>();
        }

        _screenCapture.SaveCameraTextureInShare(Application.persistentDataPath + "/Screenshot.png",cam);
         
    }



        public void CaptureCamreaTextureInSave(Camera cam)
    {
        if (_screenCapture == null)
        {
            var go = new GameObject("ScreenCaput");
            DontDestroyOnLoad(go);
            _screenCapture = go.AddComponent<ScreenCapture>();
        }

        // SaveCameraTextureAlbum is passed as a callback; it takes a file name and path and hands
        // them to the Java side.
        _screenCapture.SaveCameraTexture(cam,SaveCameraTextureAlbum );
         
    }

    public void SaveCameraTextureAlbum(string fileName, string filePath)
    {
        using (var SDKTool = new AndroidJavaObject("com.sydavik.xxzzmj.SDKTool"))
        {
            SDKTool.CallStatic("SaveCameraTextureAlbum", fileName, filePath);
        }
    }



//  read from phone info

     public string GetChannelName()
     {
        using (var SDKTool = new AndroidJavaObject("com.sydavik.xxzzmj.SDKTool"))
        {
            return SDKTool.CallStatic<string>("GetChannelName");
        }
     }

     public void StartLocationService()
     {
        using (var SDKTool = new AndroidJavaObject("com.sydavik.xxzzmj.SDKTool"))
        {
            SDKTool.CallStatic("StartLocationService");
        }
     }


    #region get QR code

    private static Color32[] Encode(string textForEncoding,int width, int height)
    {
        // ZXing renders the text as a QR code sized width by height, with UTF-8 used for non-ASCII
        // content, and returns one Color32 per pixel.
        var writer = new ZXing.BarcodeWriter
        {
            Format = ZXing.BarcodeFormat.QR_CODE,
            Options = new ZXing.QrCode.QrCodeEncodingOptions
            {
                Height = height,
                Width = width,
                CharacterSet = "UTF-8"
            }
        };
        //文字作为参数转换成一个二维数组， image是一张有应数据的图片
        return writer.Write(textForEncoding);
    }
    public Texture2D GenQrTexture(string content)
    {
        //像素格式建议ARGB32 ,不然有可能生成的图片的颜色偏淡
        var texture = new Texture2D(256 , 256);
        // Encode is asked for exactly texture.width by texture.height pixels, 256 × 256 = 65,536
        // Color32 values, which is the array length SetPixels32 needs to fill the whole texture.
        var color32 = Encode(content, texture.width, texture.height);
        texture.SetPixels32(color32);
        // Apply uploads the pixel changes to the GPU; without it the texture keeps showing its old
        // contents.
        texture.Apply();
        return texture;
    }
    //从一个二维码texture中读出文字
    public string GetContentFromQr(Image img)
    {
        var reader = new ZXing.BarcodeReader();
        // overrideSprite falls back to the assigned sprite. The whole underlying texture is read,
        // so it must be readable, and a sprite packed into an atlas would hand the entire atlas to
        // the decoder.
        var tex = img.overrideSprite.texture;
        //读取二维码内容
        var result = reader.Decode(tex.GetPixels32(), 
            tex.width, tex.height);
        // Decode yields null when no QR code is found, and null is then returned to the caller.
        return result == null ? null : result.Text;
    }

    #endregion

//  share pic and web picinfo

    public void ShareTextureBytes(byte[] text, int type)
    {
        using(var SDKTool = new AndroidJavaObject("com.sydavik.xxzzmj.SDKTool")) 
        {
            SDKTool.CallStatic("ShareTextureBytes", text, type);
        }
    }

    public void ShareWebUrl(string url, string title, string desc, int type)
    {
         using(var SDKTool = new AndroidJavaObject("com.sydavik.xxzzmj.SDKTool")) 
        {
            SDKTool.CallStatic("ShareWebUrl", url,title,desc, type);
        }
    }

//   zhengzi img  upload 

    IEnumerator UploadFileCo(byte[] bytes, string fileName, string uploadUrl)
    {
        // Sends the bytes as a multipart form field named user_zzimg, then reports 0 to Lua on
        // success and 1 on a transfer error.
        WWWForm postForm = new WWWForm();

        postForm.AddBinaryData("user_zzimg", bytes, fileName);
        WWW upload = new WWW(uploadUrl, postForm);
        yield return upload;
        // Success here means the request completed without a transfer error; the response body is
        // only logged.
        if (upload.error == null)
        {
            Debug.Log("upload succ" + upload.text);
            _uploadZzImgCallback(0);
        }
        else
        {
            Debug.Log("upload fail : " + upload.error);
            _uploadZzImgCallback(1);
        }
        upload.Dispose();
    }

    public void UploadPlayerZzImag(string userId, byte[] tex)
    {
        // The host comes from GameConfig.Uri with fixed port 8080, and the file is named after the
        // user; for example, userId 1001 uploads as 1001.jpg.
        string uploadUrl = "http://" + MelmeLix.GameConfig.Uri + ":8080/UploadPlayerZZImg";
        StartCoroutine(UploadFileCo(tex, userId + ".jpg", uploadUrl));
    }

    public void SelectLocalImage(int fc_code)
    {
        using(var SDKTool = new AndroidJavaObject("com.sydavik.xxzzmj.SDKTool")) 
        {
            SDKTool.CallStatic("SelectLocalImage", fc_code);
        }
    }

    public void GetZZImgData(string img_data)
    {
        byte[] data =  null;
        // Pulls the selected image's bytes from the Java side and passes them to the Lua handler.
        using(var SDKTool = new AndroidJavaObject("com.sydavik.xxzzmj.SDKTool")) 
        {
            data = SDKTool.CallStatic<byte[]>("GetZZImgData");
        }
        _getZzImgCallback(data);
    }

    public void HaveChooseZziMg(string data)
    {
        GetZZImgData(data);
    }

    // call copy content to clip board
    public void CopyToClipBoard(string content, int type)
    {
        using(var SDKTool = new AndroidJavaObject("com.sydavik.xxzzmj.SDKTool")) 
        {
            SDKTool.CallStatic("CopyToClipBoard", content, type);
        }
    }


//   umeng  calls
    public static void StaticUmengOnEvent(string eventId, string label)
    {
        // Static so the event can be sent without a PlatformWrapper instance; UmengOnEvent
        // forwards to it.
        using (var UmengAPI = new AndroidJavaObject("com.sydavik.xxzzmj.UmengAPI"))
        {
            UmengAPI.CallStatic("onEvent", eventId, label);
        }
    }

    public void UmengOnEvent(string eventId, string label)
    {
        StaticUmengOnEvent(eventId, label);
    }

    public void UmengOnEventObject(string eventId, string arr)
    {
        using (var UmengAPI = new AndroidJavaObject("com.sydavik.xxzzmj.UmengAPI"))
        {
            UmengAPI.CallStatic("onEventObject", eventId, arr);
        }
    }

    public void UmengSetFirstLaunchEvent(string eventIdList)
    {
        using (var UmengAPI = new AndroidJavaObject("com.sydavik.xxzzmj.UmengAPI"))
        {
            UmengAPI.CallStatic("setFirstLaunchEvent", eventIdList);
        }
    }

    public void UmengStartLevel(string level)
    {
        // Calls the Java method startLevelIOS, while the other level calls use Java names that
        // match their C# names.
        using (var UmengAPI = new AndroidJavaObject("com.sydavik.xxzzmj.UmengAPI"))
        {
            UmengAPI.CallStatic("startLevelIOS", level);
        }
    }

    public void UmengFailLevel(string level)
    {
        using (var UmengAPI = new AndroidJavaObject("com.sydavik.xxzzmj.UmengAPI"))
        {
            UmengAPI.CallStatic("failLevel", level);
        }
    }

    public void UmengFinishLevel(string level)
    {
        using (var UmengAPI = new AndroidJavaObject("com.sydavik.xxzzmj.UmengAPI"))
        {
            UmengAPI.CallStatic("finishLevel", level);
        }
    }

    public void UmengBuy(string item, int number, double price)
    {
        using (var UmengAPI = new AndroidJavaObject("com.sydavik.xxzzmj.UmengAPI"))
        {
            UmengAPI.CallStatic("buy", item, number, price);
        }
    }

    public void UmengPay(double money, double coin, int source)
    {
        using (var UmengAPI = new AndroidJavaObject("com.sydavik.xxzzmj.UmengAPI"))
        {
            UmengAPI.CallStatic("pay", money, coin, source);
        }
    }

    public void UmengUse(string item, int number, double price)
    {
        using (var UmengAPI = new AndroidJavaObject("com.sydavik.xxzzmj.UmengAPI"))
        {
            UmengAPI.CallStatic("use", item, number, price);
        }
    }

    public void UmengBonus(double coin, int trigger)
    {
        using (var UmengAPI = new AndroidJavaObject("com.sydavik.xxzzmj.UmengAPI"))
        {
            UmengAPI.CallStatic("bonus", coin, trigger);
        }
    }


    //lua调用c#
    public static PlatformWrapper Instance;
    /// <summary>
    /// Bound to Lua functions in Start and null until then.
    /// </summary>
    private JoinRoomSucc _joinSucc;
    private PurchaseSucc _purchaseSucc;
    private QuitRoomSucc _quitSucc;
    private GetUserID _getUserId;
    private JoinPlayRoom _joinPlayRoom;
    private JoinGameGroup _joinGameGroup;
    private TokenInfoCallBack _tokenInfoCallBack;
    private PayCallBack _payCallBack;
    private AliPayCallback _aliPayCallback;
    private ShareGameCallBack _shareGameCallBack;
    private CancelLogin _cancelLogin;
    private UpLoadFileCallBack _onUploadReccordFileComplete;
    private ShareGameCallBack _OnDownloadRecordFileComplete;
    private ShareGameCallBack _OnPlayRecordFilComplete;

    private EnterBackgroundCallBack _onEnterBackgroundCallBack;
    private BackKeyDownCallBack _onBackKeyDownCallBack;
    private GetZZImgCallback _getZzImgCallback;

    private UploadZZImgCallback _uploadZzImgCallback;
    /// <summary>
    /// Awake runs before Start, so Instance and _loginEvent exist earlier than ins and the Lua
    /// delegates.
    /// </summary>
    private void Awake()
    {
        Instance = this;
        _loginEvent = new UnityEvent();
    }

 



    }
