/*
 * The garage's goods in the order the garage shows them: the cars (by name, with a starting
 * price; the game data's bundles give the price actually charged) and the car slots' prices.
 * Loaded once from the ShopManager asset in Resources, as ConfigForLocBombGun is.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShopManager : ScriptableObject
{
    [System.Serializable]
    public class CarEntry
    {
        public string name;
        public int price;
    }

    [System.Serializable]
    public class SlotEntry
    {
        public int price;
    }

    public List<CarEntry> cars = new List<CarEntry>();
    public List<SlotEntry> slots = new List<SlotEntry>();
    /// <summary>Price of an upgrade (armor, engine, turbo) from level i to i + 1.</summary>
    public int[] upgradePrices;

    private static ShopManager _instance;

    public static ShopManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = Resources.Load("ShopManager") as ShopManager;
                if (_instance == null)
                    _instance = ScriptableObject.CreateInstance<ShopManager>();
            }
            return _instance;
        }
    }
}
