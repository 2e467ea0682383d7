/*
 * The prices and rewards of the map: fallback price texts, fuel and coin rewards, and the fuel
 * video cooldown, read from one asset shared through a lazily created singleton.
 */
using System;
using UnityEngine;

public class PriceConfig : ScriptableObject
{
    private const string AssetName = "PriceConfig";

    private static PriceConfig _instance;

    public LevelsGallery levelsGallery = new LevelsGallery();
    public Energy energy = new Energy();
    public Currency currency = new Currency();
    public Offers offers = new Offers();

    public static PriceConfig instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = Resources.Load(AssetName) as PriceConfig;
                if (_instance == null) _instance = ScriptableObject.CreateInstance<PriceConfig>();
            }
            return _instance;
        }
    }

    [Serializable]
    public class LevelsGallery
    {
        /// <summary>Shown while the store gives no price for a world.</summary>
        public string unlockNextLevelDefaultPrice;
    }

    [Serializable]
    public class Energy
    {
        public int fuelPack1;
        /// <summary>Minutes between free fuel videos.</summary>
        public int RestorVideoTimeFuel;
    }

    [Serializable]
    public class Currency
    {
        public int coinsPack1;
        public int coinsPack5;
        /// <summary>Coins of a coin video, by the furthest world open.</summary>
        public int loc1;
        public int loc2;
        public int loc3;
        public int loc4;
    }

    [Serializable]
    public class Offers
    {
        /// <summary>Shown while the store gives no price for an offer.</summary>
        public string Offer1;
        public string Offer2;
    }
}
