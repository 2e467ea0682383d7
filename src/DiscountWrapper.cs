/*
 * Maps a product to the one actually sold, a discounted version while a discount runs. No
 * discount is running in this game, so each product is sold as itself.
 */
using Lorvizo.InAppPurchases;

public class DiscountWrapper
{
    public static readonly DiscountWrapper instance = new DiscountWrapper();

    public Purchase GetRealPurchase(Purchase purchase)
    {
        return purchase;
    }
}
