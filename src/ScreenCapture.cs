/*
 * Captures the screen or a camera's rendering into a PNG on disk in one of three ways: the app's
 * screenshot call, reading screen pixels into a texture, or rendering a camera into a render
 * texture and reading that. The Asynch variants run the same work in a coroutine after
 * WaitForEndOfFrame, when the frame has been fully drawn. GetScreenshot returns the texture
 * instead of saving it.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// Saves what the screen or a camera shows as a PNG file. The Asynch methods finish at the end of the frame,
/// the Synch ones at once.
/// </summary>
public class ScreenCapture : MonoBehaviour
{
    public void SaveScreenshot(CaptureMethod method, string fileName)
    {
        switch (method)
        {
            case CaptureMethod.AppCapture_Asynch:
                StartCoroutine(AtEndOfFrame(() => Application.CaptureScreenshot(fileName)));
                break;
            case CaptureMethod.AppCapture_Synch:
                Application.CaptureScreenshot(fileName);
                break;
            case CaptureMethod.ReadPixels_Asynch:
                StartCoroutine(AtEndOfFrame(() => SavePng(ReadScreenPixels(), fileName)));
                break;
            case CaptureMethod.ReadPixels_Synch:
                SavePng(ReadScreenPixels(), fileName);
                break;
            case CaptureMethod.RenderToTex_Asynch:
                StartCoroutine(AtEndOfFrame(() => SavePng(RenderCamera(Camera.main), fileName)));
                break;
            case CaptureMethod.RenderToTex_Synch:
                SavePng(RenderCamera(Camera.main), fileName);
                break;
            case CaptureMethod.ReadCameraInShare_Asynch:
                SaveCameraTextureInShare(fileName, Camera.main);
                break;
            case CaptureMethod.ReadCameraInSave_Asynch:
                // This case saves under its own time-stamped name in persistentDataPath, not under
                // fileName, and runs no follow-up.
                SaveCameraTexture(Camera.main, null);
                break;
        }
    }

    public void SaveCameraTextureInShare(string fileName, Camera cam)
    {
        StartCoroutine(AtEndOfFrame(() => SavePng(RenderCamera(cam), fileName)));
    }

    /// <summary>
    /// Saves the camera's picture in persistentDataPath under a new name, then calls doAfterCapture(fileName, filePath).
    /// </summary>
    public void SaveCameraTexture(Camera cam, Action<string, string> doAfterCapture)
    {
        // The name is built when the call is made, not when the frame ends, and the time stamp
        // runs to milliseconds.
        string fileName = "Screenshot_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".png";
        string filePath = Application.persistentDataPath + "/" + fileName;
        StartCoroutine(AtEndOfFrame(() =>
        {
            SavePng(RenderCamera(cam), filePath);
            if (doAfterCapture != null)
            {
                // Runs after the PNG has been written, passing the bare name and the full path.
                doAfterCapture(fileName, filePath);
            }
        }));
    }

    public Texture2D GetScreenshot(CaptureMethod method)
    {
        // Only the two render-to-texture methods use the main camera; every other method reads the
        // screen.
        if (method == CaptureMethod.RenderToTex_Asynch || method == CaptureMethod.RenderToTex_Synch)
        {
            return RenderCamera(Camera.main);
        }
        return ReadScreenPixels();
    }

    private IEnumerator AtEndOfFrame(Action action)
    {
        yield return new WaitForEndOfFrame();
        action();
    }

    private Texture2D ReadScreenPixels()
    {
        var texture = new Texture2D(Screen.width, Screen.height);
        // ReadPixels copies from the active render target, which is the screen unless RenderCamera
        // set RenderTexture.active. Apply then uploads the copied pixels to the texture.
        texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        texture.Apply();
        return texture;
    }

    private Texture2D RenderCamera(Camera cam)
    {
        // The 24 is the depth buffer's bit count, and the screen size lets ReadScreenPixels read
        // the whole texture.
        var renderTexture = new RenderTexture(Screen.width, Screen.height, 24);
        cam.targetTexture = renderTexture;
        cam.Render();
        // Making the render texture active is what makes ReadScreenPixels read the camera's
        // picture instead of the screen. Both settings are reset afterwards so the camera draws to
        // the screen again.
        RenderTexture.active = renderTexture;
        Texture2D texture = ReadScreenPixels();
        cam.targetTexture = null;
        RenderTexture.active = null;
        return texture;
    }

    private void SavePng(Texture2D texture, string fileName)
    {
        // The texture is encoded as PNG, and any existing file of that name is overwritten.
        File.WriteAllBytes(fileName, texture.EncodeToPNG());
        Debug.Log("Screenshot saved: " + fileName);
    }
}
