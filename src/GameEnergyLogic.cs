/*
 * The fuel kept in Progress.gameEnergy: whether it is full, and fuel gained up to the maximum.
 */
using UnityEngine;

public static class GameEnergyLogic
{
    public static bool isEnergyFull
    {
        get { return Progress.gameEnergy.fuel >= Progress.gameEnergy.maxFuel; }
    }

    public static void AddFuel(int amount, string reason)
    {
        Progress.gameEnergy.fuel = Mathf.Min(Progress.gameEnergy.fuel + amount, Progress.gameEnergy.maxFuel);
        SpilGames.Unity.Spil.Instance.SendCustomEvent("fuel_" + reason, amount.ToString());
    }
}
