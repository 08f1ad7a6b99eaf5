// Stand-in for the Tapjoy Unity plugin (TapjoyPlugin, TapjoyEvent) and the game's missing ad wrapper around it
// (ITapjoyAD, TapjoyADStyle): only the members the game calls (OfferWallbutton.cs, TapjoyHider.cs, LoginManager.cs,
// CombatKitty UIManager.cs, UIRelaySceneLoader.cs) and the TapjoyEvent type that the game's TapjoyC_.cs
// (which defines TapjoyDisplayAdSize, TapjoyViewType, ITapjoyEvent, TapjoyVirtualGoodAttribute) refers to.
// A plain ad stand-in: no ads and no offer wall are shown; every call only logs what was asked.
using UnityEngine;

public static class TapjoyPlugin
{
    public static void SetUserID(string userID)
    {
        Debug.Log("Tapjoy: SetUserID(" + userID + ") (no ad service)");
    }
}

// A Tapjoy event (named content to show); ITapjoyEvent (TapjoyC_.cs) receives its results. Never sent here.
public class TapjoyEvent
{
}

// Where the banner ad is placed.
public enum TapjoyADStyle
{
    UIController,
}

// The game's ad wrapper: shows nothing; it keeps whether the banner would be showing.
public static class ITapjoyAD
{
    public static bool BannerShown;

    public static void ShowOffers()
    {
        Debug.Log("Tapjoy: ShowOffers (no ad shown)");
    }

    public static void DisplayAD(int style)
    {
        Debug.Log("Tapjoy: DisplayAD(" + style + ") (no ad shown)");
        BannerShown = true;
    }

    public static void DisplayAD(TapjoyADStyle style)
    {
        Debug.Log("Tapjoy: DisplayAD(" + style + ") (no ad shown)");
        BannerShown = true;
    }

    public static void HideAD()
    {
        Debug.Log("Tapjoy: HideAD");
        BannerShown = false;
    }

    public static void HideADIfInstance()
    {
        BannerShown = false;
    }
}
