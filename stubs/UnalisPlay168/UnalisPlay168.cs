// Stand-in for the Unalis Play168 billing plugin (UnalisPlay168): only the members the game calls;
// it answers UNPAID (BillingStandIn). Initialize logs (the game waits for no answer).
using System.Collections.Generic;

public class UnalisPlay168 : BillingStandIn
{
    // TEST HOOK, for a test's own call only: nothing in the game or the program may set it (BillingStandIn.PurchaseItem).
    public static string PaidProductForTest;

    protected override string PaidProduct { get { return PaidProductForTest; } set { PaidProductForTest = value; } }

    protected override Dictionary<string, string> PaidReceipt(string productID, int n)
    {
        Dictionary<string, string> map = new Dictionary<string, string>();
        map.Add("store", "play168");
        map.Add("order_id", "TEST-P168-ORDER-" + n);
        map.Add("trans_id", "TEST-P168-" + n);
        map.Add("productID", productID);
        map.Add("sandbox", "true");
        map.Add("paymentID", "TEST");
        map.Add("amount", "0");
        map.Add("itemChange", "0");
        return map;
    }
}
