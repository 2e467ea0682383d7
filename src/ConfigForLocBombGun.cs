/*
 * Supplies the star counts needed to unlock each bomb and gun slot, read from one asset shared
 * through a lazily created singleton.
 */
using UnityEngine;

public class ConfigForLocBombGun : ScriptableObject {

    private const string AssetName = "ConfigForLocBombGun";
    private const string AssetPath = "Resources";
    private const string AssetExtension = ".asset";
    
    private static ConfigForLocBombGun _instance;
    public  Currency Conf;

    /// <summary>
    /// The first access loads the ConfigForLocBombGun asset from Resources; if it is missing, an
    /// in-memory instance is created instead, and either one is cached for later reads.
    /// </summary>
    public static ConfigForLocBombGun instance {
        get {
            if( _instance == null ) {
                _instance = Resources.Load( AssetName ) as ConfigForLocBombGun;
                
                // If not found, autocreate the asset object.
                if( _instance == null ) {
                    _instance = ScriptableObject.CreateInstance<ConfigForLocBombGun>();  
                }
            }
            return _instance;
        }
    }

    /// <summary>
    /// Star thresholds per slot, bombs 2 to 7 and guns 2 to 4; a slot opens once the total stars
    /// reach its value.
    /// </summary>
    [System.Serializable]
    public class Currency
    {
        [Header("Coll Starts For Locs BOMBS")]
        public int Bomb2;
        public int Bomb3;
        public int Bomb4;
        public int Bomb5;
        public int Bomb6;
        public int Bomb7;
        
        [Space(10)]
        [Header("Coll Starts For Locs GUNS")]
        public int GUNS2;
        public int GUNS3;
        public int GUNS4;
    }
}
