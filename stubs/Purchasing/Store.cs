// Stand-in for the in-app billing store (Unity IAP, UnityEngine.Purchasing) behind IAP_PurchaseOption.
// Nothing is sold here: every purchase answers unpaid (failed). Only a test's own call,
// Store.SetNextPurchaseSucceeds(productId), lets the next purchase of that product succeed.
// The host registers products and their localised price strings with AddProduct.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public static class Store
    {
        private static readonly Dictionary<string, string> prices = new Dictionary<string, string>();
        private static readonly HashSet<string> paidNext = new HashSet<string>();

        public static void AddProduct(string productId, string localisedPriceString)
        {
            prices[productId] = localisedPriceString;
        }

        /// <summary>The product's localised price, or "" for an unknown product.</summary>
        public static string GetLocalisedPriceString(string productId)
        {
            string price;
            return prices.TryGetValue(productId, out price) ? price : "";
        }

        /// <summary>Answers the callback at once: true (paid) only if a test allowed it.</summary>
        public static void Purchase(string productId, Action<bool> callback)
        {
            callback(paidNext.Remove(productId));
        }

        /// <summary>Test-only: the next purchase of productId succeeds.</summary>
        public static void SetNextPurchaseSucceeds(string productId)
        {
            paidNext.Add(productId);
        }
    }
}
