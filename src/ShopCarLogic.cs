/*
 * Sets up the workshop preview vehicles and forwards equipment changes to them. Start binds each
 * transporter to the car at the same index in ShopManager.instance.cars, builds it, applies the
 * saved engine level, and strips the car's hierarchy down to a kept set of components. Setters
 * that take an index target that transporter's car; the others act on labView.transporter's car.
 */
using UnityEngine;


using SpilGames.Unity;
using SpilGames.Unity.Helpers;

using static Progress;
using System;
using Kinemation;
using Lorvizo.DebugModule;
using Lorvizo.InAppPurchases;

public class ShopCarLogic : MonoBehaviour
{
    public LabView labView;
    public Car2DController carController;

    public CarHolder carHolder
    {
        get { return labView.transporter.car; }
    }

    private void Start()
    {
        StartSetup();
        // transporters, ShopManager cars and carData.Cars.list are all read by the same index, so
        // they must line up.
        for (int i = 0; i < labView.transporters.Length; i++)
        {
            labView.transporters[i].Init(ShopManager.instance.cars[i].name);
            labView.transporters[i].car.Setup(ShopManager.instance.cars[i].name);
            
            SetEngine(i, Progress.shop.carData.Cars.list[i].engineLevel);
            KillEverything(labView.transporters[i].car.transform);
        }
    }

    /// <summary>
    /// Recurses through every child and destroys each component that is not in the kept list;
    /// Transform is skipped because Unity does not allow destroying it.
    /// </summary>
    private void KillEverything(Transform item)
    {
        var components = item.GetComponents(typeof(Component));
        foreach (var component in components)
        {
            if (component is Transform) continue;
            if (component is Renderer) continue;
            if (component is Animation) continue;
            if (component is Animator) continue;
            if (component is PlayerGun) continue;
            if (component is PlayerGunAimer) continue;
            if (component is RayCastGun) continue;
            if (component is AnimationDelayManager) continue;
            if (component is CarHolder) continue;
            if (component is HullContainer) continue;


            Destroy(component);
        }
        for (int i = 0; i < item.childCount; i++)
        {
            KillEverything(item.GetChild(i));
        }
    }

    public void StartSetup()
    {
    }

    public void SetCar(int carType)
    {
        carHolder.SetCar(carType);
        // Types 2 and 3 raise the holder to local y 0.6 and 0.2; every other type sits at 0.
        carHolder.transform.localPosition = new Vector3(0, carType == 2 ? 0.6f : (carType == 3 ? 0.2f : 0), 0);
    }

    public void SetGun(int gunType)
    {
        for (int i = 0; i < labView.transporters.Length; i++)
        {
            // The gun type is passed shifted by one to every preview car, e.g. 0 becomes 1.
            labView.transporters[i].car.SetGunType(gunType + 1);
        }
    }

    public void SetEngine(int index, int type)
    {
        labView.transporters[index].car.SetEngineType(type);

    }

    public void SetArmor(int type)
    {
        carHolder.SetHullTier(type);
    }

    public void SetEngine(int type)
    {
        carHolder.SetEngineType(type);
    }

    public void SetTurbo(int index, int type)
    {
        labView.transporters[index].car.SetTurboType(type);
        // UseTurbo is set on the animator read after SetTurboType, so it targets the one current
        // for the new type.
        labView.transporters[index].car.CurrentTurboAnimator.SetBool("UseTurbo", true);
    }

    public void SetTurbo(int type)
    {
        carHolder.SetTurboType(type);
        carHolder.CurrentTurboAnimator.SetBool("UseTurbo", true);
    }

    public void SetGadget(string type, bool enable)
    {
        carHolder.SetGadget(type, enable);
    }
}
