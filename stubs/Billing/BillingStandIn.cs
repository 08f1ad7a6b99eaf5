// Shared part of the store billing stand-ins (GooglePlayIAB, TWMStoreIAP, HamiMarket, UnalisPlay168), which the game
// reaches through Daemon<T> (003_Assets/src/AndroidStoreManager.cs), so each is a MonoBehaviour
// on the "#Daemon" GameObject.
// A billing stand-in answers UNPAID: PurchaseItem answers on the next frame that the purchase was not paid:
// SendMessage("RequestFailed") to the store-callback receiver (the GameObject named "AppStore" if there is one, else
// this "#Daemon" GameObject, where Main.CreateAppStore adds the game's store-callback component).
// Each store's PaidProductForTest is the test hook: see PaidReceipt.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class BillingStandIn : MonoBehaviour
{
    private static int s_TestOrderCount;

    // The store's PaidProductForTest: for a test's own call only, nothing in the game or the program may set it.
    protected abstract string PaidProduct { get; set; }

    // What the plugin sends with a successful purchase (PurchaseSuccessful_android) of productID, test order n.
    protected abstract Dictionary<string, string> PaidReceipt(string productID, int n);

    public virtual void Initialize()
    {
        Debug.Log(GetType().Name + ": Initialize (billing stand-in: nothing can be paid)");
    }

    // When a test has set PaidProductForTest to this product id (as PurchaseItem receives it), this purchase answers
    // paid the way the plugin reports a successful purchase, and the hook is cleared.
    public void PurchaseItem(string productID)
    {
        Debug.Log(GetType().Name + ": PurchaseItem(" + productID + ")");
        bool paid = productID != null && productID == PaidProduct;
        if (paid)
            PaidProduct = null;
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
            Debug.Log(GetType().Name + ": " + productID + " paid (test hook)");
            receiver.SendMessage("PurchaseSuccessful_android", PaidReceipt(productID, s_TestOrderCount), SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            Debug.Log(GetType().Name + ": " + productID + " not paid");
            receiver.SendMessage("RequestFailed", SendMessageOptions.DontRequireReceiver);
        }
    }
}
