// Stand-in for the OpenIAB billing plug-in (OnePF): no store is reached. Billing answers supported, and a purchase
// answers unpaid (purchase failed) unless a test's own call has set that SKU paid.
using System;
using System.Collections.Generic;

namespace OnePF
{
    public enum OptionsVerifyMode
    {
        VERIFY_EVERYTHING,
        VERIFY_ONLY_KNOWN
    }

    public enum SearchStrategy
    {
        INSTALLER_THEN_BEST_FIT
    }

    public class Options
    {
        public int checkInventoryTimeoutMs;
        public int discoveryTimeoutMs;
        public bool checkInventory;
        public OptionsVerifyMode verifyMode;
        public Dictionary<string, string> storeKeys;
        public SearchStrategy storeSearchStrategy;
    }

    public class Inventory
    {
    }

    public class Purchase
    {
        public string Sku { get; internal set; }

        public override string ToString()
        {
            return "Purchase " + Sku;
        }
    }

    public static class OpenIAB_Android
    {
        public const string STORE_GOOGLE = "com.google.play";
    }

    public static class OpenIAB_iOS
    {
        public const string STORE = "appstore";
    }

    public static class OpenIAB_WP8
    {
        public const string STORE = "wp8";
    }

    public static class OpenIABEventManager
    {
        public static event Action billingSupportedEvent;
        public static event Action<string> billingNotSupportedEvent;
        public static event Action<Inventory> queryInventorySucceededEvent;
        public static event Action<string> queryInventoryFailedEvent;
        public static event Action<Purchase> purchaseSucceededEvent;
        public static event Action<int, string> purchaseFailedEvent;
        public static event Action<Purchase> consumePurchaseSucceededEvent;
        public static event Action<string> consumePurchaseFailedEvent;

        internal static void BillingSupported()
        {
            if (billingSupportedEvent != null) billingSupportedEvent();
        }

        internal static void PurchaseSucceeded(Purchase purchase)
        {
            if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase);
        }

        internal static void PurchaseFailed(int code, string message)
        {
            if (purchaseFailedEvent != null) purchaseFailedEvent(code, message);
        }
    }

    public static class OpenIAB
    {
        private static readonly HashSet<string> paid = new HashSet<string>();

        /// <summary>For tests only: the next purchase of this SKU succeeds.</summary>
        internal static void SetPaidForTest(string sku)
        {
            paid.Add(sku);
        }

        /// <summary>
        /// Keeps nothing, so the store SKU is never recorded and purchases go by the game's SKU as
        /// given.
        /// </summary>
        public static void mapSku(string sku, string storeName, string storeSku)
        {
        }

        public static void init(Options options)
        {
            OpenIABEventManager.BillingSupported();
        }

        public static void purchaseProduct(string sku, string developerPayload = "")
        {
            if (paid.Remove(sku))
            {
                OpenIABEventManager.PurchaseSucceeded(new Purchase { Sku = sku });
            }
            else
            {
                // Answers come at once, inside the call, while the real plug-in raises these
                // events later, after the store replies.
                OpenIABEventManager.PurchaseFailed(-1005, "not paid: " + sku);
            }
        }

        public static void purchaseSubscription(string sku, string developerPayload = "")
        {
            purchaseProduct(sku, developerPayload);
        }
    }
}
