/*
 * Drives the "Levels" map scene through Host and checks what the player sees and what ends up in
 * Progress after each action. xUnit builds a new instance for every test, so the constructor
 * resets shared state first and Dispose checks for exceptions afterwards. Most tests write
 * Progress fields before calling Load, so the scene starts from those values. Actions go through
 * Click, which steps a frame, or through Host.Wait when an effect is timed. Results are read back
 * as UI text, activeInHierarchy flags and Progress fields.
 */
using System;
using System.IO;
using Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The map (scene "Levels"): one test a job, then the rules they rest on.</summary>
public class LevelsTests : IDisposable
{
    /// <summary>
    /// Runs before every test, because xUnit creates a new instance per test, so no Progress or
    /// store state leaks between tests.
    /// </summary>
    public LevelsTests() { TestHost.Reset(); }

    /// <summary>
    /// Runs after every test: clears PaysForTests so a paying store from one test cannot carry into
    /// the next, and fails the test if Host recorded any exception during it.
    /// </summary>
    public void Dispose() { AppStore.PaysForTests = false; Assert.Empty(Host.Exceptions); }

    /// <summary>
    /// Steps once after loading, so a test's first assertions see the scene after one frame rather
    /// than straight after the load call.
    /// </summary>
    static void Load() { Host.LoadScene("Levels"); Host.Step(); }

    static string Text(string path) { return Host.Find(path).GetComponent<Text>().text; }

    /// <summary>
    /// activeInHierarchy is false if the object or any of its parents is inactive, so a hidden
    /// panel also hides every child path under it.
    /// </summary>
    static bool Active(string path) { return Host.Find(path).activeInHierarchy; }

    /// <summary>
    /// The path doubles as the assertion message, so a failed click names the missing button; the
    /// following Step lets the click's effects show before the next check.
    /// </summary>
    static void Click(string path) { Assert.True(Host.Click(path), path); Host.Step(); }

    /// <summary>
    /// Opens packs 1 through pack; earlier packs get every level up to LEVELS_IN_PACK, the last
    /// pack only levels 1..upTo. OpenLevels(3, 1) opens packs 1 and 2 fully plus level 1 of pack 3;
    /// pack 0 opens nothing.
    /// </summary>
    static void OpenLevels(int pack, int upTo)
    {
        for (int p = 1; p <= pack; p++)
        {
            Progress.levels.Pack(p).isOpen = true;
            // The bound is re-evaluated on each pass: for OpenLevels(1, 3), p equals pack, so only
            // levels 1 to 3 open.
            for (int l = 1; l <= (p < pack ? Game.LEVELS_IN_PACK : upTo); l++) Progress.levels.Pack(p).Level(l).isOpen = true;
        }
    }

    /// <summary>
    /// With a fresh save the consent panel is up; the terms and privacy links only print their
    /// address, which TestHost.Console captures.
    /// </summary>
    [Fact]
    public void Consent_ShownOnNewSave_ButtonHidesAndKeepsChoice_LinksOpenPages()
    {
        Load();
        Assert.True(Active("GDPR/Go"));
        string printed = TestHost.Console(() => { Click("GDPR/Go/Terms"); Click("GDPR/Go/Privacy"); });
        Assert.Contains("open URL https://studio.example/terms-of-service/", printed);
        Assert.Contains("open URL https://studio.example/privacy-policy", printed);
        Click("GDPR/Go/Clics");
        Assert.False(Active("GDPR/Go"));
        // The save file is read only after Quit, so the check sees the choice as written under
        // persistentDataPath, not just the value in memory.
        Host.Quit();
        Assert.Contains("\"ShowGDPR\":true", File.ReadAllText(Path.Combine(Application.persistentDataPath, "progress.json")));
    }

    [Fact]
    public void Consent_HiddenWhileTheTutorialFlagIsSet()
    {
        // Set before Load, so the scene sees the tutorial flag when it decides whether to show the
        // panel.
        Progress.shop.tutorial = true;
        Load();
        Assert.False(Active("GDPR/Go"));
    }

