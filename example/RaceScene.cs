// The "Race" scene as its engine scene holds it: the game object, the race logic, the race car with
// its gadgets, the pre-level window, an arena track of points with one finish point, and the
// result window (the mission panel in its result form).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Scenes;

/// <summary>
/// Builds the race in code for the Race entry of Scenes.RegisterAll: the car and its gadgets, the
/// pre-level window, the track and the result window, all linked to one RaceLogic.
/// </summary>
public static class RaceScene
{
    public static void Build()
    {
        new GameObject("Game").AddComponent<Game>();
        var logic = new GameObject("RaceLogic").AddComponent<RaceLogic>();

        var carObj = Make("Car", null);
        carObj.tag = "CarMain";
        carObj.AddComponent<Collider2D>();
        var car = carObj.AddComponent<Car2DController>();
        // Only the turbo's capacity is set, to 10; the other barrel values keep their zero
        // defaults.
        car.TurboModule._Barrel.MaxValue = 10;
        logic.car = car;
        logic.carHolder = carObj.AddComponent<CarHolder>();
        // The two gadgets and the hamster start inactive under the car, and each gadget gets the
        // car it works on.
        Make("Recharger", carObj, false).AddComponent<RechargerGadget>().car = car;
        Make("Refiller", carObj, false).AddComponent<RefillerGadget>().car = car;
        logic.hamster = Make("Hamster", carObj, false);

        BuildWindow(logic);
        BuildTrack();

        // Made inactive. Here the locked pane and the take-reward button are built and grouped by
        // hand before the fill, whereas the map reads them after its fill and only regroups them.
        var results = Make("Results", null, false).AddComponent<MissionsViewNew>();
        results.ResultWindow = true;
        results.Icos = new List<GameObject>();
        foreach (var ico in new[] { "IcoKill", "IcoDestroy", "IcoMeters", "IcoRuby" })
            results.Icos.Add(Make(ico, results.gameObject));
        results.LockedObj = Make("LockedObj", results.gameObject);
        results.LockedAnim = Make("LockedAnim", results.LockedObj).AddComponent<Animation>();
        results.LockedCloseBut = Make("LockedCloseBut", results.LockedObj).AddComponent<Button>();
        results.TakeRewardBtnObj = Make("TakeRewardBtnObj", results.gameObject);
        results.TakeRewardBtn = Make("TakeRewardBtn", results.TakeRewardBtnObj).AddComponent<Button>();
        Host.Fill(results);
        // The map's own buttons are not part of the result form.
        Object.Destroy(results.MarkerNew);
        Object.Destroy(results.ShowActiveBtn.gameObject);
        Object.Destroy(results.InActiveBtn.gameObject);
        results.MarkerNew = null;
        results.ShowActiveBtn = results.InActiveBtn = null;
        logic.resultWindow = results;
    }

    /// <summary>
    /// Builds the inactive pre-level window; its model, toggles, reward text, stars and boosters
    /// are set before the view itself is filled.
    /// </summary>
    static void BuildWindow(RaceLogic logic)
    {
        var go = Make("LevelDifficulty", null, false);
        var view = go.AddComponent<LevelDifficultyView>();
        view.window = go;
        view.model = go.AddComponent<LevelDifficultyModel>();
        view.model.missionTexts = new[] { "Finish the level", "Collect every ticket", "Finish on Hard" };
        view.buttonsDifficultyToggle = new List<Button>();
        var toggles = new List<Toggle>();
        // The button and toggle lists are built in the same order, so index 0 is Easy, 1 is Hard
        // and 2 is Hightmare in both.
        foreach (var name in new[] { "Easy", "Hard", "Hightmare" })
        {
            var b = Make(name, go);
            view.buttonsDifficultyToggle.Add(b.AddComponent<Button>());
            toggles.Add(Make("Toggle", b).AddComponent<Toggle>());
        }
        view.togglesDifficulty = toggles.ToArray();
        view.textsDifficultyReward = new[] { Make("Reward", go).AddComponent<Text>() };
        var stars = Make("Stars", go);
        view.stars = new LevelDifficultyStar[3];
        for (int i = 0; i < 3; i++) view.stars[i] = Host.Fill(Make("Star" + (i + 1), stars).AddComponent<LevelDifficultyStar>());
        view.missionStar = Host.Fill(Make("MissionStar", go).AddComponent<LevelDifficultyMissionStar>());
        // Booster order is Hamster at 0, then Bomb at 1.
        view.boosterButtons.Add(Host.Fill(Make("Hamster", go).AddComponent<BoosterButton>()));
        view.boosterButtons.Add(Host.Fill(Make("Bomb", go).AddComponent<BoosterButton>()));
        Host.Fill(view);
        logic.levelDifficultyView = view;
    }

    /// <summary>Points Point1..Point6 and Finish along x, each with the markers of the three arenas and the standard ones.</summary>
    static void BuildTrack()
    {
        var track = Make("Track", null);
        // i runs from 1 to 7: Point1 to Point6 sit at x = 10 to 60, then Finish at x = 70, the
        // only point with ThisFinishPoint set.
        for (int i = 1; i <= 7; i++)
        {
            var go = Make(i < 7 ? "Point" + i : "Finish", track);
            go.transform.position = new Vector3(i * 10, 0, 0);
            go.AddComponent<Collider2D>();
            var point = go.AddComponent<ForArenaPrefab>();
            point.ThisFinishPoint = i == 7;
            // lists[c] and names[c] pair up, so boxArena1 gets the boxes of the Arena1 container
            // and boxStandart those of Standard; boxesConteiners holds the four containers in that
            // order.
            var lists = new[] { point.boxArena1, point.boxArena2, point.boxArena3, point.boxStandart };
            var names = new[] { "Arena1", "Arena2", "Arena3", "Standard" };
            for (int c = 0; c < 4; c++)
            {
                // Each container starts inactive and holds Box1 to Box3.
                var container = Make(names[c], go, false);
                point.boxesConteiners.Add(container);
                for (int b = 1; b <= 3; b++) lists[c].Add(Make("Box" + b, container));
            }
        }
    }
}
