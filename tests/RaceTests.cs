/*
 * Drives the "Race" scene: the pre-level window, starting a race, the arena touch points, gadgets
 * and the results screen. Enter resets Progress, forces Easy difficulty and clears static
 * RaceLogic flags, runs an optional setup, then loads the scene and steps once. Play presses the
 * window's Play button and waits a second, so checks run with the race underway. Touch simulates
 * contact between a track point and an object with the given tag, the same way the arena tests
 * count touches. Results are read back from RaceLogic, the car's modules, Progress and UI text or
 * active flags.
 */
using UnityEngine;
using Xunit;

public class RaceTests
{
    static void Enter(System.Action setup = null)
    {
        // Reset comes first so the setup's Progress changes are not wiped; setup runs before
        // LoadScene so the scene starts from them.
        TestHost.Reset();
        LevelDifficultyManager.instance.currentLevelDifficult = LevelDifficult.Easy;
        // These flags are static, so they would carry over from the previous test or scene without
        // this line.
        RaceLogic.IsRestart = RaceLogic.BombIsActive = RaceLogic.HamsterIsActive = false;
        if (setup != null) setup();
        Host.LoadScene("Race");
        Host.Step();
        Assert.Empty(Host.Exceptions);
    }

    static void Play()
    {
        Assert.True(Host.Click("LevelDifficulty/btnPlay"));
        // Waits one second so the race has started before callers check state or touch points.
        Host.Wait(1);
        Assert.Empty(Host.Exceptions);
    }

    static void Touch(params string[] points)
    {
        // The second argument is the tag of the toucher; "CarMain" is the one the arena counts,
        // and each touch must be accepted.
        foreach (var p in points) Assert.True(Host.Touch("Track/" + p, "CarMain"));
    }

    static bool On(string path) { return Host.Find(path).activeInHierarchy; }
    static string Text(string path) { return Host.Find(path).GetComponent<UnityEngine.UI.Text>().text; }
    static bool Toggle(string name) { return Host.Find("LevelDifficulty/" + name + "/Toggle").GetComponent<UnityEngine.UI.Toggle>().isOn; }
    /// <summary>
    /// Valid only while the Race scene is loaded, since it reads through RaceLogic.instance.
    /// </summary>
    static Car2DController Car { get { return RaceLogic.instance.car; } }

    /// <summary>
    /// Pack 2, level 3 is shown as level 12, so the window numbers levels across worlds; with one
    /// star earned, the mission star reads 2.
    /// </summary>
    [Fact]
    public void PreLevelWindow_ShowsLevel_ChoosesDifficultyAndBoosters_PlayStartsRace()
    {
        Enter(() =>
        {
            Progress.levels.active_pack = 2;
            Progress.levels.active_level = 3;
            Progress.levels.Pack(2).Level(3).stars = 1;
        });
        Assert.Equal(Game.gameState.PausedRace, Game.currentState);
        Assert.Equal("12", Text("LevelDifficulty/textLevel"));
        Assert.True(On("LevelDifficulty/Stars/Star1/starOn") && On("LevelDifficulty/Stars/Star2/starOff"));
        Assert.Equal("2", Text("LevelDifficulty/MissionStar/textNumber"));
        Assert.Equal("Collect every ticket", Text("LevelDifficulty/textBriefingBottom"));
        Assert.Equal("3", Text("LevelDifficulty/Hamster/textCount"));

        Assert.True(Host.Click("LevelDifficulty/Hard"));
        Assert.True(Toggle("Hard") && !Toggle("Easy"));
        // Hard shows a +50% reward label; Easy shows +10%, as Difficulty_ChosenBeforeIsRestored
        // checks.
        Assert.Equal(" + 50%", Text("LevelDifficulty/Reward"));
        Host.Click("LevelDifficulty/Hamster/button");
        Assert.True(On("LevelDifficulty/Hamster/activeMark"));

        Play();
        Assert.False(On("LevelDifficulty"));
        Assert.Equal(Game.gameState.Race, Game.currentState);
        Assert.True(RaceLogic.HamsterIsActive && !RaceLogic.BombIsActive);
        Assert.True(On("Car/Hamster"));
        // A hamster chosen in the window is spent on Play, 3 to 2, while bombs stay at 3 and
        // Prudent rises to 1.
        Assert.Equal(2, Progress.shop.hamsters);
        Assert.Equal(3, Progress.shop.bombs);
        Assert.Equal(1, Progress.achievements.Prudent.counter);
    }

    [Fact]
    public void PreLevelWindow_CloseGoesToLevels_SkipCompletesMissionAfterVideo()
    {
        Enter();
        // Skip awards the first star of pack 1 level 1, the level Reset leaves active.
        Assert.True(Host.Click("LevelDifficulty/btnSkipMission"));
        Assert.Equal(1, Progress.levels.Pack(1).Level(1).stars);
        Assert.True(On("LevelDifficulty/Stars/Star1/starOn"));
        Assert.Equal("2", Text("LevelDifficulty/MissionStar/textNumber"));

        Assert.True(Host.Click("LevelDifficulty/btnLevels"));
        Host.Step();
        // A destroyed Unity object compares as false, so this checks that the race scene is gone.
        Assert.False(RaceLogic.instance);
        Assert.False(Host.Find("LevelDifficulty"));
    }