    [Fact]
    public void WorldPurchase_OpensForLockedWorld_StoreRefuses_CloseAndBackHide()
    {
        Load();
        // World 2 is still closed after Reset, so clicking one of its levels opens the purchase
        // panel rather than a race.
        Click("Map/World2/Level3");
        Assert.True(Active("BuyLevelPanel"));
        Assert.Equal("$1.99", Text("BuyLevelPanel/txtBuyNextPrice"));
        Assert.Equal("$1.99", Text("BuyLevelPanel/txtBuyNextPriceForOneLocations"));
        // PaysForTests is false here, so the store refuses both products, prints a "not paid" line
        // for each and leaves world 2 locked.
        string printed = TestHost.Console(() => { Click("BuyLevelPanel/btnBuyPackForOneLocations"); Click("BuyLevelPanel/btnBuyPack"); });
        Assert.Contains("store: world2 not paid", printed);
        Assert.Contains("store: AllLevels not paid", printed);
        Assert.False(Progress.levels.Pack(2).isOpen);
        Assert.True(Active("Map/World2/Level1/Lock"));
        Click("BuyLevelPanel/btnBuyClose");
        Assert.False(Active("BuyLevelPanel"));
        // Opens the panel again from another locked world, so the Back check below has something
        // to close.
        Click("Map/World3/Level1");
        Host.Back();
        Assert.False(Active("BuyLevelPanel"));
    }

    [Fact]
    public void LevelStart_OpenLevelLoadsRaceWithIt_ClosedLevelDoesNothing()
    {
        // Opens world 1 only up to level 3, so the Level4 click must leave the map in place.
        OpenLevels(1, 3);
        Load();
        Click("Map/World1/Level4");
        Assert.NotNull(Host.Find("Map"));
        Assert.Null(Host.Find("RaceLogic"));
        Click("Map/World1/Level3");
        // One more frame after the click, so the scene switch from map to race has completed
        // before the checks.
        Host.Step();
        Assert.Null(Host.Find("Map"));
        Assert.NotNull(Host.Find("RaceLogic"));
        Assert.Equal(1, Progress.levels.active_pack);
        Assert.Equal(3, Progress.levels.active_level);
        Assert.Equal("3", Text("LevelDifficulty/textLevel"));
    }

    [Fact]
    public void Videos_LabelsFromConfig_FuelVideoGrantsFuelAndLocks_CoinVideoGrantsCoins()
    {
        // Fuel below the full 100 shown below makes the fuel video offer visible; the +20 and +100
        // labels come from config.
        Progress.gameEnergy.fuel = 50;
        Load();
        Assert.Equal("+20", Text("Video/FuelGroup/FuelBtn/FuelButText"));
        Assert.Equal("+100", Text("Video/CoinsGroup/CoinsBtn/CoinsButText"));
        Click("Video/FuelGroup/FuelBtn");
        Assert.Equal(70, Progress.gameEnergy.fuel);
        Assert.Equal("70/100", Text("ResourcesPanel/textFuel"));
        Assert.False(Active("Video/FuelGroup/FuelBtn"));
        // A 30-minute lock shown one tick in: 29:59.
        Assert.Equal("29:59", Text("Video/FuelGroup/FuelTimerText"));
        Host.Wait(0.5f);
        Click("Video/CoinsGroup/CoinsBtn");
        // Currency starts at 500 after Reset, so one coin video at +100 gives 600; one view does
        // not yet hide the button.
        Assert.Equal(600, Progress.shop.currency);
        Assert.Equal("600", Text("ResourcesPanel/textCurrency"));
        Assert.True(Active("Video/CoinsGroup/CoinsBtn"));
    }

