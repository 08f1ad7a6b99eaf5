// Stand-in for the Taiwan Mobile (TWM) store billing plugin (TWMStoreIAP): only the members the game calls;
// it answers UNPAID (BillingStandIn). Initialize logs (the game waits for no answer).
using System.Collections.Generic;

public class TWMStoreIAP : BillingStandIn
{
    // TEST HOOK, for a test's own call only: nothing in the game or the program may set it (BillingStandIn.PurchaseItem).
    public static string PaidProductForTest;

    protected override string PaidProduct { get { return PaidProductForTest; } set { PaidProductForTest = value; } }

    protected override Dictionary<string, string> PaidReceipt(string productID, int n)
    {
        Dictionary<string, string> map = new Dictionary<string, string>();
        map.Add("store", "twm");
        map.Add("trans_id", "TEST-TWM-" + n);
        map.Add("productID", productID);
        return map;
    }
}
