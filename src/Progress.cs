/*
 * The player's saved state: the shop (money, cars and their slots, offers, missions, arena), the
 * level packs, the review flag, the fuel and the achievements. It is read once at first use from
 * progress.json in Application.persistentDataPath and written there by Save(); with no file it is
 * a new game.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Progress
{
    /// <summary>
    /// State and Save both join this name to Application.persistentDataPath, so the file is read
    /// from and written to the same place.
    /// </summary>
    const string FileName = "progress.json";

    /// <summary>
    /// Stays null until the first access through State, which fills it; nothing else assigns it.
    /// </summary>
    static Data data;

    /// <summary>
    /// JsonUtility writes the whole of this object, so each nested type must stay [Serializable]
    /// with public fields for its values to be saved.
    /// </summary>
    [Serializable]
    class Data
    {
        public Shop shop = new Shop();
        public Levels levels = new Levels();
        public Review review = new Review();
        public GameEnergy gameEnergy = new GameEnergy();
        public Achievements achievements = new Achievements();
    }

    static Data State
    {
        get
        {
            // The file is read only once; later changes to it on disk are not seen until the game
            // restarts.
            if (data == null)
            {
                var path = Path.Combine(Application.persistentDataPath, FileName);
                // With no file, a fresh Data gives the new-game values set by the field
                // initializers and constructors below.
                data = File.Exists(path) ? JsonUtility.FromJson<Data>(File.ReadAllText(path)) : new Data();
            }
            return data;
        }
    }

    /// <summary>
    /// Each of these goes through State, so the first one read triggers the load.
    /// </summary>
    public static Shop shop { get { return State.shop; } }
    public static Levels levels { get { return State.levels; } }
    public static Review review { get { return State.review; } }
    public static GameEnergy gameEnergy { get { return State.gameEnergy; } }
    public static Achievements achievements { get { return State.achievements; } }

    public static void Save()
    {
        // CreateDirectory does nothing when the folder already exists.
        Directory.CreateDirectory(Application.persistentDataPath);
        // Save goes through State too, so it writes the loaded or new state and never a null one.
        File.WriteAllText(Path.Combine(Application.persistentDataPath, FileName), JsonUtility.ToJson(State));
    }

    [Serializable]
    public class Shop
    {
        /// <summary>
        /// Starting coins, bombs and hamsters of a new game.
        /// </summary>
        public int currency = 500;
        public int bombs = 3;
        public int hamsters = 3;

        public int OffersNum = 1;
        public bool Offers1Buyed;
        public bool Offers2Buyed;
        public string OffersAdvertTime = string.Empty;

        public string freeFuelAdvertTime = string.Empty;
        public string freeCoinsAdvertTime = string.Empty;
        public int freeCoinsAdvertCounter;
        public int freeFuelAdvertCounter;

        public bool chekPreloader;
        public bool tutorial;
        public bool tutorialLab;
        public bool ShowGDPR;

        public int collBoxes;
        public bool forward = true;
        public int ArenaNumber = 1;
        public bool arena1fin;
        public bool arena2fin;
        public bool arena3fin;

        public string MissionAdvertTime = string.Empty;
        public bool MissionFirstOpen;
        public bool MissionsNewMarker;
        public bool MissionPlayedNow;
        public bool MissionPlayedNowPreloader;
        public MissionConfigNew.MissionType MissionTupe = MissionConfigNew.MissionType.none;
        public int MissionCurrentProgress;
        public int MissionConfigIndex;
        public int MissionCurrentIndex;

        public CarData carData = new CarData();

        /// <summary>Crafting materials owned, indexed by CraftSystemSettings.ItemType.</summary>
        public int[] materials = new int[12];
        /// <summary>
        /// One entry per gadget crafted or being crafted, found by name.
        /// </summary>
        public List<Craft> crafts = new List<Craft>();

        /// <summary>A gadget crafted or being crafted: started at startTime, taken once collected.</summary>
        [Serializable]
        public class Craft
        {
            public string name;
            /// <summary>
            /// Empty until the craft is started.
            /// </summary>
            public string startTime = string.Empty;
            public bool taken;
        }

        [Serializable]
        public class SlotElement
        {
            public bool IsBought;
            /// <summary>
            /// An empty string means no gadget here; the code tests it with string.IsNullOrEmpty.
            /// </summary>
            public string GadgetName = string.Empty;

            /// <summary>The equipped gadget, read from and written to GadgetName; null when the slot is empty.</summary>
            public Gadget Gadget
            {
                // Each read builds a new Gadget, so two reads are never the same object; only the
                // name is stored.
                get { return string.IsNullOrEmpty(GadgetName) ? null : new Gadget { Name = GadgetName }; }
                // Setting null clears the slot by writing an empty name.
                set { GadgetName = value == null ? string.Empty : value.Name; }
            }
        }
    }

    /// <summary>
    /// Not serialized itself; a slot keeps only its GadgetName.
    /// </summary>
    public class Gadget
    {
        public string Name;
    }

    [Serializable]
    public class CarData
    {
        public Cars Cars = new Cars();
        /// <summary>
        /// car1 is the one car the Cars constructor makes bought, so a new game starts in an owned
        /// car.
        /// </summary>
        public string CurrentCarName = "car1";
        public Items Guns = new Items("Gun", 5);
        public Items Bombs = new Items("Bomb", 8);

        public Car CurrentCar
        {
            // List.Find gives null for a name that is not in the list.
            get { return Cars[CurrentCarName]; }
            // Only the name is stored, so the car is looked up again on each read.
            set { CurrentCarName = value.name; }
        }

        /// <summary>
        /// The slots of the current car, the array the garage and the race read and write.
        /// </summary>
        public Shop.SlotElement[] Slots { get { return CurrentCar.Slots; } }
    }

    [Serializable]
    public class Cars
    {
        public List<Car> list = new List<Car>();

        public Cars()
        {
            // Five cars, car1 to car5, with only car1 bought.
            for (int i = 1; i <= 5; i++)
                list.Add(new Car { name = "car" + i, IsBought = i == 1 });
        }

        /// <summary>
        /// The first car with that name, or null.
        /// </summary>
        public Car this[string carName] { get { return list.Find(c => c.name == carName); } }
    }

    [Serializable]
    public class Car
    {
        public string name;
        public bool IsBought;
        /// <summary>
        /// Matches the four entries of Slots below.
        /// </summary>
        public int maximumSlots = 4;
        public int armorLevel;
        public int engineLevel;
        public int turboLevel;
        /// <summary>
        /// Each Car gets its own array; the first two slots come bought, the last two not.
        /// </summary>
        public Shop.SlotElement[] Slots =
        {
            new Shop.SlotElement { IsBought = true }, new Shop.SlotElement { IsBought = true },
            new Shop.SlotElement(), new Shop.SlotElement()
        };
    }

    [Serializable]
    public class Items
    {
        public List<Item> list = new List<Item>();

        /// <summary>
        /// Leaves the list empty.
        /// </summary>
        public Items() { }

        /// <summary>
        /// For example ("Gun", 5) gives Gun1 to Gun5, with only Gun1 bought.
        /// </summary>
        public Items(string prefix, int count)
        {
            for (int i = 1; i <= count; i++)
                list.Add(new Item { name = prefix + i, IsBought = i == 1 });
        }

        public Item this[string itemName] { get { return list.Find(i => i.name == itemName); } }
    }

    [Serializable]
    public class Item
    {
        public string name;
        public bool IsBought;
        public int LevelOfUpgrade;
    }

    [Serializable]
    public class Levels
    {
        public List<PackData> packs = new List<PackData>();
        /// <summary>
        /// Both are 1-based; the level map writes them before it loads the race.
        /// </summary>
        public byte active_pack = 1;
        public byte active_level = 1;
        public int curPack = 1;
        public int monstro_max_level_played = 1;

        public Levels()
        {
            // Five packs, 0 to 4, so Pack(n) indexes the list by world number directly; only pack
            // 1 starts open.
            for (int p = 0; p <= 4; p++)
            {
                var pack = new PackData { isOpen = p == 1 };
                for (int l = 1; l <= Game.LEVELS_IN_PACK; l++)
                    pack.levels.Add(new LevelData { isOpen = p == 1 && l == 1 });
                packs.Add(pack);
            }
        }

        /// <summary>Pack n: the worlds are packs 1 to 4; BuyLevelPanel also opens a pack 0.</summary>
        public PackData Pack(int n) { return packs[n]; }

        /// <summary>
        /// Adds the stars of every level of every pack, pack 0 included.
        /// </summary>
        public int GetTotalStars() { return packs.Sum(p => p.levels.Sum(l => l.stars)); }

        /// <summary>The furthest open level as "pack_level", e.g. "2_4".</summary>
        public string LastAvailableString
        {
            get
            {
                // Also the result when no level of packs 1 to 4 is open.
                string last = "1_1";
                // Pack 0 is skipped; the scan runs in pack then level order, so the last open
                // level found wins: with all of pack 1 and level 4 of pack 2 open, it gives "2_4".
                for (int p = 1; p < packs.Count; p++)
                    for (int l = 1; l <= Game.LEVELS_IN_PACK; l++)
                        if (Pack(p).Level(l).isOpen) last = p + "_" + l;
                return last;
            }
        }
    }

    [Serializable]
    public class PackData
    {
        public bool isOpen;
        public List<LevelData> levels = new List<LevelData>();

        /// <summary>Level n of this pack, 1-based.</summary>
        public LevelData Level(int n) { return levels[n - 1]; }
    }

    [Serializable]
    public class LevelData
    {
        public bool isOpen;
        /// <summary>
        /// The count of missions completed; the pre-level window offers the next mission while it
        /// is below 3.
        /// </summary>
        public int stars;
        public bool lgChainDropped;
    }

    [Serializable]
    public class Review
    {
        /// <summary>
        /// Set once a purchase has been made.
        /// </summary>
        public bool atLeastOnePurchase;
    }

    [Serializable]
    public class GameEnergy
    {
        /// <summary>
        /// Fuel starts full; GameEnergyLogic.AddFuel never raises it above maxFuel.
        /// </summary>
        public int fuel = 100;
        public int maxFuel = 100;
        public bool isInfinite;
    }

    [Serializable]
    public class Achievements
    {
        public Achievement Bomber = new Achievement();
        public Achievement Prudent = new Achievement();
        public Achievement Volt = new Achievement();
    }

    [Serializable]
    public class Achievement
    {
        /// <summary>
        /// A float, so parts of a unit can add up.
        /// </summary>
        public float counter;
        public bool done;

        /// <summary>Adds to the counter; with a goal, the achievement is done once the counter reaches it.</summary>
        public void IncreaseCounter(float amount, int goal = 0)
        {
            // The counter keeps growing past the goal.
            counter += amount;
            // With goal 0 this call never sets done; with goal 10, a counter at 9.5 plus 1 gives
            // 10.5 and sets it. Nothing here sets done back to false.
            if (goal > 0 && counter >= goal)
                done = true;
        }
    }
}
