/*
 * Tests that drive the game through Host by loading scenes, clicking objects by their hierarchy
 * path and checking the Progress data and UI text that result. They cover saving and reloading
 * progress, buying a special offer through the store and through the debug window, fuel capping,
 * and the shop markers. The constructor resets the whole host before each test. Dispose checks
 * afterwards that Host recorded no exceptions.
 */
using System;
using System.IO;
using Lorvizo.DebugModule;
using Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ServicesTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance per test, so every test starts from a fresh game and an empty
    /// save folder.
    /// </summary>
    public ServicesTests() { TestHost.Reset(); }

    /// <summary>
    /// Turns the store's test payment off so it cannot carry into the next test, then fails the
    /// test if Host collected any exception while it ran.
    /// </summary>
    public void Dispose() { AppStore.PaysForTests = false; Assert.Empty(Host.Exceptions); }

    /// <summary>The map, with the special offer opened by its map button when OFFER.</summary>
    static void Load(bool offer = false)
    {
        Host.LoadScene("Levels");
        Host.Step();
        // Click reports whether the button was found and clicked, so a missing offers button fails
        // here.
        if (offer) Assert.True(Host.Click("Map/OffersBtn"));
    }

    static string Text(string path) { return Host.Find(path).GetComponent<Text>().text; }

    [Fact]
    public void QuittingSavesTheProgressAndANewRunReadsItBack()
    {
        Load();
        Progress.shop.currency = 1234;
        Progress.shop.carData.Cars["car2"].IsBought = true;
        Progress.shop.carData.Cars["car2"].Slots[2].IsBought = true;
        Progress.shop.carData.Cars["car2"].Slots[0].GadgetName = "Recharger";
        Progress.shop.carData.CurrentCarName = "car2";
        Progress.shop.MissionTupe = MissionConfigNew.MissionType.CollectRuby;
        Progress.levels.Pack(2).Level(3).isOpen = true;
        Progress.levels.Pack(2).Level(3).stars = 2;
        Progress.levels.active_pack = 2;
        Progress.gameEnergy.fuel = 7;

        // Quitting writes progress.json into persistentDataPath, the temporary folder
        // TestHost.Reset set up.
        Host.Quit();
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "progress.json")));
        // Clears the in-memory progress, so the asserts below read only what came back from the
        // file.
        TestHost.DropLoadedProgress();

        Assert.Equal(1234, Progress.shop.currency);
        Assert.Equal("car2", Progress.shop.carData.CurrentCar.name);
        // carData.Slots is checked against the values set on Cars["car2"].Slots, after
        // CurrentCarName was set to car2.
        Assert.True(Progress.shop.carData.Slots[2].IsBought);
        Assert.Equal("Recharger", Progress.shop.carData.Slots[0].Gadget.Name);
        // Slot 1 never got a gadget and must stay null.
        Assert.Null(Progress.shop.carData.Slots[1].Gadget);
        Assert.Equal(MissionConfigNew.MissionType.CollectRuby, Progress.shop.MissionTupe);
        Assert.Equal(2, Progress.levels.GetTotalStars());
        // The opened pack 2, level 3 comes back as "2_3".
        Assert.Equal("2_3", Progress.levels.LastAvailableString);
        Assert.Equal(2, Progress.levels.active_pack);
        Assert.Equal(7, Progress.gameEnergy.fuel);
        // Reading the save back must leave exactly five cars.
        Assert.Equal(5, Progress.shop.carData.Cars.list.Count);
    }

    [Fact]
    public void AnOfferIsGrantedOnlyWhenTheStoreAnswersPaid()
    {
        Load(true);
        int coins = Progress.shop.currency;
        Assert.True(Host.Find("SpecialOffers/Caption1").activeInHierarchy);
        Assert.Equal(PriceConfig.instance.offers.Offer1, Text("SpecialOffers/BuyPrice"));

        // With PaysForTests off, the purchase must grant nothing.
        Host.Click("SpecialOffers/BuyBtn");
        Assert.Equal(coins, Progress.shop.currency);
        Assert.False(Progress.shop.Offers1Buyed);
        Assert.False(Progress.gameEnergy.isInfinite);

        AppStore.PaysForTests = true;
        Host.Click("SpecialOffers/BuyBtn");
        // Once the store answers paid, the coins from coinsPack5 are added and the offer is
        // flagged as bought.
        Assert.Equal(coins + PriceConfig.instance.currency.coinsPack5, Progress.shop.currency);
        Assert.True(Progress.shop.Offers1Buyed);
        Assert.Equal(Progress.shop.currency.ToString(), Text("ResourcesPanel/textCurrency"));
        // Spil must have logged a wallet event that starts with the granted amount.
        Assert.Contains(SpilGames.Unity.Spil.Events, e => e.StartsWith("wallet " + PriceConfig.instance.currency.coinsPack5));
    }

    [Fact]
    public void TheDebugWindowRunsTheChosenButtonOnceAndCloses()
    {
        Load(true);
        Assert.False(Host.Find("ModalWindow").activeSelf);
        DebugFacade.CheatsEnabled = true;
        int coins = Progress.shop.currency;

        Host.Click("SpecialOffers/BuyBtn");
        // With cheats on, the buy button opens the debug window instead of the store. It is
        // clicked twice to check the window stays single.
        Host.Click("SpecialOffers/BuyBtn");
        Assert.Equal("Debug buy location", Text("ModalWindow/textTitle"));
        Assert.Equal(coins, Progress.shop.currency);

        Assert.True(Host.Click("ModalWindow/buttons/Buy"));
        Host.Step();
        // After both clicks, the window holds just one button.
        Assert.Equal(1, Host.Find("ModalWindow/buttons").transform.childCount);
        Assert.False(Host.Find("ModalWindow").activeSelf);
        Assert.Equal(coins + PriceConfig.instance.currency.coinsPack5, Progress.shop.currency);
        // The window is closed, so the button can no longer be clicked.
        Assert.False(Host.Click("ModalWindow/buttons/Buy"));
    }

    [Fact]
    public void FuelIsAddedUpToTheMaximum()
    {
        // Starting 5 below the maximum: adding 3 leaves it 2 short, and adding 20 stops at the
        // maximum.
        Progress.gameEnergy.fuel = Progress.gameEnergy.maxFuel - 5;
        Assert.False(GameEnergyLogic.isEnergyFull);
        GameEnergyLogic.AddFuel(3, "video");
        Assert.Equal(Progress.gameEnergy.maxFuel - 2, Progress.gameEnergy.fuel);
        GameEnergyLogic.AddFuel(20, "video");
        Assert.Equal(Progress.gameEnergy.maxFuel, Progress.gameEnergy.fuel);
        Assert.True(GameEnergyLogic.isEnergyFull);
    }

    [Fact]
    public void TheShopMarkersShowWhileTheCoinsBuyACarOrTheNextSlot()
    {
        // The first price of the named Spil bundle.
        Func<string, int> price = name => SpilGames.Unity.Spil.GameData.Bundles.Find(b => b.Name == name).Prices[0].Value;
        Func<string, bool> marker = path => Host.Find(path + "/marker").activeInHierarchy;
        Progress.shop.currency = price("craft_slot_1") - 1;
        Load();
        Assert.False(marker("ShopButton"));
        Progress.shop.currency = price("craft_slot_1");
        // The marker is refreshed by hand after the coin change, and only then expected to show.
        ShopButton.RefreshMarkerAct();
        Assert.True(marker("ShopButton"));

        Host.LoadScene("Lab");
        Host.Wait(5);
        Assert.True(marker("Lab/shopNotification"));
        Assert.True(Host.Click("Lab/scroller/content/car1/funcPane/panelBuy/buttonBuySlot"));
        // The coins were set to exactly the slot price, so buying the slot leaves 0 and clears the
        // marker.
        Assert.Equal(0, Progress.shop.currency);
        Assert.False(marker("Lab/shopNotification"));

        // With every car1 slot bought, only the car2 price can switch the marker on.
        foreach (var slot in Progress.shop.carData.Cars["car1"].Slots) slot.IsBought = true;
        Progress.shop.currency = price("car2_purchase") - 1;
        ShopButtonNotification.OnRefreshExistingMarkersAct();
        Assert.False(marker("Lab/shopNotification"));
        Progress.shop.currency = price("car2_purchase");
        ShopButtonNotification.OnRefreshExistingMarkersAct();
        Assert.True(marker("Lab/shopNotification"));
    }
}
