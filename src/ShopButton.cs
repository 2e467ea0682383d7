/*
 * The map's button to the garage. Its marker shows while the coins buy something there: a car
 * for coins not yet bought, or the next slot of a bought car.
 */
using System;
using System.Linq;
using UnityEngine;

public class ShopButton : MonoBehaviour
{
    public static Action RefreshMarkerAct = delegate { };

    public GameObject marker;

    protected virtual void OnEnable()
    {
        RefreshMarkerAct += Refresh;
        Refresh();
    }

    protected virtual void OnDisable()
    {
        RefreshMarkerAct -= Refresh;
    }

    protected void Refresh()
    {
        marker.SetActive(CanBuySomething());
    }

    /// <summary>Prices as the garage reads them: car{n}_purchase for cars 1-3, craft_slot_{bought - 1} for slots.</summary>
    static bool CanBuySomething()
    {
        var cars = Progress.shop.carData.Cars.list;
        for (int i = 0; i < cars.Count; i++)
        {
            string bundleName;
            if (!cars[i].IsBought)
            {
                if (i >= 3) continue; // the premium car and the grader are store purchases
                bundleName = "car" + (i + 1) + "_purchase";
            }
            else
            {
                int bought = cars[i].Slots.Count(s => s.IsBought);
                if (bought >= cars[i].maximumSlots) continue;
                bundleName = "craft_slot_" + (bought - 1);
            }
            var bundle = SpilGames.Unity.Spil.GameData.Bundles.Find(b => b.Name == bundleName);
            if (bundle.Prices[0].Value <= Progress.shop.currency) return true;
        }
        return false;
    }
}
