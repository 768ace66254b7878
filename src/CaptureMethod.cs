/*
 * Lists eight capture modes; the first six come in asynchronous and synchronous pairs.
 */
using UnityEngine;

public enum CaptureMethod
{
    AppCapture_Asynch,
    AppCapture_Synch,
    ReadPixels_Asynch,
    ReadPixels_Synch,
    RenderToTex_Asynch,
    RenderToTex_Synch,
    ReadCameraInShare_Asynch,
    ReadCameraInSave_Asynch
}
