// Stand-in for the in-app purchase plug-in (the store): it returns a product for each id asked
// for and answers every purchase unpaid; only a test's own call may make it answer paid.
using System;
using System.Collections.Generic;
using System.Linq;

public class IAPProduct
{
    public string productId, title, price, description;
}

public static class IAP
{
    private static bool paid;

    /// <summary>For tests only: the store answers the purchases that follow as paid.</summary>
    public static void answerPaidForTests(bool value) { paid = value; }

    public static void init(string key) { }

    public static void requestProductData(string[] iosProductIdentifiers, string[] androidSkus, Action<List<IAPProduct>> completionHandler)
    {
        completionHandler(androidSkus.Select(id => new IAPProduct { productId = id, title = id, price = "", description = "" }).ToList());
    }

    public static void purchaseConsumableProduct(string productId, Action<bool, string> completionHandler)
    {
        completionHandler(paid, paid ? null : "not paid");
    }
}
