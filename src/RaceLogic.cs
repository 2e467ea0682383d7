/*
 * Runs a race. On entering it switches on the gadgets equipped in the current car's slots, pauses
 * the race and opens the pre-level window for the active world and level; the window's close starts
 * the race, its level-choice button goes back to the map. Tickets and boxes collected on the way
 * are kept here; OnFinish1 ends the race and shows the result window.
 */
using System.Collections.Generic;
using UnityEngine;

public class RaceLogic : MonoBehaviour
{
    public static RaceLogic instance;

    /// <summary>True when the race is entered again from a restart rather than from the map.</summary>
    public static bool IsRestart;
    /// <summary>The boosters taken in the pre-level window.</summary>
    public static bool BombIsActive;
    public static bool HamsterIsActive;

    public Car2DController car;
    public CarHolder carHolder;
    /// <summary>The hamster booster's object on the car, shown while it is in use.</summary>
    public GameObject hamster;
    public LevelDifficultyView levelDifficultyView;
    /// <summary>The result window, holding the mission panel in its result form.</summary>
    public MissionsViewNew resultWindow;

    public List<HudBox.BoxType> boxes = new List<HudBox.BoxType>();
    /// <summary>Ids of the tickets collected in this race.</summary>
    public List<int> tickets = new List<int>();
    public bool isFinished;

    void Awake()
    {
        instance = this;
        // The arena count is per race; the track's points read it when they are enabled.
        Progress.shop.collBoxes = 0;
    }

    void Start()
    {
        foreach (var slot in Progress.shop.carData.CurrentCar.Slots)
        {
            if (!string.IsNullOrEmpty(slot.GadgetName))
            {
                carHolder.SetGadget(slot.GadgetName, true);
            }
        }

        Game.currentState = Game.gameState.PausedRace;
        levelDifficultyView.window.SetActive(true);
        levelDifficultyView.Init(Progress.levels.active_pack, Progress.levels.active_level, OnButtonChooseLevelClick, StartRace);
    }

    void OnButtonChooseLevelClick()
    {
        Game.LoadLevel("Levels", false);
    }

    void StartRace()
    {
        Game.currentState = Game.gameState.Race;
    }

    public void SetHamster()
    {
        hamster.SetActive(true);
    }

    public void CollectTicket(int id, Vector3 position)
    {
        if (tickets.Contains(id)) return;
        tickets.Add(id);
        Debug.Log("ticket " + id + " collected, " + tickets.Count + " in this race");
    }

    public void OnFinish1()
    {
        isFinished = true;
        Game.currentState = Game.gameState.PausedRace;
        resultWindow.gameObject.SetActive(true);
        resultWindow.Show(true);
    }
}
