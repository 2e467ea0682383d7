/*
 * The crafting settings: the materials a gadget can be made of and each gadget's blueprint (the
 * materials it takes and how long it crafts). Loaded once from the CraftSystemSettings asset in
 * Resources, as ConfigForLocBombGun is.
 */
using System.Collections.Generic;
using UnityEngine;

public class CraftSystemSettings : ScriptableObject
{
    public enum ItemType { Mazut, Shoes, Wrench, Rope, Wire, Catalyst, Battery, Cogwheels, Screw, Microchip, Metal, Bulb }

    [System.Serializable]
    public class Material
    {
        public ItemType type;
        public int count;
    }

    [System.Serializable]
    public class BluePrint
    {
        /// <summary>The gadget's name, as the car slots and CarHolder.SetGadget know it.</summary>
        public string name;
        /// <summary>Crafting time in seconds.</summary>
        public int craftTime;
        public List<Material> materials = new List<Material>();
    }

    public List<BluePrint> blueprints = new List<BluePrint>();

    private static CraftSystemSettings _instance;

    public static CraftSystemSettings instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = Resources.Load("CraftSystemSettings") as CraftSystemSettings;
                if (_instance == null)
                    _instance = ScriptableObject.CreateInstance<CraftSystemSettings>();
            }
            return _instance;
        }
    }
}
