// Stand-in for the Google Play downloader/market plugin (GooglePlayDownloader): only the members the game calls
// (CombatKitty UISceneManager.cs, ServerInterface.Android.cs). There is no device and no store app:
// each call logs the request with Debug.Log and does nothing else.
using UnityEngine;

public static class GooglePlayDownloader
{
    public static void OpenAppMarket()
    {
        Debug.Log("GooglePlayDownloader: OpenAppMarket (no device, nothing opened)");
    }

    public static void OpenAppURL(string url)
    {
        Debug.Log("GooglePlayDownloader: OpenAppURL(" + url + ") (no device, nothing opened)");
    }
}
