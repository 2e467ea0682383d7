// Stands in for the Spil Games SDK (SpilGames.Unity.Spil): the game data bundles come from the
// game-data file the game ships (Resources/SpilGameData.json); what the game reports (wallet,
// inventory, events, tutorial) is kept in Events and printed; the rewarded video plays nothing and
// reports the video watched.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace SpilGames.Unity
{
    public class Spil
    {
        public static readonly Spil Instance = new Spil();
        public static readonly PlayerData PlayerData = new PlayerData();

        /// <summary>Everything the game told the SDK, one line each, in order.</summary>
        public static readonly List<string> Events = new List<string>();

        static GameData gameData;

        public static GameData GameData
        {
            get
            {
                if (gameData == null)
                {
                    var path = Path.Combine(Path.GetDirectoryName(typeof(Spil).Assembly.Location), "Resources", "SpilGameData.json");
                    gameData = JsonConvert.DeserializeObject<GameData>(File.ReadAllText(path));
                }
                return gameData;
            }
        }

        internal static void Keep(string line)
        {
            Events.Add(line);
            Console.WriteLine("Spil: " + line);
        }

        public static void OnWalletUpdate(int delta, string reason, int trackingType = 0)
        {
            Keep("wallet " + delta + " " + reason + " " + trackingType);
        }

        public void TrackTutorialCompleteEvent()
        {
            Keep("tutorial complete");
        }

        public void SendCustomEvent(string eventName, string label)
        {
            Keep("event " + eventName + " " + label);
        }

        /// <summary>No video is shown: it is reported watched at once.</summary>
        public void PlayVideo(string location, Action<bool> onAdFinished, Action onNotAvailable)
        {
            Keep("video " + location + " watched");
            onAdFinished(true);
        }
    }

    public class GameData
    {
        public List<Bundle> Bundles = new List<Bundle>();
    }

    public class Bundle
    {
        public string Name;
        public List<BundlePrice> Prices = new List<BundlePrice>();
        public List<BundleItem> Items = new List<BundleItem>();
    }

    public class BundlePrice
    {
        public int Value;
    }

    public class BundleItem
    {
        public int Id;
    }

    public class PlayerData
    {
        public readonly Inventory Inventory = new Inventory();
    }

    public class Inventory
    {
        public void Add(int itemId, int amount, string reason, string location)
        {
            Spil.Keep("inventory add " + itemId + " x" + amount + " " + reason + " " + location);
        }
    }
}