    [Fact]
    public void Missions_OpenByThemselvesOnce_PlayLoadsAReachedLevel()
    {
        // Six levels open and furthest level 6 unlock missions and put them in config group 1.
        OpenLevels(1, 6);
        Progress.levels.monstro_max_level_played = 6;
        Load();
        Assert.True(Active("Missions/ObjGlob"));
        // The panel opened by itself on load and set MissionFirstOpen, so a later load would not
        // open it again.
        Assert.True(Progress.shop.MissionFirstOpen);
        var mission = MissionConfigNew.instance.GetCurrentMisInfo();
        Assert.Equal(1, Progress.shop.MissionConfigIndex);
        Assert.Equal(mission.Reward.ToString(), Text("Missions/ObjGlob/PrizeText"));
        Assert.DoesNotContain("*", Text("Missions/ObjGlob/MissionText"));
        Assert.Contains(mission.CountToWin.ToString(), Text("Missions/ObjGlob/MissionText"));
        Assert.Equal("0%", Text("Missions/ObjGlob/ProgressText"));
        // Maps mission.Type values 1 to 4 onto the four icon names; a type of 0 or above 4 would
        // index outside this array.
        Assert.True(Active("Missions/ObjGlob/" + new[] { "IcoKill", "IcoDestroy", "IcoMeters", "IcoRuby" }[(int)mission.Type - 1]));
        Click("Missions/ObjGlob/CloceBtn");
        // Closing takes time, so the panel is still active until the wait passes.
        Host.Wait(1.1f);
        Assert.False(Active("Missions/ObjGlob"));
        Click("Missions/ShowActiveBtn");
        Click("Missions/ObjGlob/PlayBtn");
        Host.Step();
        Assert.NotNull(Host.Find("RaceLogic"));
        Assert.True(Progress.shop.MissionPlayedNow);
        Assert.Equal(1, Progress.levels.active_pack);
        Assert.InRange((int)Progress.levels.active_level, 1, 6);
    }

    [Fact]
    public void Missions_FullProgressPaysASecondLater_StartsCooldown_VideoEndsIt()
    {
        OpenLevels(1, 6);
        // MissionFirstOpen is set so the panel stays shut on load and is opened with ShowActiveBtn
        // below.
        Progress.shop.MissionFirstOpen = true;
        Progress.shop.MissionTupe = MissionConfigNew.MissionType.DestroyObj;
        Progress.shop.MissionConfigIndex = 1;
        Progress.shop.MissionCurrentIndex = 1;
        var mission = MissionConfigNew.instance.GetCurrentMisInfo();
        // Progress equals CountToWin, so the panel shows 100% and offers the reward instead of
        // Play.
        Progress.shop.MissionCurrentProgress = mission.CountToWin;
        Load();
        Click("Missions/ShowActiveBtn");
        Assert.Equal("Destroy 6 objects", Text("Missions/ObjGlob/MissionText"));
        Assert.Equal("100%", Text("Missions/ObjGlob/ProgressText"));
        Assert.False(Active("Missions/ObjGlob/PlayBtn"));
        Click("Missions/ObjGlob/TakeRewardBtnObj/TakeRewardBtn");
        // A second click on the same button, unchecked: the currency below must rise by the reward
        // only once.
        Host.Click("Missions/ObjGlob/TakeRewardBtnObj/TakeRewardBtn");
        // The reward is not paid at the click but a second later.
        Assert.Equal(500, Progress.shop.currency);
        Host.Wait(1f);
        Assert.Equal(500 + mission.Reward, Progress.shop.currency);
        Assert.Equal((500 + mission.Reward).ToString(), Text("ResourcesPanel/textCurrency"));
        // A two-minute cooldown seen after the one-second wait: 01:59.
        Assert.Equal("01:59", Text("Missions/ObjGlob/TimerText"));
        Assert.True(Active("Missions/ObjGlob/NextForVideoBtn"));
        Assert.False(Active("Missions/ObjGlob/PlayBtn"));
        // Watching the video ends the cooldown at once: the timer hides and Play comes back.
        Click("Missions/ObjGlob/NextForVideoBtn");
        Assert.False(Active("Missions/ObjGlob/TimerText"));
        Assert.True(Active("Missions/ObjGlob/PlayBtn"));
    }

