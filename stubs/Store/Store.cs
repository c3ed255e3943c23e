// Stand-in for the platform billing store (Google Play / App Store billing). It sells the game's goods (the store
// ids of Data/goods plus a month card) and answers UNPAID: a purchase fails with "payment declined" and a restore
// finds nothing. Test hook: Store.MarkPaid(productId) pays the next purchase that reaches the store if it is of
// that product; that purchase uses the mark up either way, and nothing else is ever paid. The account (what paid
// purchases own) lives only in memory for this run, so a restore gives back only what was paid in it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Billing
{
    public static class Store
    {
        static readonly List<StoreProduct> s_Products = new List<StoreProduct>
        {
            new StoreProduct("pkg_coin_1", StoreProduct.Consumable, 0.99, "200 Coins", "A pile of coins", "coin", 200),
            new StoreProduct("pkg_coin_2", StoreProduct.Consumable, 2.99, "650 Coins", "A bag of coins", "coin", 650),
            new StoreProduct("pkg_coin_3", StoreProduct.Consumable, 4.99, "1500 Coins", "A sack of coins", "coin", 1500),
            new StoreProduct("pkg_coin_4", StoreProduct.Consumable, 9.99, "3500 Coins", "A chest of coins", "coin", 3500),
            new StoreProduct("pkg_coin_5", StoreProduct.Consumable, 19.99, "9000 Coins", "A vault of coins", "coin", 9000),
            new StoreProduct("pkg_welcome_1a", StoreProduct.Consumable, 1.99, "Welcome Pack", "1000 coins, once", "coin", 1000),
            new StoreProduct("pkg_welcome_1b", StoreProduct.Consumable, 2.99, "Welcome Pack", "2000 coins, once", "coin", 2000),
            new StoreProduct("noads", StoreProduct.Entitled, 2.99, "Remove Ads", "No more ads", "noads", 1),
            new StoreProduct("pkg_monthcard", StoreProduct.MonthCard, 4.99, "Month Card", "100 coins a day for 30 days", "coin", 100, 30),
        };

        // The product MarkPaid named, until the next purchase reaches the store.
        static string s_PaidProduct;
        // The entitlements paid for in this run.
        static readonly List<StorePurchase> s_Owned = new List<StorePurchase>();

        public static IList<StoreProduct> products
        {
            get { return s_Products.AsReadOnly(); }
        }

        static StoreProduct GetProduct(string productId)
        {
            return s_Products.Find(p => p.productId == productId);
        }

        // Test hook: the next purchase that reaches the store is paid if it is of this product.
        public static void MarkPaid(string productId)
        {
            s_PaidProduct = productId;
        }

        // Charges for the product. Returns the receipt, or null with the reason in error. An entitlement already
        // owned is not sold again.
        public static StorePurchase Purchase(string productId, string developerPayload, out string error)
        {
            bool paid = s_PaidProduct == productId;
            s_PaidProduct = null;
            StoreProduct product = GetProduct(productId);
            if (product == null)
            {
                error = "item unavailable";
                return null;
            }
            if (product.type == StoreProduct.Entitled && s_Owned.Exists(p => p.productId == productId))
            {
                error = "item already owned";
                return null;
            }
            if (!paid)
            {
                error = "payment declined";
                Debug.Log("Store: purchase of " + productId + " not paid");
                return null;
            }
            StorePurchase purchase = new StorePurchase("order." + Guid.NewGuid().ToString("N"), productId, DateTimeOffset.UtcNow.ToUnixTimeSeconds(), developerPayload);
            if (product.type == StoreProduct.Entitled)
            {
                s_Owned.Add(purchase);
            }
            error = null;
            Debug.Log("Store: purchase of " + productId + " paid, order " + purchase.orderId);
            return purchase;
        }

        // The entitlements the account owns.
        public static List<StorePurchase> Restore()
        {
            return new List<StorePurchase>(s_Owned);
        }

        // Forgets the owned entitlements, so they can be bought again (the store's test reset).
        public static void ResetNonConsumables()
        {
            s_Owned.Clear();
        }
    }
}
