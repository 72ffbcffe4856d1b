using System.Collections;
using System.IO;
using SmartLocalization;
using UnityEngine;

/// <summary>
/// Captures the win screen to a picture and sends it to Android's share sheet.
/// </summary>
public class Tools : MonoSingleton<Tools>
{
    /// <summary>
    /// A bare file name, so the capture lands under the app's persistent data path.
    /// </summary>
    private const string ShareFile = "share.png";

    public IEnumerator PrepareTexture()
    {
        // The win screen, with its share texts, is complete only at the end of the frame.
        yield return new WaitForEndOfFrame();

        ScreenCapture.CaptureScreenshot(ShareFile);
    }

    public void Share()
    {
        string path = Path.Combine(Application.persistentDataPath, ShareFile);

        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent");
        intent.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        intent.Call<AndroidJavaObject>("setType", "image/png");

        AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
        AndroidJavaObject uri = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + path);
        intent.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uri);

        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        string title = LanguageManager.Instance.GetTextValue("GUIShare");
        activity.Call("startActivity", intentClass.CallStatic<AndroidJavaObject>("createChooser", intent, title));
    }
}