    [Fact]
    public void Arena_SevenCountedTouchesEndTheRace_FinishHandsOutTicket()
    {
        Enter();
        Play();
        // The finish gives a ticket the first time it is touched; the list then holds one value,
        // 70.
        Touch("Point1", "Finish");
        Assert.Equal(new[] { 70 }, RaceLogic.instance.tickets);
        Touch("Point2", "Point3", "Point4", "Point5");
        // Six counted touches so far; the race is not over yet.
        Assert.False(RaceLogic.instance.isFinished);
        Touch("Point6");
        // The seventh touch ends the arena: count 7, engine broken, arena 1 marked done, no boxes,
        // results up.
        Assert.Equal(7, Progress.shop.collBoxes);
        Assert.True(Car.EngineModule.IsBroken);
        Assert.True(Progress.shop.arena1fin);
        Assert.Empty(RaceLogic.instance.boxes);
        Assert.True(RaceLogic.instance.isFinished);
        Assert.True(On("Results"));
    }

    [Fact]
    public void Recharger_AddsABombASecond_TowardBomber()
    {
        // Recharger in slot 1 turns on its car object and leaves the Refiller object off.
        Enter(() => Progress.shop.carData.CurrentCar.Slots[1].GadgetName = "Recharger");
        Assert.True(On("Car/Recharger"));
        Assert.False(On("Car/Refiller"));
        Play();
        float bombs = Car.BombModule._Barrel.Value;
        Host.Wait(3);
        // About one bomb a second: after 3 seconds the barrel has grown by 2 or 3.
        Assert.InRange(Car.BombModule._Barrel.Value - bombs, 2, 3);
        // Bomber counts along with the barrel, so both hold the same value.
        Assert.Equal(Car.BombModule._Barrel.Value, Progress.achievements.Bomber.counter);
    }

    [Fact]
    public void Refiller_FillsTurboToItsMaximum_TowardVolt()
    {
        Enter(() => Progress.shop.carData.CurrentCar.Slots[0].GadgetName = "Refiller");
        Play();
        float turbo = Car.TurboModule._Barrel.Value;
        Host.Wait(3);
        // Turbo grows about one unit a second, checked to one decimal place.
        Assert.Equal(turbo + 3, Car.TurboModule._Barrel.Value, 1);
        Host.Wait(10);
        // After 10 more seconds turbo stops at 10 instead of reaching 16.
        Assert.Equal(10, Car.TurboModule._Barrel.Value);
        Assert.True(Progress.achievements.Volt.counter > 10);
    }

    [Fact]
    public void Results_ShowMissionPanelInResultForm_LevelsButtonGoesToMap()
    {
        Enter();
        Play();
        // Ends the race directly, skipping the seven touches.
        RaceLogic.instance.OnFinish1();
        Assert.True(On("Results/ObjGlob"));
        Assert.True(On("Results/LevelsNotWin") && On("Results/PlayBtn"));
        // Results put the game back into PausedRace.
        Assert.Equal(Game.gameState.PausedRace, Game.currentState);
        Assert.True(Host.Click("Results/LevelsNotWin"));
        Host.Step();
        Assert.False(RaceLogic.instance);
    }

    [Fact]
    public void ArenaPoint_CountsOncePerEnable_TicketOncePerId()
    {
        Enter();
        // No Play needed: touches count in the pre-level state too. The second touch on Point1
        // adds nothing until the point is enabled again.
        Touch("Point1", "Point1");
        Assert.True(Host.Touch("Track/Point1", "CarMainChild"));
        // CarMainChild and Untagged touches are ignored, so the count stays at 1.
        Assert.True(Host.Touch("Track/Point2", "Untagged"));
        Assert.Equal(1, Progress.shop.collBoxes);
        Touch("Finish");
        var finish = Host.Find("Track/Finish");
        finish.SetActive(false);
        // Disabling and enabling re-arms the points, so the next Finish touch counts again: 3.
        finish.SetActive(true);
        Assert.Equal(2, Progress.shop.collBoxes);
        // Still one ticket after two counted Finish touches.
        Assert.Single(RaceLogic.instance.tickets);
        Touch("Finish");
        Assert.Equal(3, Progress.shop.collBoxes);
    }

