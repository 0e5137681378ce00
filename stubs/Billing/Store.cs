// Stand-in for the platform's in-app billing service: a purchase answers unpaid unless a test's own call has set its product paid.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Billing
{
    /// <summary>A paid purchase; Credited once the game's backend has given its currency.</summary>
    public class StorePurchase
    {
        public string ProductId;
        public bool Credited;
    }

    /// <summary>The store: registered products, purchases answered on a later frame, paid purchases kept until credited.</summary>
    public static class Store
    {
        private static readonly HashSet<string> products = new HashSet<string>();
        private static readonly HashSet<string> paidProducts = new HashSet<string>();
        private static readonly List<StorePurchase> purchases = new List<StorePurchase>();

        public static void RegisterProducts(IEnumerable<string> productIds)
        {
            products.UnionWith(productIds);
        }

        /// <summary>Buys a registered product; answers paid (true) only for a product set paid.</summary>
        public static void Purchase(string productId, Action<bool> onResult)
        {
            bool paid = products.Contains(productId) && paidProducts.Contains(productId);
            if (paid)
            {
                purchases.Add(new StorePurchase { ProductId = productId });
            }
            EngineHost.Post(() => onResult?.Invoke(paid));
        }

        /// <summary>Paid purchases whose currency has not been credited yet.</summary>
        public static List<StorePurchase> UncreditedPurchases
        {
            get { return purchases.Where(p => !p.Credited).ToList(); }
        }

        public static void MarkCredited(StorePurchase purchase)
        {
            purchase.Credited = true;
        }

        /// <summary>A test's own call: from now on the product's purchases are paid.</summary>
        public static void SetPaid(string productId)
        {
            paidProducts.Add(productId);
        }

        /// <summary>Forgets products, paid products and purchases.</summary>
        public static void Reset()
        {
            products.Clear();
            paidProducts.Clear();
            purchases.Clear();
        }
    }
}
