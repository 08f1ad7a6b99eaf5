// Stand-in for the Google Play In-app Billing plugin (GooglePlayIAB): only the members the game calls; it answers
// UNPAID (BillingStandIn).
// - Initialize sets up billing and raises onEventSetupFinished on the next frame (as the plugin does once the
//   billing service is connected).
// - queryProduct finds nothing owned (logs it; the game listens for no answer).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GooglePlayIAB : BillingStandIn
{
    // TEST HOOK, for a test's own call only: nothing in the game or the program may set it (BillingStandIn.PurchaseItem).
    public static string PaidProductForTest;

    public System.Action onEventSetupFinished;

    protected override string PaidProduct { get { return PaidProductForTest; } set { PaidProductForTest = value; } }

    public override void Initialize()
    {
        base.Initialize();
        StartCoroutine(_RaiseSetupFinished());
    }

    public void queryProduct(string productID)
    {
        Debug.Log("GooglePlayIAB: queryProduct(" + productID + "): not owned");
    }

    private IEnumerator _RaiseSetupFinished()
    {
        yield return null;
        if (onEventSetupFinished != null)
            onEventSetupFinished();
    }

    // the purchase JSON (orderId, productId, purchaseTime, purchaseState 0, purchaseToken), no Google signature
    protected override Dictionary<string, string> PaidReceipt(string productID, int n)
    {
        Dictionary<string, object> purchase = new Dictionary<string, object>();
        purchase.Add("orderId", "TEST.GPA." + n);
        purchase.Add("productId", productID);
        purchase.Add("purchaseTime", (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds);
        purchase.Add("purchaseState", 0);
        purchase.Add("purchaseToken", "test-purchase-token-" + n);

        Dictionary<string, string> map = new Dictionary<string, string>();
        map.Add("store", "googleplay");
        map.Add("purchase", MiniJSON.Json.Serialize(purchase));
        map.Add("sign", string.Empty);
        return map;
    }
}
