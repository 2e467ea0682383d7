/*
 * A car's model holder: its child objects are the parts it can show, named by kind and type
 * (car models "car1".."car5", guns "Gun1".., engines "Engine0".., hull tiers "Hull0"..,
 * turbos "Turbo0".. with their animators) and the gadgets by their names. Each setter shows the
 * one child of its kind that it names and hides the others.
 */
using System.Linq;
using UnityEngine;

public class CarHolder : MonoBehaviour
{
    public Animator CurrentTurboAnimator { get; private set; }

    /// <summary>Shows the named car's model with its saved hull, turbo and gadgets.</summary>
    public void Setup(string carName)
    {
        var car = Progress.shop.carData.Cars[carName];
        ShowOnly("car", carName);
        SetHullTier(car.armorLevel);
        SetTurboType(car.turboLevel);
        foreach (var blueprint in CraftSystemSettings.instance.blueprints)
            SetGadget(blueprint.name, car.Slots.Any(s => s.GadgetName == blueprint.name));
    }

    /// <summary>Model by index in the car list: 0 is "car1".</summary>
    public void SetCar(int carType)
    {
        ShowOnly("car", "car" + (carType + 1));
    }

    public void SetGunType(int type)
    {
        ShowOnly("Gun", "Gun" + type);
    }

    public void SetEngineType(int type)
    {
        ShowOnly("Engine", "Engine" + type);
    }

    public void SetHullTier(int tier)
    {
        ShowOnly("Hull", "Hull" + tier);
    }

    public void SetTurboType(int type)
    {
        ShowOnly("Turbo", "Turbo" + type);
        CurrentTurboAnimator = transform.Find("Turbo" + type).GetComponent<Animator>();
    }

    public void SetGadget(string gadgetName, bool enable)
    {
        transform.Find(gadgetName).gameObject.SetActive(enable);
    }

    void ShowOnly(string kind, string childName)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            var child = transform.GetChild(i);
            if (child.name.StartsWith(kind))
                child.gameObject.SetActive(child.name == childName);
        }
    }
}
