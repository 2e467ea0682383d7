// Stands in for SmartLocalization's LocalizationManager: the current language's key -> text table,
// read from the language file the game ships (Resources/Language.en.json).
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace SmartLocalization
{
    public class LocalizationManager
    {
        static LocalizationManager _instance;

        public Dictionary<string, string> currentlyLanguageDatabase;

        public static LocalizationManager instance
        {
            get
            {
                if (_instance == null)
                {
                    var path = Path.Combine(Path.GetDirectoryName(typeof(LocalizationManager).Assembly.Location), "Resources", "Language.en.json");
                    _instance = new LocalizationManager { currentlyLanguageDatabase = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path)) };
                }
                return _instance;
            }
        }
    }
}
