namespace Lorvizo.InAppPurchases
{
    /// <summary>The store products; each is sold under its own name.</summary>
    public enum Purchase
    {
        Offers1,
        Offers2,
        Car,
        car5,
        AllLevels,
        world1,
        world2,
        world3,
        world4
    }
}
