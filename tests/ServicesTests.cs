using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Lorvizo.DebugModule;
using Newtonsoft.Json;
using Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ServicesTests : IDisposable
{
    public ServicesTests() { TestHost.Reset(); }

    public void Dispose() { AppStore.PaysForTests = false; Assert.Empty(Host.Exceptions); }

    static void DropLoadedProgress()
    {
        typeof(Progress).GetField("data", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    /// <summary>A map with the game root, the resource panel, the shop button, the modal window and the special offer.</summary>
    static void BuildMap()
    {
        Host.RegisterScene("Map", () =>
        {
            new GameObject("Game").AddComponent<Game>();
            Host.Fill(new GameObject("Resources").AddComponent<ResourcesPaneMV>()).notEnoughMoney.SetActive(false);
            Host.Fill(new GameObject("ShopButton").AddComponent<ShopButton>());
            Host.Fill(new GameObject("ModalWindow").AddComponent<ModalWindow>());
            Host.Fill(new GameObject("Offer").AddComponent<SpecialOffersView>());
        });
        Host.LoadScene("Map");
    }

    static string Text(string path) { return Host.Find(path).GetComponent<Text>().text; }

    [Fact]
    public void QuittingSavesTheProgressAndANewRunReadsItBack()
    {
        BuildMap();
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

        Host.Quit();
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "progress.json")));
        DropLoadedProgress();

        Assert.Equal(1234, Progress.shop.currency);
        Assert.Equal("car2", Progress.shop.carData.CurrentCar.name);
        Assert.True(Progress.shop.carData.Slots[2].IsBought);
        Assert.Equal("Recharger", Progress.shop.carData.Slots[0].Gadget.Name);
        Assert.Null(Progress.shop.carData.Slots[1].Gadget);
        Assert.Equal(MissionConfigNew.MissionType.CollectRuby, Progress.shop.MissionTupe);
        Assert.Equal(2, Progress.levels.GetTotalStars());
        Assert.Equal("2_3", Progress.levels.LastAvailableString);
        Assert.Equal(2, Progress.levels.active_pack);
        Assert.Equal(7, Progress.gameEnergy.fuel);
        Assert.Equal(5, Progress.shop.carData.Cars.list.Count);
    }

    [Fact]
    public void AnOfferIsGrantedOnlyWhenTheStoreAnswersPaid()
    {
        BuildMap();
        int coins = Progress.shop.currency;
        Assert.Equal(PriceConfig.instance.offers.Offer1, Text("Offer/BuyPrice"));

        Host.Click("Offer/BuyBtn");
        Assert.Equal(coins, Progress.shop.currency);
        Assert.False(Progress.shop.Offers1Buyed);
        Assert.False(Progress.gameEnergy.isInfinite);

        AppStore.PaysForTests = true;
        Host.Click("Offer/BuyBtn");
        Assert.Equal(coins + PriceConfig.instance.currency.coinsPack5, Progress.shop.currency);
        Assert.True(Progress.shop.Offers1Buyed);
        Assert.Equal(Progress.shop.currency.ToString(), Text("Resources/textCurrency"));
        Assert.Contains(SpilGames.Unity.Spil.Events, e => e.StartsWith("wallet " + PriceConfig.instance.currency.coinsPack5));
    }

    [Fact]
    public void TheDebugWindowRunsTheChosenButtonOnceAndCloses()
    {
        BuildMap();
        Assert.False(Host.Find("ModalWindow").activeSelf);
        DebugFacade.CheatsEnabled = true;
        int coins = Progress.shop.currency;

        Host.Click("Offer/BuyBtn");
        Host.Click("Offer/BuyBtn");
        Assert.Equal("Debug buy location", Text("ModalWindow/textTitle"));
        Assert.Equal(coins, Progress.shop.currency);

        Assert.True(Host.Click("ModalWindow/buttons/Buy"));
        Host.Step();
        Assert.Equal(1, Host.Find("ModalWindow/buttons").transform.childCount);
        Assert.False(Host.Find("ModalWindow").activeSelf);
        Assert.Equal(coins + PriceConfig.instance.currency.coinsPack5, Progress.shop.currency);
        Assert.False(Host.Click("ModalWindow/buttons/Buy"));
    }

    [Fact]
    public void TheBackKeyRaisesTheQuitHook()
    {
        int raised = 0;
        Action onQuit = () => raised++;
        Host.RegisterScene("Quit", () => new GameObject("Quit").AddComponent<QuitGame>());
        Host.LoadScene("Quit");
        QuitGame.OnQuitAction += onQuit;
        try
        {
            Host.Step();
            Assert.Equal(0, raised);
            Host.Back();
            Host.Step();
            Assert.Equal(1, raised);
        }
        finally { QuitGame.OnQuitAction -= onQuit; }
    }

    [Fact]
    public void ResourcePanelsRefreshOnTheirOwnHookAndShowTheNotice()
    {
        BuildMap();
        var panel = new GameObject("ShopPanel");
        panel.SetActive(false);
        var shop = Host.Fill(panel.AddComponent<ResourcesPanelMVForShop>());
        panel.SetActive(true);

        ResourcesPaneMV.NotEnoughMoney(true);
        Assert.True(Host.Find("Resources/notEnoughMoney").activeSelf);
        Assert.True(Host.Click("Resources/buttonCloseNotice"));
        Assert.False(Host.Find("Resources/notEnoughMoney").activeSelf);

        Progress.shop.currency = 42;
        Progress.gameEnergy.fuel = 5;
        ResourcesPanelMVForShop.RubyAndFuelAct();
        Assert.Equal("42", shop.textCurrency.text);
        Assert.Equal("5/" + Progress.gameEnergy.maxFuel, shop.textFuel.text);
        Assert.NotEqual("42", Text("Resources/textCurrency"));
        ResourcesPaneMV.RubyAndFuelAct();
        Assert.Equal("42", Text("Resources/textCurrency"));
    }

    [Fact]
    public void FuelIsAddedUpToTheMaximum()
    {
        Progress.gameEnergy.fuel = Progress.gameEnergy.maxFuel - 5;
        Assert.False(GameEnergyLogic.isEnergyFull);
        GameEnergyLogic.AddFuel(3, "video");
        Assert.Equal(Progress.gameEnergy.maxFuel - 2, Progress.gameEnergy.fuel);
        GameEnergyLogic.AddFuel(20, "video");
        Assert.Equal(Progress.gameEnergy.maxFuel, Progress.gameEnergy.fuel);
        Assert.True(GameEnergyLogic.isEnergyFull);
    }

    [Fact]
    public void TheShopMarkerShowsWhileTheCoinsBuyACarOrTheNextSlot()
    {
        Func<string, int> price = name => SpilGames.Unity.Spil.GameData.Bundles.Find(b => b.Name == name).Prices[0].Value;
        Progress.shop.currency = price("craft_slot_1") - 1;
        BuildMap();
        Assert.False(Host.Find("ShopButton/marker").activeSelf);

        Progress.shop.currency = price("craft_slot_1");
        ShopButton.RefreshMarkerAct();
        Assert.True(Host.Find("ShopButton/marker").activeSelf);

        foreach (var slot in Progress.shop.carData.Cars["car1"].Slots) slot.IsBought = true;
        Progress.shop.currency = price("car2_purchase") - 1;
        ShopButton.RefreshMarkerAct();
        Assert.False(Host.Find("ShopButton/marker").activeSelf);
        Progress.shop.currency = price("car2_purchase");
        ShopButton.RefreshMarkerAct();
        Assert.True(Host.Find("ShopButton/marker").activeSelf);
    }

    [Fact]
    public void TheGameDataAndLanguageFileHoldWhatTheScenesLookUp()
    {
        var db = SmartLocalization.LocalizationManager.instance.currentlyLanguageDatabase;
        foreach (var group in MissionConfigNew.instance.config)
            foreach (var mission in group.MissionsList)
                Assert.Contains("*", db[mission.Description]);

        foreach (var name in new[] { "car1_purchase", "car2_purchase", "car3_purchase", "car5_purchase", "craft_slot_0", "craft_slot_1", "craft_slot_2", "craft_slot_3" })
        {
            var bundle = SpilGames.Unity.Spil.GameData.Bundles.Find(b => b.Name == name);
            Assert.True(bundle.Prices[0].Value >= 0 && bundle.Items[0].Id > 0, name);
        }
        Assert.NotNull(SpilGames.Unity.Spil.GameData.Bundles.Find(b => b.Name == "iap_premiumcar"));
        Assert.NotNull(SpilGames.Unity.Spil.GameData.Bundles.Find(b => b.Name == "iap_graider"));

        var c = ConfigForLocBombGun.instance.Conf;
        var stars = new[] { c.Bomb2, c.Bomb3, c.Bomb4, c.Bomb5, c.Bomb6, c.Bomb7 };
        for (int i = 1; i < stars.Length; i++) Assert.True(stars[i] > stars[i - 1]);
        Assert.True(c.GUNS2 < c.GUNS3 && c.GUNS3 < c.GUNS4 && c.GUNS4 <= 4 * Game.LEVELS_IN_PACK * 3);
    }
}
