/*
 * The upgrades pane: the armor, engine and turbo cards of the shown car, each with its level and
 * the price of the next level (ShopManager.upgradePrices). An upgrade takes the coins, raises the
 * car's level and puts the new part on the preview car.
 */
using UnityEngine;

public class SkinUpgradePanel : MonoBehaviour
{
    public ShopCarLogic shopCarLogic;
    public LabItemContainer armor;
    public LabItemContainer engine;
    public LabItemContainer turbo;

    int page;

    public void RefreshContainers(int page)
    {
        this.page = page;
        var car = Progress.shop.carData.Cars.list[page];

        Fill(armor, "armor", car.armorLevel);
        Fill(engine, "engine", car.engineLevel);
        Fill(turbo, "turbo", car.turboLevel);
    }

    void Fill(LabItemContainer card, string type, int level, bool changeMaxPanels = true)
    {
        var prices = ShopManager.instance.upgradePrices;
        int price = level < prices.Length ? prices[level] : 0;

        card.SetType(type);
        card.Init(true, true, price, level, changeMaxPanels, () => Upgrade(card, type, level, price));
    }

    void Upgrade(LabItemContainer card, string type, int level, int price)
    {
        if (Progress.shop.currency < price)
        {
            LabView.OnNotEnoughtMoneyAct(true);
            return;
        }

        Audio.PlayAsync("gui_shop_purchase_01_sn");
        Progress.shop.currency -= price;
        var car = Progress.shop.carData.Cars.list[page];
        level++;

        switch (type)
        {
            case "armor":
                car.armorLevel = level;
                shopCarLogic.SetArmor(level);
                break;
            case "engine":
                car.engineLevel = level;
                shopCarLogic.SetEngine(level);
                break;
            case "turbo":
                car.turboLevel = level;
                shopCarLogic.SetTurbo(level);
                break;
        }

        LabView.RubyAndFuelAct();
        // At the maximum the card swaps to its maximum panel behind its animation.
        Fill(card, type, level, level < LabItemContainer.MaxUpgradeLevel);
        if (level == LabItemContainer.MaxUpgradeLevel)
            card.SetMaxStateAfterBuy();
    }
}
