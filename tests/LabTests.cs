/*
 * Drives the garage scene through the simulated Host, as a player would: each test seeds Progress,
 * loads the Lab scene and advances simulated time, then clicks or drags objects by hierarchy path
 * and checks which objects are active, what their Text shows and what Progress holds. The calls
 * keep a fixed order: TestHost.Reset, then the setup on Progress, then Host.LoadScene, so the
 * scene reads the seeded values when it starts. Progress, Store.AppStore.PaysForTests and the save
 * file are static or on disk and shared between tests, so every test starts from Reset and the
 * store flag is restored in a finally block.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LabTests
{
    /// <summary>
    /// Car panels are children named car1, car2 and so on under the scroller content, so paths are
    /// built as Cars + "car" + n + "/...".
    /// </summary>
    const string Cars = "Lab/scroller/content/";
    const string Gadgets = "Lab/paneGadgets/gadgets/";

    /// <summary>A reset host and a new game changed by setup, then the garage once the car has dropped in.</summary>
    static void Enter(Action setup = null)
    {
        // Reset comes first so the setup's changes to Progress are not wiped, and setup runs
        // before LoadScene so the scene starts from the seeded values.
        TestHost.Reset();
        if (setup != null) setup();
        Host.LoadScene("Lab");
        // Five seconds covers the preloader and the first car's drop, which the first test times
        // at 3.5 s plus 1.5 s.
        Host.Wait(5);
        // Any exception the scene logged while starting fails the test here, before any clicks.
        Assert.Empty(Host.Exceptions);
    }

    static void Stars(int count)
    {
        // Fills levels in play order with three stars each, nine levels to a pack, the last level
        // getting the remainder: Stars(20) gives levels 1 to 6 of pack 1 three stars and level 7
        // two (18 + 2), and Stars(0) changes nothing.
        for (int l = 0; count > 0; l++, count -= 3)
            Progress.levels.Pack(1 + l / 9).Level(1 + l % 9).stars = Math.Min(3, count);
    }

    static void Click(string path, float wait = 1f)
    {
        // A false result means no clickable object was found at the path, and the message names
        // it; tests pass a wait of 0 to check state before any timer runs.
        Assert.True(Host.Click(path), "cannot click " + path);
        Host.Wait(wait);
        Assert.Empty(Host.Exceptions);
    }

    static void Page(int times)
    {
        for (int i = 0; i < times; i++)
        {
            // One drag of 200 to the left moves one car forward, as car1 to car2; a drag of +200
            // moves back.
            Assert.True(Host.Drag("Lab/scroller", -200));
            Host.Wait(1);
        }
    }

    /// <summary>
    /// Uses activeInHierarchy, so an object under an inactive parent counts as off.
    /// </summary>
    static bool On(string path) { return Host.Find(path).activeInHierarchy; }
    static string Text(string path) { return Host.Find(path).GetComponent<Text>().text; }
    static LabView View { get { return Host.Find("Lab").GetComponent<LabView>(); } }
    static Progress.Car Car(int n) { return Progress.shop.carData.Cars["car" + n]; }

    [Fact]
    public void GarageScreen_PreloaderTeleportTabsPagingAndBack()
    {
        // Not Enter: the scene loads without waiting so the preloader can still be seen two frames
        // in.
        TestHost.Reset();
        Host.LoadScene("Lab");
        Host.Step(2);
        Assert.True(On("Preloader/loadingPanel") && !On("Preloader/levelPanel"));
        Host.Wait(3.5f);
        Assert.False(On("Preloader"));
        // At 3.5 s the preloader is gone but the first car is still falling, above y 4.
        Assert.True(View.teleportingFirstCar && Host.Find(Cars + "car1/car").transform.localPosition.y > 4f);
        Host.Wait(1.5f);
        Assert.True(On(Cars + "car1/teleport") && !View.teleportingFirstCar);
        // A second and a half later it has landed at y 0, checked to three decimals.
        Assert.Equal(0f, Host.Find(Cars + "car1/car").transform.localPosition.y, 3);

        Click("Lab/buttonUpgrades");
        Assert.True(On("Lab/paneUpgrades") && View.isRightPaneOpen && View.IsUpgradesActive);
        // The right-side upgrades pane sets the parallax direction to -1 and moves car2 from -250
        // into 230..270 while open; closing it returns both to rest.
        Assert.Equal(-1f, Host.Find("Lab/parallax").GetComponent<ShopParallax>().direction);
        Assert.InRange(Host.Find(Cars + "car2").transform.localPosition.x, 230f, 270f);
        Click("Lab/buttonUpgrades");
        Assert.False(On("Lab/paneUpgrades") || View.isRightPaneOpen);
        Assert.Equal(0f, Host.Find("Lab/parallax").GetComponent<ShopParallax>().direction);
        Assert.Equal(-250f, Host.Find(Cars + "car2").transform.localPosition.x, 0);

        Page(1);
        Assert.Equal("car2", Progress.shop.carData.CurrentCarName);
        // After one page car2 is current at scale 1 and car1 drops to 0.75, with the light column
        // following the current car.
        Assert.Equal(1f, Host.Find(Cars + "car2").transform.localScale.x, 2);
        Assert.Equal(0.75f, Host.Find(Cars + "car1").transform.localScale.x, 2);
        Assert.True(On(Cars + "car2/lightColumn") && !On(Cars + "car1/lightColumn"));
        Assert.False(On(Cars + "car1/slot0/slot"));

        // Back leaves the garage for the scene holding ResourcesPanel; the current car is expected
        // to revert from car2 to car1 and that value to be written to progress.json.
        Host.Back();
        Host.Wait(1);
        Assert.NotNull(Host.Find("ResourcesPanel"));
        Assert.Null(Host.Find("Lab"));
        Assert.Equal("car1", Progress.shop.carData.CurrentCarName);
        // The literal match expects compact JSON, with no spaces around the colon.
        Assert.Contains("\"CurrentCarName\":\"car1\"", System.IO.File.ReadAllText(System.IO.Path.Combine(Application.persistentDataPath, "progress.json")));
    }

    [Fact]
    public void Panes_OneSideAtATime_ButtonsPushAndPop()
    {
        Enter();
        Click("Lab/buttonBombs");
        Click("Lab/buttonGuns");
        // Opening guns after bombs must close bombs, as only one right-side pane is open at a
        // time; the button animators show push and pushOff states.
        Assert.True(On("Lab/paneGuns") && !On("Lab/paneBombs") && View.IsGunsActive && !View.IsBombsActive);
        Assert.Contains("button_push]", Host.Show("Lab/animButtonGuns"));
        Assert.Contains("button_pushOff]", Host.Show("Lab/animButtonBombs"));

        Click("Lab/buttonGadgets");
        // Gadgets opens the left pane and closes the right one, turning the parallax to +1.
        Assert.True(On("Lab/paneGadgets") && View.isLeftPaneOpen && !View.isRightPaneOpen && !On("Lab/paneGuns"));
        Assert.Equal(1f, Host.Find("Lab/parallax").GetComponent<ShopParallax>().direction);
        // A drag while the pane is open is expected to leave car1 current.
        Page(1);
        Assert.Equal("car1", Progress.shop.carData.CurrentCarName);

        Click("Lab/buttonGadgets");
        Assert.False(On("Lab/paneGadgets") || View.isLeftPaneOpen);
        Assert.Equal(0f, Host.Find("Lab/parallax").GetComponent<ShopParallax>().direction);
        // Once the pane is closed the scroller must accept drags again.
        Assert.True(Host.Find("Lab/scroller").GetComponent<ShopCarScroller>().interactable);
    }

    [Fact]
    public void Paging_BetweenTheLastTwoCars_ScalesTheOneLeftDown()
    {
        Enter();
        // Four pages from car1 reach car5, leaving car4 scaled to 0.75; paging back to car4 must
        // shrink car5 the same way.
        Page(4);
        Assert.Equal(0.75f, Host.Find(Cars + "car4").transform.localScale.x, 2);
        Assert.True(Host.Drag("Lab/scroller", 200));
        Host.Wait(1);
        Assert.Equal("car4", Progress.shop.carData.CurrentCarName);
        Assert.Equal(0.75f, Host.Find(Cars + "car5").transform.localScale.x, 2);
    }

    [Fact]
    public void Garage_EnabledAgain_ButtonsActOnce_PremiumCarStillThroughTheStore()
    {
        // 27 stars fill the nine levels of pack 1, enough for car2's 20-star gate.
        Enter(() => { Stars(27); Progress.shop.currency = 3500; });
        var lab = Host.Find("Lab");
        // Disabling and enabling the garage, then one click opening and a second closing the bombs
        // pane, shows each click still toggles once after re-enabling.
        lab.SetActive(false);
        lab.SetActive(true);
        Host.Wait(1);
        Click("Lab/buttonBombs");
        Assert.True(On("Lab/paneBombs") && View.IsBombsActive);
        Click("Lab/buttonBombs");

        Page(1);
        Click(Cars + "car2/funcPane/panelBuy/buttonBuyTransporter");
        // 3500 minus 1500 for car2 leaves 2000.
        Assert.Equal(2000, Progress.shop.currency);
        // Two more pages reach car4, whose coin buy button is expected to leave it unbought.
        Page(2);
        Click(Cars + "car4/funcPane/panelBuy/buttonBuyTransporter");
        Assert.False(Car(4).IsBought);
    }

    [Fact]
    public void Tutorial_RunsWhenFlagSet_StepsByTabs()
    {
        Enter(() => Progress.shop.tutorialLab = true);
        // The first hint stays up when another tab is clicked; the steps advance only through
        // upgrades, gadgets, bombs and then guns, and the last step clears the saved flag.
        Assert.True(On("Lab/tutorial/hintUpgrades"));
        Click("Lab/buttonGadgets");
        Assert.True(On("Lab/tutorial/hintUpgrades"));
        Click("Lab/buttonUpgrades");
        Click("Lab/buttonGadgets");
        Click("Lab/buttonBombs");
        Assert.True(On("Lab/tutorial/hintGuns"));
        Click("Lab/buttonGuns");
        Assert.False(On("Lab/tutorial/hintGuns") || Progress.shop.tutorialLab);
    }

    [Fact]
    public void CarPanel_BuyCarThenSlot()
    {
        Enter(() =>
        {
            Stars(27);
            Progress.shop.currency = 2000;
            // A gadget in car1's first slot is expected to be copied into car2 when car2 is
            // bought.
            Car(1).Slots[0].GadgetName = "Recharger";
        });
        Page(1);
        Assert.Equal("1500", Text(Cars + "car2/funcPane/panelBuy/textPrice"));
        Click(Cars + "car2/funcPane/panelBuy/buttonBuyTransporter");
        // 2000 - 1500 = 500; the price label then switches to the next slot at 400.
        Assert.True(Car(2).IsBought);
        Assert.Equal(500, Progress.shop.currency);
        Assert.Equal("Recharger", Car(2).Slots[0].GadgetName);
        Assert.Equal("Recharger", Text(Cars + "car2/slot0/slot/textItem"));
        Assert.Equal("400", Text(Cars + "car2/funcPane/panelBuy/textPrice"));
        Assert.False(On(Cars + "car2/funcPane/panelBuy/buttonBuyTransporter"));

        Click(Cars + "car2/funcPane/panelBuy/buttonBuySlot");
        // The bought slot is index 2, and 500 - 400 leaves 100, with the next slot priced at 800.
        Assert.True(Car(2).Slots[2].IsBought && On(Cars + "car2/slot2/slot"));
        Assert.Equal(100, Progress.shop.currency);
        Assert.Equal("800", Text(Cars + "car2/funcPane/panelBuy/textPrice"));
    }

    [Theory]
    [InlineData(19, 1, false)]
    [InlineData(20, 1, true)]
    [InlineData(49, 2, false)]
    [InlineData(50, 2, true)]
    [InlineData(0, 4, true)]
    public void CarPanel_StarGate(int stars, int index, bool open)
    {
        // index is zero-based, so the panel is car(index + 1): index 1 is car2 with a 20-star
        // gate, index 2 is car3 with 50, and 19 and 49 stay locked one below each; index 4 is
        // car5, open with no stars and a gate shown as /0.
        Enter(() => Stars(stars));
        string car = Cars + "car" + (index + 1) + "/";
        Assert.Equal(!open, On(car + "lockedPane"));
        Assert.Equal(open, On(car + "funcPane/panelBuy"));
        Assert.Equal(stars.ToString(), Text(car + "lockedPane/textStarsCur"));
        Assert.Equal("/" + (index == 1 ? 20 : index == 2 ? 50 : 0), Text(car + "lockedPane/textStarsMax"));
    }

    [Fact]
    public void CarPanel_SlotPricesByBundle_UntilFull()
    {
        Enter(() => Progress.shop.currency = 5000);
        // car1's slot prices run 400 then 800; after both, 5000 - 1200 = 3800 coins remain, every
        // slot is bought and the whole function pane hides.
        Assert.Equal("400", Text(Cars + "car1/funcPane/panelBuy/textPrice"));
        Click(Cars + "car1/funcPane/panelBuy/buttonBuySlot");
        Assert.Equal("800", Text(Cars + "car1/funcPane/panelBuy/textPrice"));
        Click(Cars + "car1/funcPane/panelBuy/buttonBuySlot");
        Assert.Equal(5000 - 400 - 800, Progress.shop.currency);
        Assert.True(Car(1).Slots.All(s => s.IsBought));
        Assert.False(On(Cars + "car1/funcPane"));
    }

    [Fact]
    public void CarPanel_TooFewCoins_NoticeAndNothingChanges()
    {
        // 399 is one coin short of the 400 slot price; 20 stars open car2's gate so its buy button
        // can be clicked at all.
        Enter(() => { Stars(20); Progress.shop.currency = 399; });
        Click(Cars + "car1/funcPane/panelBuy/buttonBuySlot");
        Page(1);
        Click(Cars + "car2/funcPane/panelBuy/buttonBuyTransporter");
        // Both refused buys show the notice and change neither coins nor ownership.
        Assert.True(On("Lab/resources/notEnoughMoney"));
        Assert.Equal(399, Progress.shop.currency);
        Assert.False(Car(2).IsBought || Car(1).Slots[2].IsBought);
    }

    [Fact]
    public void CarPanel_PremiumAndGrader_StoreRefuses_PaidCopiesAllSlots()
    {
        Enter(() =>
        {
            // Gadgets set on car4, including one in its bought fourth slot, are expected to
            // reappear in the same slots of car5 after the paid purchase.
            Car(4).Slots[0].GadgetName = "Refiller";
            Car(4).Slots[3].IsBought = true;
            Car(4).Slots[3].GadgetName = "Recharger";
        });
        Page(3);
        // Buying car4 or car5 fails while the store is not set to pay, and car5's label shows a
        // store price instead of coins.
        Click(Cars + "car4/funcPane/panelBuy/buttonBuyTransporter");
        Page(1);
        Click(Cars + "car5/funcPane/panelBuy/buttonBuyTransporter");
        Assert.False(Car(4).IsBought || Car(5).IsBought);
        Assert.Equal("$0.99", Text(Cars + "car5/funcPane/panelBuy/textPrice"));

        // A static flag later tests would also see, so it is cleared in finally even if the click
        // fails.
        Store.AppStore.PaysForTests = true;
        string printed;
        // Console captures what the click prints; exactly one line must report the store purchase
        // of car5.
        try { printed = TestHost.Console(() => Click(Cars + "car5/funcPane/panelBuy/buttonBuyTransporter")); }
        finally { Store.AppStore.PaysForTests = false; }
        Assert.Single(printed.Split('\n'), l => l.StartsWith("store: car5"));
        // A paid car comes with every slot bought and armor at level 3.
        Assert.True(Car(5).IsBought && Car(5).Slots.All(s => s.IsBought) && Car(5).armorLevel == 3);
        Assert.Equal("Refiller", Car(5).Slots[0].GadgetName);
        Assert.Equal("Recharger", Car(5).Slots[3].GadgetName);
        Assert.Equal("Recharger", Text(Cars + "car5/slot3/slot/textItem"));
        Assert.Equal(500, Progress.shop.currency);
    }

    [Fact]
    public void UpgradeCards_UpgradeToMaximum_PreviewFollows()
    {
        // Turbo starts at level 2 with 700 coins: the upgrade costs 500, leaving 200, and reaches
        // the maximum, which swaps the upgrade panel for the maximum panel.
        Enter(() => { Progress.shop.currency = 700; Car(1).turboLevel = 2; });
        Click("Lab/buttonUpgrades");
        const string turbo = "Lab/paneUpgrades/upgrades/turbo/";
        Assert.Equal("Upgrade", Text(turbo + "funcPanelUpgrade/buttonUpgrade/textButton"));
        Assert.Equal("500", Text(turbo + "funcPanelUpgrade/textPrice"));
        Assert.True(On(turbo + "level2") && !On(turbo + "level3"));

        Click(turbo + "funcPanelUpgrade/buttonUpgrade");
        Assert.Equal(3, Car(1).turboLevel);
        Assert.Equal(200, Progress.shop.currency);
        Assert.True(On(turbo + "level3") && On(turbo + "funcPanelMaximum") && !On(turbo + "funcPanelUpgrade"));
        // The car model swaps Turbo2 for Turbo3, with UseTurbo set on it.
        Assert.True(On(Cars + "car1/car/Turbo3") && !On(Cars + "car1/car/Turbo2"));
        Assert.Contains("UseTurbo=True", Host.Show(Cars + "car1/car/Turbo3"));

        // The first armor level costs 100 (200 to 100); the second is refused with the notice and
        // armor stays at 1.
        Click("Lab/paneUpgrades/upgrades/armor/funcPanelUpgrade/buttonUpgrade");
        Assert.Equal(1, Car(1).armorLevel);
        Assert.True(On(Cars + "car1/car/Hull1"));
        Click("Lab/paneUpgrades/upgrades/armor/funcPanelUpgrade/buttonUpgrade");
        Assert.True(On("Lab/resources/notEnoughMoney"));
        Assert.Equal(1, Car(1).armorLevel);
        Assert.Equal(100, Progress.shop.currency);
    }

    [Fact]
    public void GadgetCards_CraftReadyTakeEquip()
    {
        Enter(() =>
        {
            Progress.shop.materials[(int)CraftSystemSettings.ItemType.Battery] = 3;
            Progress.shop.materials[(int)CraftSystemSettings.ItemType.Wire] = 3;
            Progress.shop.materials[(int)CraftSystemSettings.ItemType.Microchip] = 1;
        });
        Click("Lab/buttonGadgets");
        // Recharger is expected to use two batteries and three wires: the label reads 3/2 for
        // batteries, and crafting takes batteries from 3 to 1 and wires from 3 to 0.
        Assert.Equal("Battery 3/2", Text(Gadgets + "Recharger/craftPanel/material0/count"));
        Click(Gadgets + "Recharger/craftPanel/buttonCraft");
        Assert.Equal(1, Progress.shop.materials[(int)CraftSystemSettings.ItemType.Battery]);
        Assert.Equal(0, Progress.shop.materials[(int)CraftSystemSettings.ItemType.Wire]);
        Assert.True(On(Gadgets + "Recharger/craftInProcessPanel") && !On(Gadgets + "Recharger/craftPanel"));

        // Backdating the start by 61 seconds, then one more second of waiting, is expected to make
        // the craft ready.
        Progress.shop.crafts[0].startTime = DateTime.Now.AddSeconds(-61).ToString();
        Host.Wait(1.2f);
        Assert.True(On(Gadgets + "Recharger/craftReadyPanel") && !On(Gadgets + "Recharger/craftInProcessPanel"));

        // Taking the gadget equips it into car1's slot 0 and shows it on the model and in the
        // slot.
        Click(Gadgets + "Recharger/craftReadyPanel/buttonTake");
        Assert.Equal("Recharger", Car(1).Slots[0].GadgetName);
        Assert.True(On(Cars + "car1/car/Recharger") && On(Cars + "car1/slot0/slot/item"));
        Assert.True(On(Gadgets + "Recharger/gadgetAvailablePanel/buttonUnequipGadget"));

        // Unequipping leaves an empty string, not null, in the slot.
        Click(Gadgets + "Recharger/gadgetAvailablePanel/buttonUnequipGadget");
        Assert.Equal("", Car(1).Slots[0].GadgetName);
        Assert.False(On(Cars + "car1/car/Recharger") || On(Cars + "car1/slot0/slot/item"));
        Click(Gadgets + "Recharger/gadgetAvailablePanel/buttonEquipGadget");
        Assert.True(On(Cars + "car1/car/Recharger") && Car(1).Slots[0].GadgetName == "Recharger");
    }

    [Fact]
    public void GadgetCards_NoFreeSlot_OffersSlotsToClear()
    {
        Enter(() =>
        {
            // Refiller is already taken and equipped in slot 0, Recharger's craft started far in
            // the past, and slot 1 is made unbought, so car1 has no free slot for it.
            Progress.shop.crafts.Add(new Progress.Shop.Craft { name = "Refiller", startTime = "2020-01-01 10:00:00", taken = true });
            Progress.shop.crafts.Add(new Progress.Shop.Craft { name = "Recharger", startTime = "2020-01-01 10:00:00" });
            Car(1).Slots[0].GadgetName = "Refiller";
            Car(1).Slots[1].IsBought = false;
        });
        Assert.True(On(Cars + "car1/car/Refiller"));
        Click("Lab/buttonGadgets");
        Click(Gadgets + "Recharger/craftReadyPanel/buttonTake");
        // With no free slot, taking offers a clear button on the occupied slot while the gadget
        // waits to be equipped.
        Assert.True(On(Cars + "car1/slot0/slot/buttonClear"));
        Assert.True(On(Gadgets + "Recharger/gadgetAvailablePanel/buttonEquipGadget"));

        // Clearing puts Recharger in place of Refiller, which becomes available to equip again.
        Click(Cars + "car1/slot0/slot/buttonClear");
        Assert.Equal("Recharger", Car(1).Slots[0].GadgetName);
        Assert.False(On(Cars + "car1/slot0/slot/buttonClear") || On(Cars + "car1/car/Refiller"));
        Assert.True(On(Cars + "car1/car/Recharger"));
        Assert.True(On(Gadgets + "Refiller/gadgetAvailablePanel/buttonEquipGadget"));
    }

    [Fact]
    public void Locator_OpensOnMissingMaterial_ClosesHalfSecondLater()
    {
        // Two batteries meet the first material's need, so clicking it opens nothing; the second
        // material, wire, has none and opens the locator on Wire.
        Enter(() => Progress.shop.materials[(int)CraftSystemSettings.ItemType.Battery] = 2);
        Click("Lab/buttonGadgets");
        Click(Gadgets + "Recharger/craftPanel/material0", 0);
        Assert.False(On("Lab/locator/Obj"));
        Click(Gadgets + "Recharger/craftPanel/material1", 0);
        Assert.True(On("Lab/locator/Obj/Wire") && !On("Lab/locator/Obj/Battery"));
        // Waits of 0 and 0.3 s show the locator still open 0.3 s after the close click and gone by
        // 0.6 s.
        Click("Lab/locator/CloseBtn", 0.3f);
        Assert.True(On("Lab/locator/Obj"));
        Host.Wait(0.3f);
        Assert.False(On("Lab/locator/Obj"));
    }

    [Fact]
    public void BombAndGunLocks_ByStars()
    {
        // 18 stars meet Bomb4's need exactly; Bomb5 stays locked, as does Gun3, which needs 24.
        Enter(() => Stars(18));
        Click("Lab/buttonBombs");
        Assert.Equal("18", Text("Lab/paneBombs/Bomb4/Have"));
        Assert.Equal("/18", Text("Lab/paneBombs/Bomb4/Need"));
        Assert.False(On("Lab/paneBombs/Bomb4/Loc"));
        Assert.True(On("Lab/paneBombs/Bomb5/Loc"));
        Click("Lab/buttonGuns");
        Assert.False(On("Lab/paneGuns/Gun2/Loc"));
        Assert.True(On("Lab/paneGuns/Gun3/Loc"));
        Assert.Equal("/24", Text("Lab/paneGuns/Gun3/Need"));

        // Choosing Gun2 swaps the gun model mounted on car1.
        Click("Lab/paneGuns/Gun2");
        Assert.True(On(Cars + "car1/car/Gun2") && !On(Cars + "car1/car/Gun1"));
    }
}
