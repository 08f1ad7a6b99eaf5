// Stand-in for the Google Play In-app Billing plugin (GooglePlayIAB): only the members the game calls
// (003_Assets/src/Pelmevik_AI_T_0422-0426/AndroidStoreManager.cs, through Daemon<GooglePlayIAB>, so a MonoBehaviour
// on the "#Daemon" GameObject).
// A billing stand-in that answers UNPAID:
// - Initialize sets up billing and raises onEventSetupFinished on the next frame (as the plugin does once the
//   billing service is connected).
// - queryProduct finds nothing owned (logs it; the game listens for no answer).
// - PurchaseItem answers on the next frame that the purchase was not paid: SendMessage("RequestFailed") to the
//   store-callback receiver (the GameObject named "AppStore" if there is one, else this "#Daemon" GameObject, where
//   Main.CreateAppStore adds the game's store-callback component).
// Test hook: PaidProductForTest (below).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GooglePlayIAB : MonoBehaviour
{
    // TEST HOOK, for a test's own call only: nothing in the game or the program may set it.
    // When a test sets it to a product id, the next PurchaseItem of that id answers paid the way the plugin reports a
    // successful purchase: SendMessage("PurchaseSuccessful_android", map) to the store-callback receiver with
    // map = { "store": "googleplay", "purchase": <purchase JSON: orderId, productId, purchaseTime, purchaseState 0,
    // purchaseToken>, "sign": "" (no Google signature) }. It is then cleared.
    public static string PaidProductForTest;

    private static int s_TestOrderCount;

    public System.Action onEventSetupFinished;

    public void Initialize()
    {
        Debug.Log("GooglePlayIAB: Initialize (billing stand-in: nothing can be paid)");
        StartCoroutine(_RaiseSetupFinished());
    }

    public void queryProduct(string productID)
    {
        Debug.Log("GooglePlayIAB: queryProduct(" + productID + "): not owned");
    }

    public void PurchaseItem(string productID)
    {
        Debug.Log("GooglePlayIAB: PurchaseItem(" + productID + ")");
        bool paid = productID != null && productID == PaidProductForTest;
        if (paid)
            PaidProductForTest = null;
        StartCoroutine(_AnswerPurchase(productID, paid));
    }

    private IEnumerator _RaiseSetupFinished()
    {
        yield return null;
        if (onEventSetupFinished != null)
            onEventSetupFinished();
    }

    private IEnumerator _AnswerPurchase(string productID, bool paid)
    {
        yield return null;
        GameObject receiver = GameObject.Find("AppStore");
        if (receiver == null)
            receiver = gameObject;

        if (paid)
        {
            s_TestOrderCount++;
            Dictionary<string, object> purchase = new Dictionary<string, object>();
            purchase.Add("orderId", "TEST.GPA." + s_TestOrderCount);
            purchase.Add("productId", productID);
            purchase.Add("purchaseTime", (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds);
            purchase.Add("purchaseState", 0);
            purchase.Add("purchaseToken", "test-purchase-token-" + s_TestOrderCount);

            Dictionary<string, string> map = new Dictionary<string, string>();
            map.Add("store", "googleplay");
            map.Add("purchase", MiniJSON.Json.Serialize(purchase));
            map.Add("sign", string.Empty);
            Debug.Log("GooglePlayIAB: " + productID + " paid (test hook)");
            receiver.SendMessage("PurchaseSuccessful_android", map, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            Debug.Log("GooglePlayIAB: " + productID + " not paid");
            receiver.SendMessage("RequestFailed", SendMessageOptions.DontRequireReceiver);
        }
    }
}
