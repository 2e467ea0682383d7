/*
 * Crafts gadgets from materials: a blueprint's materials are taken from those owned, the gadget
 * is ready once the blueprint's time has passed since the start, and it is owned once taken. The
 * materials and the crafts are kept in Progress.shop.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public class CraftSystem : MonoBehaviour
{
    public CraftSystemSettings.BluePrint GetBluePrint(string gadgetName)
    {
        return CraftSystemSettings.instance.blueprints.Find(b => b.name == gadgetName);
    }

    public int GetMaterialCount(CraftSystemSettings.ItemType type)
    {
        return Progress.shop.materials[(int)type];
    }

    public bool CanCraft(string gadgetName)
    {
        return GetBluePrint(gadgetName).materials.All(m => GetMaterialCount(m.type) >= m.count);
    }

    public void StartCraft(string gadgetName)
    {
        foreach (var m in GetBluePrint(gadgetName).materials)
            Progress.shop.materials[(int)m.type] -= m.count;

        Progress.shop.crafts.Add(new Progress.Shop.Craft { name = gadgetName, startTime = DateTime.Now.ToString(CultureInfo.InvariantCulture) });
        Progress.Save();
    }

    Progress.Shop.Craft GetCraft(string gadgetName)
    {
        return Progress.shop.crafts.Find(c => c.name == gadgetName);
    }

    /// <summary>Seconds until the gadget is ready; 0 once it is.</summary>
    public int GetTimeLeft(string gadgetName)
    {
        var passed = (DateTime.Now - DateTime.Parse(GetCraft(gadgetName).startTime, CultureInfo.InvariantCulture)).TotalSeconds;
        return Math.Max(0, GetBluePrint(gadgetName).craftTime - (int)passed);
    }

    public bool IsCrafting(string gadgetName)
    {
        var craft = GetCraft(gadgetName);
        return craft != null && !craft.taken && GetTimeLeft(gadgetName) > 0;
    }

    public bool IsReady(string gadgetName)
    {
        var craft = GetCraft(gadgetName);
        return craft != null && !craft.taken && GetTimeLeft(gadgetName) == 0;
    }

    public bool IsTaken(string gadgetName)
    {
        var craft = GetCraft(gadgetName);
        return craft != null && craft.taken;
    }

    public void Take(string gadgetName)
    {
        GetCraft(gadgetName).taken = true;
        Progress.Save();
    }
}