    [Fact]
    public void SpecialOffer_MapButtonOpensTheSavedOffer_StoreRefuses_Close()
    {
        // OffersNum picks which offer the map button opens: icon 2 shows and icon 1 does not.
        Progress.shop.OffersNum = 2;
        Load();
        Assert.False(Active("SpecialOffers"));
        Click("Map/OffersBtn");
        Assert.True(Active("SpecialOffers/Icon2"));
        Assert.False(Active("SpecialOffers/Icon1"));
        Assert.Equal("$4.99", Text("SpecialOffers/BuyPrice"));
        Assert.Contains("store: Offers2 not paid", TestHost.Console(() => Click("SpecialOffers/BuyBtn")));
        Assert.False(Progress.shop.Offers2Buyed);
        Click("SpecialOffers/CloseBtn");
        // The panel closes after a delay, so it is checked only after a one-second wait.
        Host.Wait(1f);
        Assert.False(Active("SpecialOffers"));
    }

    [Fact]
    public void RunningLine_MovesOneCharacterEveryDelay()
    {
        Load();
        string start = Text("Banner/text");
        Host.Wait(0.2f);
        Host.Step();
        // Each step moves the last character to the front: "abcd" becomes "dabc", then "cdab"
        // after the second wait.
        Assert.Equal(start[start.Length - 1] + start.Substring(0, start.Length - 1), Text("Banner/text"));
        Host.Wait(0.2f);
        Assert.Equal(start.Substring(start.Length - 2) + start.Substring(0, start.Length - 2), Text("Banner/text"));
    }

    // The rules the jobs rest on.

    [Theory]
    [InlineData(1, 0)]
    [InlineData(6, 1)]
    [InlineData(9, 2)]
    [InlineData(16, 3)]
    [InlineData(36, 7)]
    public void Missions_GroupFollowsTheFurthestLevelPlayed(int furthest, int group)
    {
        // Five levels open, so missions are unlocked; monstro_max_level_played alone picks the
        // group, per the rows: 1→0, 6→1, 9→2, 16→3, 36→7.
        OpenLevels(1, 5);
        Progress.levels.monstro_max_level_played = furthest;
        Load();
        Assert.Equal(group, Progress.shop.MissionConfigIndex);
        // The stored mission type must match the mission the loaded group hands out.
        Assert.Equal(Progress.shop.MissionTupe, MissionConfigNew.instance.GetCurrentMisInfo().Type);
    }

    [Fact]
    public void Missions_LockedUntilLevelFiveOfWorldOne()
    {
        // Only four levels open, one short of level 5, so missions stay locked and only the locked
        // notice can be shown.
        OpenLevels(1, 4);
        Load();
        Assert.False(Active("Missions/ShowActiveBtn"));
        Assert.False(Active("Missions/ObjGlob"));
        Click("Missions/InActiveBtn");
        Assert.True(Active("Missions/LockedObj"));
        Click("Missions/LockedObj/LockedCloseBut");
        // The locked notice hides only after a delay.
        Host.Wait(0.5f);
        Assert.False(Active("Missions/LockedObj"));
    }

    [Fact]
    public void CoinVideos_EveryThirdLocksForAnHour_CoinsFollowTheFurthestWorld()
    {
        // The furthest open world is 3, which raises each coin video from +100 to +200.
        OpenLevels(3, 1);
        Load();
        Assert.Equal("+200", Text("Video/CoinsGroup/CoinsBtn/CoinsButText"));
        for (int i = 0; i < 3; i++)
        {
            Assert.True(Active("Video/CoinsGroup/CoinsBtn"));
            Click("Video/CoinsGroup/CoinsBtn");
            Host.Wait(0.5f);
        }
        // Three views at +200 on the starting 500: 500 + 600 = 1100; the third view hides the
        // button behind an hour lock, 59:59.
        Assert.Equal(1100, Progress.shop.currency);
        Assert.False(Active("Video/CoinsGroup/CoinsBtn"));
        Assert.Equal("59:59", Text("Video/CoinsGroup/CoinsTimerText"));
    }

