/*
 * Drives one vehicle's panel on the workshop screen. Init binds it to a car name, and UpdatePanel
 * then picks what it shows: the star-lock pane, the car price, or the price of the next slot.
 * Buying a car, a slot or the grader changes Progress.shop and takes currency when the price comes
 * from a Spil bundle. It also logs analytics, copies gadgets from the previous car in the list,
 * and finally calls UpdatePanel again. containers[i] is kept in step with the car's Slots[i]
 * throughout, and the buy handlers act only while carType is the selected car.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Progress;
using static Progress.Shop;
using SpilGames.Unity;
using Lorvizo.DebugModule;
using Lorvizo.InAppPurchases;

public class LabTransporter : MonoBehaviour
{
    /// <summary>
    /// One UI container per equipment slot; every loop reads the car's Slots[i] by container index,
    /// so the saved slot list must be at least this long.
    /// </summary>
    public List<SlotContainer> containers = new List<SlotContainer>();

    public CarHolder car;
    public GameObject lightColumn, teleport;

    public Text textStarsCur;
    public Text textStarsMax;
    public GameObject lockedPane, panelBuy, funcPane;
    public Button buttonBuySlot;
    public Button buttonBuyTransporter;

    public CanvasGroup canvasGroup;

    public Text textPrice;
    public Text textPrice2;

    /// <summary>
    /// Car name set by Init; the key into Progress.shop.carData.Cars and into
    /// ShopManager.instance.cars by name.
    /// </summary>
    string carType;

    /// <summary>
    /// Contains any active slots.
    /// </summary>
    public bool IsClearSlotActive { get { return containers.Any(c => c.IsClearActive); } }

    #region [FLY]

    [Header("[FLY]")]
    public float maxOffsetY;
    public float speedY;

    float offset;
    public RectTransform[] flyItems;

    float direction = 1;
    #endregion

    #region MonoBehaviour

    /// <summary>
    /// Both buy buttons are wired and the light column and teleport effect hidden each time the
    /// panel becomes active; once Init has run, UpdatePanel puts a premium car's store purchase
    /// back in place of the direct handler.
    /// </summary>
    void OnEnable()
    {
        buttonBuySlot.onClick.AddListener(OnButtonBuySlotClick);
        buttonBuyTransporter.onClick.AddListener(OnButtonBuyTransporterClick);
        if (carType != null)
            UpdatePanel();

        lightColumn.SetActive(false);
        teleport.SetActive(false);
    }

    void OnDisable()
    {
        buttonBuySlot.onClick.RemoveAllListeners();
        buttonBuyTransporter.onClick.RemoveAllListeners();
    }

    #endregion

    #region Callbacks

    void OnButtonBuyTransporterClick()
    {
        Debug.Log("On buy transporter click");
        // Clicks are ignored unless this panel's car is the currently selected one.
        if (Progress.shop.carData.CurrentCarName != carType)
            return;

        // The car's position in ShopManager.instance.cars picks the path. Index 4 (the grader) is
        // bought only through the car5 in-app purchase, or through a debug dialog when cheats are
        // on. Index 3 is the premium car, and every other index pays in-game currency.
        var buyIndex = ShopManager.instance.cars.IndexOf(ShopManager.instance.cars.Find(c => c.name == carType));

        #region [Exception for Grader]
        if (buyIndex == 4)
        {
            if (DebugFacade.CheatsEnabled)
            {
                ModalWindow.instance.Show("Debug buy location", new ButtonInfo("Buy", BuyCar5));
            }
            else
            {
                var purchase = Purchase.car5;
                InAppManager.instance.Purchase(purchase, BuyCar5);
            }
        }
        #endregion
        else
        {
            LabView.OnClickAct();

            int curCost;
            // The ShopManager price is only a starting value: for non-premium cars it is replaced
            // by the first price of the Spil bundle car{n}_purchase, n being the 1-based position,
            // e.g. index 1 reads car2_purchase.
            curCost = ShopManager.instance.cars[buyIndex].price;
            // The premium car is paid with real money, so it skips the currency check and
            // deduction; UpdatePanel makes this method the store purchase callback for it.
            var isPremium = buyIndex == 3;
            var carIndex = ShopManager.instance.cars.IndexOf(ShopManager.instance.cars.Find(c => c.name == carType)) + 1;
            var shortSpilItemName = "car" + carIndex;
            var spilItemFullName = shortSpilItemName + "_purchase";
            if (isPremium)
            {
                spilItemFullName = "iap_premiumcar";
            }
            var bundle = SpilGames.Unity.Spil.GameData.Bundles.Find(b => b.Name == spilItemFullName);
            if (!isPremium)
            {
                var value = bundle.Prices[0].Value;
                curCost = value;
            }

            // Too little currency raises the not-enough-money view and leaves all state unchanged.
            if (!isPremium && Progress.shop.currency < curCost)
            {
                LabView.OnNotEnoughtMoneyAct(true);
                return;
            }

            Audio.PlayAsync("gui_shop_purchase_01_sn");

            if (isPremium)
            {
                AnalyticsManager.LogEvent(
                    EventCategory.premium_shop,
                    EventAction.premium_car,
                    Progress.levels.LastAvailableString);
            }
            else
            {
                EventAction? carAction = null;
                // Only carIndex 1 to 3 map to a purchase analytics action; any other index logs
                // nothing here.
                switch (carIndex)
                {
                    case 1:
                        carAction = EventAction.car1;
                        break;
                    case 2:
                        carAction = EventAction.car2;
                        break;
                    case 3:
                        carAction = EventAction.car3;
                        break;
                }
                if (carAction != null)
                {
                    AnalyticsManager.LogEvent(
                        EventCategory.purchase_cars,
                        (EventAction)carAction,
                        Progress.levels.LastAvailableString);
                }
            }

            // Slots 0 and 1 are shown for every newly bought car; slots 2 and 3 are opened here
            // only for the premium car.
            containers[0].Show();
            containers[1].Show();

            if (!isPremium)
            {
                // The local balance is reduced first, then the same negative amount is reported to
                // the Spil wallet with reason buy_car_{carType}.
                Progress.shop.currency -= curCost;
            }
            SpilHelperWrapper.IncreaseIterator();

            if (!isPremium)
            {
                Spil.OnWalletUpdate(-curCost, "buy_car_" + carType, 2);
            }

            ShopButtonNotification.OnRefreshExistingMarkersAct();
            LabView.RubyAndFuelAct();

            // UpdatePanel reads this flag to hide the buy button and switch to slot buying.
            Progress.shop.carData.Cars[carType].IsBought = true;

            if (isPremium)
            {
                // The premium car arrives fully upgraded: four slots, all bought, and armor, turbo
                // and engine at level 3.
                Progress.shop.carData.Cars[carType].maximumSlots = 4;
                Progress.shop.carData.Cars[carType].armorLevel = 3;
                Progress.shop.carData.Cars[carType].turboLevel = 3;
                Progress.shop.carData.Cars[carType].engineLevel = 3;

                Progress.shop.carData.Cars[carType].Slots[0].IsBought = true;
                Progress.shop.carData.Cars[carType].Slots[1].IsBought = true;

                Progress.shop.carData.Cars[carType].Slots[2].IsBought = true;
                Progress.shop.carData.Cars[carType].Slots[3].IsBought = true;

                containers[2].isBought = true;
                containers[2].Show();

                containers[3].isBought = true;
                containers[3].Show();
            }
            SpilHelperWrapper.IncreaseIterator();

            // Gadgets carry over from the car one place earlier in the list, e.g. buying index 2
            // copies from index 1. Slots 0 and 1 take the old gadget whenever there is one; slots
            // 2 and 3 only when the new car has them bought.
            var oldItem = Progress.shop.carData.Cars.list[buyIndex - 1];
            if (oldItem.Slots[0].Gadget != null)
            {
                Progress.shop.carData.Cars[carType].Slots[0].Gadget = oldItem.Slots[0].Gadget;
                containers[0].SetType(Progress.shop.carData.Cars[carType].Slots[0].Gadget.Name);
            }
            if (oldItem.Slots[1].Gadget != null)
            {
                Progress.shop.carData.Cars[carType].Slots[1].Gadget = oldItem.Slots[1].Gadget;
                containers[1].SetType(Progress.shop.carData.Cars[carType].Slots[1].Gadget.Name);
            }
            if (Progress.shop.carData.Cars[carType].Slots[2].IsBought && oldItem.Slots[2].Gadget != null)
            {
                Progress.shop.carData.Cars[carType].Slots[2].Gadget = oldItem.Slots[2].Gadget;
                containers[2].SetType(Progress.shop.carData.Cars[carType].Slots[2].Gadget.Name);
            }
            if (Progress.shop.carData.Cars[carType].Slots[3].IsBought && oldItem.Slots[3].Gadget != null)
            {
                Progress.shop.carData.Cars[carType].Slots[3].Gadget = oldItem.Slots[3].Gadget;
                containers[3].SetType(Progress.shop.carData.Cars[carType].Slots[3].Gadget.Name);
            }

            LabView.OnCarBoughtAct();

            UpdatePanel();

            ResourcesPaneMV.RubyAndFuelAct();
        }
    }

    /// <summary>
    /// Completes the grader purchase. It mirrors the premium branch of OnButtonBuyTransporterClick
    /// with a grader analytics event and no currency change, and it copies gadgets from list index
    /// 3.
    /// </summary>
    void BuyCar5()
	{
		containers[0].Show();
		containers[1].Show();
		AnalyticsManager.LogEvent(
			EventCategory.premium_shop,
			EventAction.grader,
			Progress.levels.LastAvailableString);
		SpilHelperWrapper.IncreaseIterator();

		ShopButtonNotification.OnRefreshExistingMarkersAct();
		LabView.RubyAndFuelAct();

		Progress.shop.carData.Cars[carType].IsBought = true;

		Progress.shop.carData.Cars[carType].maximumSlots = 4;
		Progress.shop.carData.Cars[carType].armorLevel = 3;
		Progress.shop.carData.Cars[carType].turboLevel = 3;
		Progress.shop.carData.Cars[carType].engineLevel = 3;

		Progress.shop.carData.Cars[carType].Slots[0].IsBought = true;
		Progress.shop.carData.Cars[carType].Slots[1].IsBought = true;

		Progress.shop.carData.Cars[carType].Slots[2].IsBought = true;
		Progress.shop.carData.Cars[carType].Slots[3].IsBought = true;

		containers[2].isBought = true;
		containers[2].Show();

		containers[3].isBought = true;
		containers[3].Show();
		SpilHelperWrapper.IncreaseIterator();

		// Index 3 is the car just before the grader, the same previous-car rule used for other
		// purchases.
		var oldItem = Progress.shop.carData.Cars.list[3];
		if (oldItem.Slots[0].Gadget != null)
		{
			Progress.shop.carData.Cars[carType].Slots[0].Gadget = oldItem.Slots[0].Gadget;
			containers[0].SetType(Progress.shop.carData.Cars[carType].Slots[0].Gadget.Name);
		}
		if (oldItem.Slots[1].Gadget != null)
		{
			Progress.shop.carData.Cars[carType].Slots[1].Gadget = oldItem.Slots[1].Gadget;
			containers[1].SetType(Progress.shop.carData.Cars[carType].Slots[1].Gadget.Name);
		}
		if (Progress.shop.carData.Cars[carType].Slots[2].IsBought && oldItem.Slots[2].Gadget != null)
		{
			Progress.shop.carData.Cars[carType].Slots[2].Gadget = oldItem.Slots[2].Gadget;
			containers[2].SetType(Progress.shop.carData.Cars[carType].Slots[2].Gadget.Name);
		}
		if (Progress.shop.carData.Cars[carType].Slots[3].IsBought && oldItem.Slots[3].Gadget != null)
		{
			Progress.shop.carData.Cars[carType].Slots[3].Gadget = oldItem.Slots[3].Gadget;
			containers[3].SetType(Progress.shop.carData.Cars[carType].Slots[3].Gadget.Name);
		}

		LabView.OnCarBoughtAct();

		UpdatePanel();

		ResourcesPaneMV.RubyAndFuelAct();

	}

	/// <summary>
	/// Buys the selected car's next equipment slot with in-game currency.
	/// </summary>
	void OnButtonBuySlotClick()
    {
        if (Progress.shop.carData.CurrentCarName != carType)
            return;

        LabView.OnClickAct();

        // Slots are bought front to back here, so the number already bought is also the index of
        // the next one. Its price comes from bundle craft_slot_{count - 1}, e.g. two bought slots
        // give index 2 and bundle craft_slot_1.
        var boughtCount = Progress.shop.carData.Cars[carType].Slots.Count(a => a.IsBought);
        var curCost = ShopManager.instance.slots[boughtCount].price;
        var shortSpilItemName = "craft_slot_" + (boughtCount - 1);
        var bundle = SpilGames.Unity.Spil.GameData.Bundles.Find(b => b.Name == shortSpilItemName);
        var value = bundle.Prices[0].Value;
        curCost = value;

        if (Progress.shop.currency < curCost)
        {
            LabView.OnNotEnoughtMoneyAct(true);
            return;
        }

        Audio.PlayAsync("gui_shop_purchase_01_sn");
        Progress.shop.currency -= curCost;
        SpilHelperWrapper.IncreaseIterator();
        // The slot is also added to the Spil inventory as the bundle's first item. The wallet
        // reason is buy_slot_{n}_{carType}, where n is the 1-based number of the new slot.
        Spil.PlayerData.Inventory.Add(
            bundle.Items[0].Id,
            1,
            SpilGames.Unity.Helpers.PlayerDataUpdateReasons.ItemBought,
            "lab");
        Spil.OnWalletUpdate(-curCost, "buy_slot_" + (boughtCount + 1)+"_"+ carType, 2);

        ShopButtonNotification.OnRefreshExistingMarkersAct();
        LabView.RubyAndFuelAct();

        // Progress and the matching container are marked at the same index before UpdatePanel
        // shows the following price or hides the slot button.
        Progress.shop.carData.Cars[carType].Slots[boughtCount].IsBought = true;
        containers[boughtCount].isBought = true;
        containers[boughtCount].Show();

        UpdatePanel();

        ResourcesPaneMV.RubyAndFuelAct();
    }

    /// <summary>
    /// Syncs the containers with a gadget being equipped or removed, then applies it to the preview
    /// car. On enable, only containers whose saved slot already names the gadget display it, so the
    /// saved slot must be updated before this call. On disable, any container currently showing it
    /// is hidden.
    /// </summary>
    public void OnGadgetEquiped(string gadgetName, bool enable)
    {
        for (int i = 0; i < containers.Count; i++)
        {
            Progress.Shop.SlotElement oldSlot = Progress.shop.carData.Cars[carType].Slots[i];
            var oldItem = oldSlot.GadgetName;
            var newItem = containers[i].currentItemType;

            if (oldItem == gadgetName)
            {
                if (enable)
                    containers[i].SetType(gadgetName);
            }

            if (newItem == gadgetName && !enable)
                containers[i].Hide();
        }

        car.SetGadget(gadgetName, enable);
    }

    #endregion Callbacks

    /// <summary>
    /// Updates transporter panel (General panel which allows
    /// player to buy slot and the transporter when player
    /// pressed "Pick me" button)
    /// </summary>
    void UpdatePanel()
    {
        // Three states follow. A bought car with free slots shows the next slot price, and a
        // bought, full car hides all buying. A car not yet bought shows its star requirement and
        // price.
        bool boughtCar = Progress.shop.carData.Cars[carType].IsBought;
        buttonBuyTransporter.gameObject.SetActive(!boughtCar);

        int availableCount = Progress.shop.carData.Cars[carType].Slots.Count(a => a.IsBought);
        int maximumSlots = Progress.shop.carData.Cars[carType].maximumSlots;

        if (boughtCar && availableCount < maximumSlots)
        {
            lockedPane.SetActive(false);
            funcPane.SetActive(true);
            panelBuy.SetActive(true);
            buttonBuySlot.gameObject.SetActive(true);

            // The slot price uses the same craft_slot_{count - 1} bundle rule as
            // OnButtonBuySlotClick.
            var curCost = ShopManager.instance.slots[availableCount].price;
            var shortSpilItemName = "craft_slot_" + (availableCount - 1);
            var bundle = SpilGames.Unity.Spil.GameData.Bundles.Find(b => b.Name == shortSpilItemName);
            var value = bundle.Prices[0].Value;
            curCost = value;

            textPrice.text = curCost.ToString();
            textPrice2.text = curCost.ToString();
        }
        else if (boughtCar)
        {
            lockedPane.SetActive(false);
            funcPane.SetActive(false);
            panelBuy.SetActive(false);
            buttonBuySlot.gameObject.SetActive(false);
        }
        else //locked
        {
            // Star gate for unbought cars: index 1 needs 20 total stars, index 2 needs 50, and any
            // other index needs 0, so it always counts as buyable. E.g. 35 stars opens index 1 but
            // keeps index 2 behind the locked pane.
            var curStars = Progress.levels.GetTotalStars();
            var buyIndex = ShopManager.instance.cars.IndexOf(ShopManager.instance.cars.Find(c => c.name == carType));
            var starsReq = buyIndex == 1 ? 20 : (buyIndex == 2 ? 50 : 0);
            var canBuy = curStars >= starsReq;

            textStarsMax.text = "/" + starsReq;
            textStarsCur.text = curStars.ToString();

            lockedPane.SetActive(!canBuy);
            funcPane.SetActive(canBuy);
            panelBuy.SetActive(canBuy);
            buttonBuySlot.gameObject.SetActive(false);

            var carCost = ShopManager.instance.cars[ShopManager.instance.cars.IndexOf(ShopManager.instance.cars.Find(c => c.name == carType))].price;

            var carIndex = ShopManager.instance.cars.IndexOf(ShopManager.instance.cars.Find(c => c.name == carType)) + 1;
            var shortSpilItemName = "car" + carIndex;
            var spilItemFullName = shortSpilItemName + "_purchase";

            bool isPremium = false;
            Action onBought = OnButtonBuyTransporterClick;

            // The store price defaults to the discounted Car purchase and is kept for
            // car4_purchase (premium). car5_purchase (grader) swaps in the car5 purchase and its
            // price. An empty store price falls back to a fixed display string.
            var purchase = DiscountWrapper.instance.GetRealPurchase(Purchase.Car);
            var price = InAppManager.instance.GetPrice(purchase);
            if (spilItemFullName == "car4_purchase") //is premium
            {
                isPremium = true;
                spilItemFullName = "iap_premiumcar";
                if (string.IsNullOrEmpty(price))
                    price = "$0.99";

            }
            if (spilItemFullName == "car5_purchase") //is Grader
            {
                isPremium = true;
                spilItemFullName = "iap_graider";
                price = InAppManager.instance.GetPrice(DiscountWrapper.instance.GetRealPurchase(Purchase.car5));
                if (string.IsNullOrEmpty(price))
                    price = "$0.99";

                purchase = DiscountWrapper.instance.GetRealPurchase(Purchase.car5);
                onBought = BuyCar5;
            }

            if (!isPremium)
            {
                var bundle = SpilGames.Unity.Spil.GameData.Bundles.Find(b => b.Name == spilItemFullName);
                var value = bundle.Prices[0].Value;
                carCost = value;
            }

            if (isPremium)
            {
                // For premium cars all listeners, including the one from OnEnable, are replaced: a
                // click now starts the store purchase, or a debug dialog, with
                // OnButtonBuyTransporterClick as the callback, or BuyCar5 for the grader.
                buttonBuyTransporter.onClick.RemoveAllListeners();
                buttonBuyTransporter.onClick.AddListener(() =>
                {
                    Debug.Log($"Purchase -> {purchase.ToString()}");

                    var debug = Lorvizo.DebugModule.DebugFacade.isDebug;
                    if (debug)
                    {
                        ModalWindow.instance.Show("Debug buy car", new ButtonInfo("Buy", onBought));
                    }
					else
					{
						InAppManager.instance.Purchase(purchase, onBought);
					}
                });
            }
            textPrice.text = isPremium ? price : carCost.ToString();
            textPrice2.text = isPremium ? price : carCost.ToString();
        }
    }

    /// <summary>
    /// Must run before the buy handlers or ShowAllSlots, which all key on carType. Each container
    /// is filled from its saved slot: whether it holds a gadget, whether it is bought, and the
    /// gadget type.
    /// </summary>
    public void Init(string carType)
    {
        this.carType = carType;

        UpdatePanel();

        for (int i = 0; i < containers.Count; i++)
        {
            Progress.Shop.SlotElement curSlot = Progress.shop.carData.Cars[carType].Slots[i];

            var curItem = curSlot.GadgetName;

            containers[i].Init(!string.IsNullOrEmpty(curItem), curSlot.IsBought);
            containers[i].SetType(curItem);
        }
    }

    public void HideClearSlots()
    {
        containers.ForEach(c =>
        {
            if (!string.IsNullOrEmpty(c.currentItemType))
                c.ShowClearSlotButton(false);
        });
    }

    /// <summary>
    /// Pressing any offered clear button hides all of them before the callback gets its string, so
    /// one choice closes the offer.
    /// </summary>
    public void ShowClearSlots(Action<string> callback)
    {
        containers.ForEach(c =>
        {
            if (!string.IsNullOrEmpty(c.currentItemType))
                c.ShowClearSlotButton(true, s =>
                {
                    HideClearSlots();
                    callback(s);
                });
        });
    }

    /// <summary>
    /// Does nothing until the car is bought; only bought containers are shown or animated away.
    /// </summary>
    public void ShowAllSlots(bool enable)
    {
        if (!Progress.shop.carData.Cars[carType].IsBought)
            return;

        containers.ForEach(c =>
        {
            if (c.isBought)
            {
                if (enable)
                    c.Show();
                else
                    c.HideAnim();
            }
        });
    }
}
