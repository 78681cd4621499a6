// Stands in for Prime31's Google IAB plug-in (GoogleIAB, GoogleIABManager's events, GooglePurchase, GoogleSkuInfo): the store carries the game's own products (m_store) at their prices, but nothing is paid, so every purchase fails as not paid.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using LitJson;
using UnityEngine;

[assembly: InternalsVisibleTo("Game.Tests")]

namespace Prime31
{
    public static class GoogleIAB
    {
        // Only tests switch this on; then purchases succeed and are owned until consumed.
        internal static bool Paid;

        private static bool ready;
        private static readonly List<GooglePurchase> owned = new List<GooglePurchase>();

        public static void init(string publicKey)
        {
            ready = true;
            GoogleIABManager.OnBillingSupported();
        }

        public static void queryInventory(string[] skus)
        {
            if (!ready)
            {
                GoogleIABManager.OnQueryInventoryFailed("Billing is not set up: call init first");
                return;
            }
            // The store's catalogue is the game's product table for this platform; skus it does not carry are left out.
            List<GoogleSkuInfo> details = new List<GoogleSkuInfo>();
            foreach (MstStore product in new ModMasterStore().FindAll("platform = " + (int)Utiles.getPlatformType()))
                if (Array.IndexOf(skus, product.product_id) >= 0)
                    details.Add(new GoogleSkuInfo { productId = product.product_id, price = "￥" + product.price.ToString("#,0", CultureInfo.InvariantCulture) });
            GoogleIABManager.OnQueryInventorySucceeded(new List<GooglePurchase>(owned), details);
        }

        public static void purchaseProduct(string sku)
        {
            if (!ready || !Paid)
            {
                // 6: the billing response "error".
                GoogleIABManager.OnPurchaseFailed("Purchase of " + sku + " failed: not paid", 6);
                return;
            }
            GooglePurchase purchase = new GooglePurchase();
            purchase.productId = sku;
            purchase.orderId = Guid.NewGuid().ToString();
            purchase.originalJson = JsonMapper.ToJson(new { orderId = purchase.orderId, productId = sku, purchaseState = 0 });
            purchase.signature = Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(purchase.originalJson)));
            owned.Add(purchase);
            GoogleIABManager.OnPurchaseSucceeded(purchase);
        }

        public static void consumeProduct(string sku)
        {
            GooglePurchase purchase = owned.Find(p => p.productId == sku);
            if (purchase == null)
            {
                GoogleIABManager.OnConsumePurchaseFailed("Item not owned: " + sku);
                return;
            }
            owned.Remove(purchase);
            GoogleIABManager.OnConsumePurchaseSucceeded(purchase);
        }
    }

    public static class GoogleIABManager
    {
        public static event Action billingSupportedEvent;
        public static event Action<string> billingNotSupportedEvent;
        public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
        public static event Action<string> queryInventoryFailedEvent;
        public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
        public static event Action<GooglePurchase> purchaseSucceededEvent;
        public static event Action<string, int> purchaseFailedEvent;
        public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
        public static event Action<string> consumePurchaseFailedEvent;

        internal static void OnBillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
        internal static void OnQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, skus); }
        internal static void OnQueryInventoryFailed(string error) { if (queryInventoryFailedEvent != null) queryInventoryFailedEvent(error); }
        internal static void OnPurchaseSucceeded(GooglePurchase purchase) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase); }
        internal static void OnPurchaseFailed(string error, int response) { if (purchaseFailedEvent != null) purchaseFailedEvent(error, response); }
        internal static void OnConsumePurchaseSucceeded(GooglePurchase purchase) { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(purchase); }
        internal static void OnConsumePurchaseFailed(string error) { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error); }
    }

    public class GooglePurchase
    {
        public string orderId;
        public string productId;
        public string originalJson;
        public string signature;

        public override string ToString()
        {
            return "<GooglePurchase> productId: " + productId + ", orderId: " + orderId;
        }
    }

    public class GoogleSkuInfo
    {
        public string productId;
        public string price;
    }

    public static class Utils
    {
        public static void logObject(object obj)
        {
            Debug.Log(JsonMapper.ToJson(obj));
        }
    }
}
