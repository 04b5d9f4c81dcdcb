// Stand-in for the OpenIAB in-app billing plug-in (OnePF). It answers unpaid: a purchase fails as
// cancelled by the user and a restore finds nothing. Only a test may make purchases succeed, by
// setting PaymentsAcceptedForTests itself (nothing else reads or sets it).
using System;

namespace OnePF
{
    public class Purchase
    {
        public string Sku { get; set; }
        public string OriginalJson { get; set; }
        public string Signature { get; set; }
    }

    public static class OpenIABEventManager
    {
        public static event Action<Purchase> purchaseSucceededEvent;
        public static event Action<int, string> purchaseFailedEvent;

        internal static void PurchaseSucceeded(Purchase p) => purchaseSucceededEvent?.Invoke(p);
        internal static void PurchaseFailed(int code, string error) => purchaseFailedEvent?.Invoke(code, error);
    }

    public static class OpenIAB
    {
        const int UserCancelled = 6;

        /// <summary>Set only by a test's own code; false by default.</summary>
        public static bool PaymentsAcceptedForTests = false;

        public static void purchaseProduct(string sku, string developerPayload)
        {
            if (!PaymentsAcceptedForTests)
            {
                OpenIABEventManager.PurchaseFailed(UserCancelled, "Purchase cancelled by user (no payment in this build)");
                return;
            }
            string order = "TEST." + Guid.NewGuid().ToString("N");
            OpenIABEventManager.PurchaseSucceeded(new Purchase
            {
                Sku = sku,
                OriginalJson = "{\"orderId\":\"" + order + "\",\"productId\":\"" + sku + "\",\"purchaseState\":0,\"developerPayload\":\"" + developerPayload + "\"}",
                Signature = "test-signature",
            });
        }

        /// <summary>Finds nothing to restore.</summary>
        public static void restoreTransactions() { }
    }
}