    [Fact]
    public void Countdowns_RunFromTheSavedTimes_ExpiredOnesShowTheButtons()
    {
        Progress.gameEnergy.fuel = 10;
        Progress.shop.freeFuelAdvertCounter = 1;
        Progress.shop.freeCoinsAdvertCounter = 3;
        // Saved times are DateTime.ToString() text in the current culture: the fuel lock began 20
        // minutes ago, leaving 10 of 30 minutes, shown as 09:59.
        Progress.shop.freeFuelAdvertTime = DateTime.Now.AddMinutes(-20).ToString();
        // Coin lock began 61 minutes ago, past its hour, so the button shows again despite the
        // counter at 3.
        Progress.shop.freeCoinsAdvertTime = DateTime.Now.AddMinutes(-61).ToString();
        // Mission cooldown began 30 seconds ago, leaving 90 of 120 seconds: 01:29.
        Progress.shop.MissionAdvertTime = DateTime.Now.AddSeconds(-30).ToString();
        OpenLevels(1, 5);
        Progress.shop.MissionFirstOpen = true;
        Load();
        Assert.False(Active("Video/FuelGroup/FuelBtn"));
        Assert.Equal("09:59", Text("Video/FuelGroup/FuelTimerText"));
        Assert.True(Active("Video/CoinsGroup/CoinsBtn"));
        Assert.Equal("01:29", Text("Missions/ObjGlob/TimerText"));
        Assert.False(Active("Missions/MarkerNew"));
    }

    [Fact]
    public void Countdowns_ReadAfterTheRegionChanges()
    {
        var culture = System.Globalization.CultureInfo.CurrentCulture;
        try
        {
            // th-TH formats dates with the Thai Buddhist calendar by default, so the saved fuel
            // time is written with a different year than en-US would use.
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("th-TH");
            Progress.gameEnergy.fuel = 50;
            Load();
            Click("Video/FuelGroup/FuelBtn");
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("en-US");
            // Loads again without a reset, so the fuel time saved under th-TH must be read under
            // en-US.
            Load();
        }
        finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
        Assert.False(Active("Video/FuelGroup/FuelBtn"));
        Assert.Equal("29:59", Text("Video/FuelGroup/FuelTimerText"));
    }

    [Fact]
    public void FuelGroup_HiddenWhileFuelIsFullOrInfinite()
    {
        Load();
        // Fuel is full after Reset, so the group is hidden.
        Assert.False(Active("Video/FuelGroup"));
        Progress.gameEnergy.fuel = 10;
        // No reload: the group's visibility follows fuel changes within one frame.
        Host.Step();
        Assert.True(Active("Video/FuelGroup"));
        Progress.gameEnergy.isInfinite = true;
        Host.Step();
        Assert.False(Active("Video/FuelGroup"));
    }

    [Fact]
    public void PaidWorld_OpensAllItsLevels_AndTheMapRefreshes()
    {
        Load();
        Click("Map/World2/Level5");
        // Set after opening the panel and before the buy click, so this purchase succeeds.
        AppStore.PaysForTests = true;
        Click("BuyLevelPanel/btnBuyPackForOneLocations");
        Assert.True(Progress.levels.Pack(2).isOpen);
        Assert.True(Progress.levels.Pack(2).Level(9).isOpen);
        Assert.False(Active("Map/World2/Level5/Lock"));
        // Buying world 2 opens world 2 only; world 3 stays locked.
        Assert.True(Active("Map/World3/Level1/Lock"));
        Assert.False(Active("BuyLevelPanel"));
        Assert.True(Progress.review.atLeastOnePurchase);
    }

    [Fact]
    public void PaidAllLevels_OpensEveryWorld()
    {
        Load();
        Click("Map/World4/Level2");
        AppStore.PaysForTests = true;
        Click("BuyLevelPanel/btnBuyPack");
        // Buying all levels opens the last level of each of packs 1 to 4.
        for (int p = 1; p <= 4; p++) Assert.True(Progress.levels.Pack(p).Level(Game.LEVELS_IN_PACK).isOpen);
        Assert.False(Active("Map/World4/Level9/Lock"));
        Assert.False(Active("BuyLevelPanel"));
    }
}
