// Stand-in for the game's unity-webview plugin (WebViewObject with the non-stock static OpenWebView API):
// only the members the game calls (003_Assets/src/Assets/Script/GameMainMenu/OtherMenu.cs).
// A plain stand-in: no web page is shown. OpenWebView logs the URL and returns a WebViewObject component on a new
// GameObject (the caller later destroys that GameObject); the page never sends a message to the callback.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    public static WebViewObject OpenWebView(Rect rect, string url, Action<string> callback)
    {
        Debug.Log("WebView: OpenWebView(" + url + ") (no web page shown)");
        GameObject go = new GameObject("WebViewObject");
        return go.AddComponent<WebViewObject>();
    }

    public void EnableCloseButton(bool enable)
    {
        // No web page, no close button.
    }
}
