// Stand-in for the OpenIAB billing plug-in (OnePF): billing answers unpaid. A purchase fails and the
// inventory is empty; only a test's own call to PayNextPurchase makes the next purchase paid.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OnePF
{
    public static class OpenIAB_Android
    {
        public const string STORE_GOOGLE = "com.google.play";
        public const string STORE_AMAZON = "com.amazon.apps";
        public const string STORE_SAMSUNG = "com.samsung.apps";
    }

    public class Options
    {
        public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
    }

    public class Purchase
    {
        public string Sku { get; internal set; }
        public string DeveloperPayload { get; internal set; }
        public override string ToString() { return Sku; }
    }

    public class Inventory
    {
        public List<Purchase> GetAllPurchases() { return new List<Purchase>(); }
        public override string ToString() { return "empty inventory"; }
    }

    public static class OpenIABEventManager
    {
        public static event Action billingSupportedEvent;
        public static event Action<string> billingNotSupportedEvent;
        public static event Action<Inventory> queryInventorySucceededEvent;
        public static event Action<string> queryInventoryFailedEvent;
        public static event Action<Purchase> purchaseSucceededEvent;
        public static event Action<string> purchaseFailedEvent;
        public static event Action<Purchase> consumePurchaseSucceededEvent;
        public static event Action<string> consumePurchaseFailedEvent;

        internal static void BillingSupported() { billingSupportedEvent?.Invoke(); }
        internal static void QueryInventorySucceeded(Inventory inventory) { queryInventorySucceededEvent?.Invoke(inventory); }
        internal static void PurchaseSucceeded(Purchase purchase) { purchaseSucceededEvent?.Invoke(purchase); }
        internal static void PurchaseFailed(string error) { purchaseFailedEvent?.Invoke(error); }
        internal static void ConsumeSucceeded(Purchase purchase) { consumePurchaseSucceededEvent?.Invoke(purchase); }
    }

    public static class OpenIAB
    {
        private static bool payNext;

        /// <summary>For tests only: the next purchase is paid.</summary>
        public static void PayNextPurchase() { payNext = true; }

        /// <summary>
        /// Does nothing here; OpenIAB keeps the store SKU for that store.
        /// </summary>
        public static void mapSku(string sku, string storeName, string storeSku) { }

        public static void init(Options options)
        {
            Engine.Log("billing init");
            // Answers supported at once, inside init; OpenIAB answers later and may report billing
            // unsupported.
            OpenIABEventManager.BillingSupported();
        }

        /// <summary>
        /// Always empty and immediate here; OpenIAB returns the owned purchases later.
        /// </summary>
        public static void queryInventory(string[] skus) { OpenIABEventManager.QueryInventorySucceeded(new Inventory()); }

        public static void purchaseProduct(string sku, string developerPayload)
        {
            Engine.Log("billing purchase " + sku);
            if (payNext)
            {
                payNext = false;
                OpenIABEventManager.PurchaseSucceeded(new Purchase { Sku = sku, DeveloperPayload = developerPayload });
            }
            else
            {
                OpenIABEventManager.PurchaseFailed("not paid");
            }
        }

        /// <summary>
        /// Always succeeds within the call here; OpenIAB answers later and can fail.
        /// </summary>
        public static void consumeProduct(Purchase purchase) { OpenIABEventManager.ConsumeSucceeded(purchase); }
    }
}
