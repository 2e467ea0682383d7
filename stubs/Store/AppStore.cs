// Stands in for the device's app store (in-app billing) behind the game's InAppManager: it knows no
// prices and answers every purchase unpaid. Only a test may set PaysForTests to have it answer paid.
using System;

namespace Store
{
    public static class AppStore
    {
        public static bool PaysForTests;

        public static string GetPrice(string productId)
        {
            return string.Empty;
        }

        public static bool Buy(string productId)
        {
            Console.WriteLine("store: " + productId + (PaysForTests ? " paid" : " not paid"));
            return PaysForTests;
        }
    }
}
