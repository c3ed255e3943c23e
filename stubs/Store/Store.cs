// Stand-in for the platform billing store (Google Play / App Store billing). It sells the game's goods (the store
// ids of Data/goods plus a month card) and answers UNPAID: a purchase fails with "payment declined" and a restore
// finds nothing. Test hook: Store.MarkPaid(productId) makes the next purchase of that product paid; nothing else
// does. Owned entitlements are kept in store_account.json under the persistent data path, as the store account
// keeps them, so a restore gives back what a paid purchase bought.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace Billing
{
    public static class Store
    {
        const string AccountFile = "store_account.json";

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

        static readonly HashSet<string> s_PaidNext = new HashSet<string>();

        public static IList<StoreProduct> products
        {
            get { return s_Products.AsReadOnly(); }
        }

        public static StoreProduct GetProduct(string productId)
        {
            return s_Products.Find(p => p.productId == productId);
        }

        // Test hook: the next purchase of this product is paid.
        public static void MarkPaid(string productId)
        {
            s_PaidNext.Add(productId);
        }

        // Charges for the product. Returns the receipt, or null with the reason in error. An entitlement already
        // owned is not sold again.
        public static StorePurchase Purchase(string productId, string developerPayload, out string error)
        {
            StoreProduct product = GetProduct(productId);
            if (product == null)
            {
                error = "item unavailable";
                return null;
            }
            List<StorePurchase> owned = ReadAccount();
            if (product.type != StoreProduct.Consumable && product.type != StoreProduct.MonthCard && owned.Exists(p => p.productId == productId))
            {
                error = "item already owned";
                return null;
            }
            if (!s_PaidNext.Remove(productId))
            {
                error = "payment declined";
                Debug.Log("Store: purchase of " + productId + " not paid");
                return null;
            }
            StorePurchase purchase = new StorePurchase("order." + Guid.NewGuid().ToString("N"), productId, DateTimeOffset.UtcNow.ToUnixTimeSeconds(), developerPayload);
            if (product.type == StoreProduct.Entitled || product.type == StoreProduct.Subscription)
            {
                owned.Add(purchase);
                WriteAccount(owned);
            }
            error = null;
            Debug.Log("Store: purchase of " + productId + " paid, order " + purchase.orderId);
            return purchase;
        }

        // The entitlements and subscriptions the account owns.
        public static List<StorePurchase> Restore()
        {
            return ReadAccount();
        }

        // Forgets the owned entitlements, so they can be bought again (the store's test reset).
        public static void ResetNonConsumables()
        {
            List<StorePurchase> owned = ReadAccount();
            owned.RemoveAll(p => GetProduct(p.productId) == null || GetProduct(p.productId).type == StoreProduct.Entitled);
            WriteAccount(owned);
        }

        static string AccountPath
        {
            get { return Path.Combine(Application.persistentDataPath, AccountFile); }
        }

        static List<StorePurchase> ReadAccount()
        {
            if (!File.Exists(AccountPath))
            {
                return new List<StorePurchase>();
            }
            return JsonSerializer.Deserialize<List<StorePurchase>>(File.ReadAllText(AccountPath), JsonOptions) ?? new List<StorePurchase>();
        }

        static void WriteAccount(List<StorePurchase> owned)
        {
            File.WriteAllText(AccountPath, JsonSerializer.Serialize(owned, JsonOptions));
        }

        static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { IncludeFields = true };
    }
}