    [Fact]
    public void ArenaMarkers_FollowTheCount()
    {
        Enter();
        // Three markers per point, as active bits for Box1 to Box3, indexed by count; index 0 is
        // unused since count starts at 1. At count 3 the finish shows 011 and every other point
        // 001.
        string[] finish = { "", "111", "011", "011", "001", "001", "000", "000" };
        string[] other = { "000", "000", "000", "001", "001", "011", "011", "111" };
        var points = new[] { "Point1", "Point2", "Point3", "Point4", "Point5", "Point6", "Finish" };
        for (int count = 1; count <= 7; count++)
        {
            Progress.shop.collBoxes = count;
            foreach (var p in points)
            {
                var go = Host.Find("Track/" + p);
                go.SetActive(false);
                // Re-enabling makes each point redraw its markers for the new count.
                go.SetActive(true);
                string seen = "";
                for (int b = 1; b <= 3; b++) seen += On("Track/" + p + "/Arena1/Box" + b) ? "1" : "0";
                Assert.Equal(p == "Finish" ? finish[count] : other[count], seen);
            }
        }
        Assert.Empty(RaceLogic.instance.tickets);
    }

    [Fact]
    public void Arena_RepeatFinishAddsThreeSilverBoxes_AndUsesStandardMarkers()
    {
        // Arena 2 already finished: the finish shows standard markers instead of arena ones.
        Enter(() => { Progress.shop.ArenaNumber = 2; Progress.shop.arena2fin = true; });
        Assert.False(On("Track/Finish/Arena2"));
        Assert.True(On("Track/Finish/Standard"));
        Play();
        Touch("Point1", "Point2", "Point3", "Point4", "Point5", "Point6", "Finish");
        // A repeat finish pays three silver boxes and leaves arena1fin untouched.
        Assert.Equal(new[] { HudBox.BoxType.Silver, HudBox.BoxType.Silver, HudBox.BoxType.Silver }, RaceLogic.instance.boxes);
        Assert.False(Progress.shop.arena1fin);
        Assert.True(RaceLogic.instance.isFinished);
    }

    [Fact]
    public void Gadgets_StandStillWhileTheRaceIsPaused()
    {
        Enter(() =>
        {
            Progress.shop.carData.CurrentCar.Slots[0].GadgetName = "Recharger";
            Progress.shop.carData.CurrentCar.Slots[1].GadgetName = "Refiller";
        });
        // Before Play the race is paused, so neither gadget fills its barrel.
        Host.Wait(3);
        Assert.Equal(0, Car.BombModule._Barrel.Value);
        Assert.Equal(0, Car.TurboModule._Barrel.Value);
        Play();
        // OnFinish1 pauses again, so 3 more seconds add nothing to Bomber and turbo stays below
        // the one unit gained during Play's wait.
        RaceLogic.instance.OnFinish1();
        Host.Wait(3);
        Assert.Equal(0, Progress.achievements.Bomber.counter);
        Assert.True(Car.TurboModule._Barrel.Value < 1);
    }

    [Fact]
    public void Boosters_SpentOnlyWhenTheWindowCloses()
    {
        // With no hamsters the hamster can't be chosen; choosing a bomb doesn't spend it yet.
        Enter(() => Progress.shop.hamsters = 0);
        Host.Click("LevelDifficulty/Hamster/button");
        Assert.False(On("LevelDifficulty/Hamster/activeMark"));
        Host.Click("LevelDifficulty/Bomb/button");
        Assert.Equal(3, Progress.shop.bombs);
        // Leaving through Levels spends nothing and leaves Prudent at 0.
        Host.Click("LevelDifficulty/btnLevels");
        Host.Step();
        Assert.Equal(3, Progress.shop.bombs);
        Assert.Equal(0, Progress.achievements.Prudent.counter);

        // Reloaded without Enter, so Progress and the static flags carry over from the first load.
        Host.LoadScene("Race");
        Host.Step();
        Host.Click("LevelDifficulty/Bomb/button");
        Play();
        // Now the bomb is spent on Play, 3 to 2, and only the bomb flag is set.
        Assert.Equal(2, Progress.shop.bombs);
        Assert.Equal(0, Progress.shop.hamsters);
        Assert.True(RaceLogic.BombIsActive && !RaceLogic.HamsterIsActive);
        Assert.False(On("Car/Hamster"));
    }

    [Fact]
    public void Difficulty_ChosenBeforeIsRestored()
    {
        Enter();
        Assert.True(Toggle("Easy"));
        Assert.Equal(" + 10%", Text("LevelDifficulty/Reward"));
        // The choice is stored in LevelDifficultyManager at once, so the next load can restore it.
        Host.Click("LevelDifficulty/Hightmare");
        Assert.Equal(LevelDifficult.Hightmare, LevelDifficultyManager.instance.currentLevelDifficult);
        Host.LoadScene("Race");
        Host.Step();
        // Reloading shows Hightmare checked and no other toggle.
        Assert.True(Toggle("Hightmare") && !Toggle("Easy") && !Toggle("Hard"));
        Play();
        Assert.Equal(LevelDifficult.Hightmare, LevelDifficultyManager.instance.currentLevelDifficult);
    }
}
