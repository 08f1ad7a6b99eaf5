// Stand-in for the Unalis Play168 billing plugin (UnalisPlay168): only the members the game calls
// (003_Assets/src/Pelmevik_AI_T_0422-0426/AndroidStoreManager.cs, through Daemon<UnalisPlay168>, so a MonoBehaviour on the
// "#Daemon" GameObject).
// A billing stand-in that answers UNPAID:
// - Initialize sets up billing (logs it; the game waits for no answer).
// - PurchaseItem answers on the next frame that the purchase was not paid: SendMessage("RequestFailed") to the
//   store-callback receiver (the GameObject named "AppStore" if there is one, else this "#Daemon" GameObject, where
//   Main.CreateAppStore adds the game's store-callback component).
// Test hook: PaidProductForTest (below).
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UnalisPlay168 : MonoBehaviour
{
    // TEST HOOK, for a test's own call only: nothing in the game or the program may set it.
    // When a test sets it to a product id (the store's id, as PurchaseItem receives it), the next PurchaseItem of that
    // id answers paid the way the plugin reports a successful purchase: SendMessage("PurchaseSuccessful_android", map)
    // to the store-callback receiver with
    // map = { "store": "play168", "order_id": "TEST-P168-ORDER-<n>", "trans_id": "TEST-P168-<n>", "productID": <id>,
    // "sandbox": "true", "paymentID": "TEST", "amount": "0", "itemChange": "0" }.
    // It is then cleared.
    public static string PaidProductForTest;

    private static int s_TestOrderCount;

    public void Initialize()
    {
        Debug.Log("UnalisPlay168: Initialize (billing stand-in: nothing can be paid)");
    }

    public void PurchaseItem(string productID)
    {
        Debug.Log("UnalisPlay168: PurchaseItem(" + productID + ")");
        bool paid = productID != null && productID == PaidProductForTest;
        if (paid)
            PaidProductForTest = null;
        StartCoroutine(_AnswerPurchase(productID, paid));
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
            Dictionary<string, string> map = new Dictionary<string, string>();
            map.Add("store", "play168");
            map.Add("order_id", "TEST-P168-ORDER-" + s_TestOrderCount);
            map.Add("trans_id", "TEST-P168-" + s_TestOrderCount);
            map.Add("productID", productID);
            map.Add("sandbox", "true");
            map.Add("paymentID", "TEST");
            map.Add("amount", "0");
            map.Add("itemChange", "0");
            Debug.Log("UnalisPlay168: " + productID + " paid (test hook)");
            receiver.SendMessage("PurchaseSuccessful_android", map, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            Debug.Log("UnalisPlay168: " + productID + " not paid");
            receiver.SendMessage("RequestFailed", SendMessageOptions.DontRequireReceiver);
        }
    }
}
