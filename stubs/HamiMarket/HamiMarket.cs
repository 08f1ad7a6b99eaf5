// Stand-in for the Chunghwa Telecom Hami market (CHT) billing plugin (HamiMarket): only the members the game calls;
// it answers UNPAID (BillingStandIn). Initialize logs (the game waits for no answer).
using System.Collections.Generic;

public class HamiMarket : BillingStandIn
{
    // TEST HOOK, for a test's own call only: nothing in the game or the program may set it (BillingStandIn.PurchaseItem).
    public static string PaidProductForTest;

    protected override string PaidProduct { get { return PaidProductForTest; } set { PaidProductForTest = value; } }

    protected override Dictionary<string, string> PaidReceipt(string productID, int n)
    {
        Dictionary<string, string> map = new Dictionary<string, string>();
        map.Add("store", "cht");
        map.Add("trans_id", "TEST-CHT-" + n);
        map.Add("productID", productID);
        map.Add("authReceipt", "TEST-RECEIPT-" + n);
        map.Add("sandbox", "true");
        return map;
    }
}
