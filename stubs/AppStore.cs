// Stand-in for the app store (Apple in-app purchase): it answers unpaid unless test code sets paid.
using System.Collections.Generic;

public static class AppStore
{
    public static bool paid;
    static HashSet<string> receipts = new HashSet<string>();
    static int count;

    // The receipt for a paid order ("order|n"), or null when unpaid.
    public static string Pay(string order)
    {
        if (!paid)
            return null;
        string receipt = order + "|" + ++count;
        receipts.Add(receipt);
        return receipt;
    }

    public static bool IsPaid(string receipt)
    {
        return receipt != null && receipts.Contains(receipt);
    }
}
