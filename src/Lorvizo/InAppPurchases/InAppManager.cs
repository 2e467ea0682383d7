/*
 * Store purchases: the store's price text of a product, and a purchase whose callback runs only
 * when the store reports it paid.
 */
using System;
using Store;

namespace Lorvizo.InAppPurchases
{
    public class InAppManager
    {
        public static readonly InAppManager instance = new InAppManager();

        /// <summary>The store's price text; empty while the store knows no price.</summary>
        public string GetPrice(Purchase purchase)
        {
            return AppStore.GetPrice(purchase.ToString());
        }

        public void Purchase(Purchase purchase, Action onPaid)
        {
            if (AppStore.Buy(purchase.ToString()))
            {
                onPaid();
            }
        }
    }
}
