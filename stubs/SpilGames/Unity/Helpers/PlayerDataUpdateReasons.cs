// Stands in for the Spil Games SDK's reason names for player data updates.
namespace SpilGames.Unity.Helpers
{
    public static class PlayerDataUpdateReasons
    {
        public const string ItemBought = "Item Bought";
    }
}
