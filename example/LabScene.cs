// The garage scene ("Lab"), built as its engine scene holds it: the garage view with its model
// and preview-car logic, the five car transporters on the paging scroller, the four panes with
// their cards, the material locator, the resource panel and the shop marker.
using System;
using UnityEngine;
using UnityEngine.UI;
using static Scenes;

/// <summary>
/// Builds the garage in code for the Lab entry of Scenes.RegisterAll; the private helpers each
/// return one finished piece that Build wires into the view.
/// </summary>
public static class LabScene
{
    public static void Build()
    {
        var root = new GameObject("Lab");
        root.AddComponent<Game>();
        root.AddComponent<QuitGame>();
        var view = root.AddComponent<LabView>();
        view.model = root.AddComponent<LabModel>();
        var carLogic = root.AddComponent<ShopCarLogic>();
        carLogic.labView = view;
        // The view is filled only after its model is set, and the panes, car camera and guns pane
        // used below are read only after this call.
        Host.Fill(view);
        // Equal to the 500-unit gap between neighbouring transporters built below.
        view.MoveCarDistance = 500f;
        foreach (var pane in new[] { view.paneUpgrades, view.paneBombs, view.paneGuns, view.paneGadgets })
            pane.SetActive(false);

        Host.Fill(Make("resources", root).AddComponent<ResourcesPaneMV>()).notEnoughMoney.SetActive(false);
        Host.Fill(Make("shopNotification", root).AddComponent<ShopButtonNotification>());
        view.tutorial = Host.Fill(Make("tutorial", root).AddComponent<TutorialLab>());
        view.parallax = Make("parallax", root).AddComponent<ShopParallax>();
        view.parallax.cameraTransform = view.carCamera;
        // Made under the guns pane, so the bullet is hidden whenever that pane is.
        view.bulletInShop = Host.Fill(Make("bullet", view.paneGuns).AddComponent<BulletInShop>());

        // The cars, at the places LabView gathers them to: car k at x = 500k - 750.
        var scroller = view.shopScroller = Host.Fill(Make("scroller", root).AddComponent<ShopCarScroller>());
        // Five transporters, car1 to car5, go under the scroller's content; k = 0 gives x = -750
        // and k = 4 gives x = 1250.
        view.transporters = new LabTransporter[5];
        for (int k = 0; k < 5; k++)
            view.transporters[k] = Transporter(scroller.content.gameObject, "car" + (k + 1), 500f * k - 750f);

        // Upgrades pane: the three upgrade cards and the skin buttons.
        var upgrades = view.upgradesPanel = Make("upgrades", view.paneUpgrades).AddComponent<SkinUpgradePanel>();
        upgrades.shopCarLogic = carLogic;
        upgrades.armor = Card(upgrades.gameObject, "armor");
        upgrades.engine = Card(upgrades.gameObject, "engine");
        upgrades.turbo = Card(upgrades.gameObject, "turbo");
        for (int i = 0; i < 5; i++)
        {
            // Copying i gives each listener its own value; the lambda would otherwise capture the
            // shared loop variable, and every skin button would call SetCar(5).
            int type = i;
            Make("skin" + (i + 1), view.paneUpgrades).AddComponent<Button>().onClick.AddListener(() => carLogic.SetCar(type));
        }

        // Bombs and guns panes: a slot per bomb and gun, locked by stars from slot 2 on.
        for (int n = 1; n <= 8; n++)
            StarLock(Make("Bomb" + n, view.paneBombs), ControllerLocsBombGuns.OPTIONS.BOMBS, n, 7);
        for (int n = 1; n <= 5; n++)
        {
            // Gun1 calls SetGun(0) and Gun5 calls SetGun(4); the copy keeps each listener's value
            // apart, as it does for the skins.
            int type = n - 1;
            var gun = Make("Gun" + n, view.paneGuns).AddComponent<Button>();
            gun.onClick.AddListener(() => carLogic.SetGun(type));
            // With last = 4, only Gun2, Gun3 and Gun4 get a lock; for the bombs, last = 7 locks
            // Bomb2 to Bomb7 and leaves Bomb1 and Bomb8 open.
            StarLock(gun.gameObject, ControllerLocsBombGuns.OPTIONS.GUNS, n, 4);
        }

        // Gadgets pane: a card per blueprint, and the material locator.
        var locator = Host.Fill(Make("locator", root).AddComponent<LabItemLocator_controller>());
        locator.Items = new System.Collections.Generic.List<GameObject>();
        // Enum.GetNames returns the twelve names in value order, which here is declaration order,
        // so list index i holds the object for the item type whose value is i (Mazut at 0, Bulb at
        // 11).
        foreach (var type in Enum.GetNames(typeof(CraftSystemSettings.ItemType)))
            locator.Items.Add(Make(type, locator.Obj));

        var window = view.gadgetCraftWindow = Make("gadgets", view.paneGadgets).AddComponent<GadgetCraftWindow>();
        window.labView = view;
        window.craftSystem = window.gameObject.AddComponent<CraftSystem>();
        // Every gadget card shares this one CraftSystem and the locator. If no CraftSystemSettings
        // asset loads, the settings are an empty new instance and no cards are made.
        foreach (var blueprint in CraftSystemSettings.instance.blueprints)
            window.containers.Add(GadgetCard(window.gameObject, blueprint.name, window.craftSystem, locator));
    }

    /// <summary>
    /// Builds one transporter at local x: a CarHolder whose children carry the names CarHolder's
    /// setters look for, four item slots, and the lock and buy panels.
    /// </summary>
    static LabTransporter Transporter(GameObject parent, string name, float x)
    {
        var t = Make(name, parent).AddComponent<LabTransporter>();
        t.transform.localPosition = new Vector3(x, 0, 0);
        // Child names follow CarHolder's prefixes: SetCar(k) shows "car" + (k + 1), and Engine,
        // Hull and Turbo types run from 0 to 3.
        t.car = Make("car", t.gameObject).AddComponent<CarHolder>();
        var car = t.car.gameObject;
        for (int i = 1; i <= 5; i++) Make("car" + i, car);
        for (int i = 1; i <= 5; i++) Make("Gun" + i, car).SetActive(i == 1);
        for (int i = 0; i <= 3; i++)
        {
            Make("Engine" + i, car);
            Make("Hull" + i, car);
            // Each turbo carries an Animator because CarHolder.SetTurboType reads it from the
            // turbo it shows.
            Make("Turbo" + i, car).AddComponent<Animator>();
        }
        foreach (var blueprint in CraftSystemSettings.instance.blueprints)
            Make(blueprint.name, car).SetActive(false);

        for (int i = 0; i < 4; i++)
        {
            var slot = Make("slot" + i, t.gameObject).AddComponent<SlotContainer>();
            // The inner slot object and its Animation exist before the fill; the item, text and
            // clear button are read only after it and are grouped under that inner object.
            slot.slot = Make("slot", slot.gameObject);
            slot.anim = slot.slot.AddComponent<Animation>();
            Host.Fill(slot);
            MoveUnder(slot.slot, slot.item.transform, slot.textItem, slot.buttonClear);
            t.containers.Add(slot);
        }

        Host.Fill(t);
        MoveUnder(t.lockedPane, t.textStarsCur, t.textStarsMax);
        MoveUnder(t.panelBuy, t.textPrice, t.textPrice2, t.buttonBuySlot, t.buttonBuyTransporter);
        MoveUnder(t.funcPane, t.panelBuy.transform);
        return t;
    }

    /// <summary>
    /// Builds one upgrade card: level1 to levelN, with N = LabItemContainer.MaxUpgradeLevel, then
    /// its captions and grouped buttons, all read after the fill.
    /// </summary>
    static LabItemContainer Card(GameObject parent, string name)
    {
        var card = Make(name, parent).AddComponent<LabItemContainer>();
        card.upgradeLevelsObjects = new GameObject[LabItemContainer.MaxUpgradeLevel];
        for (int i = 0; i < card.upgradeLevelsObjects.Length; i++)
            card.upgradeLevelsObjects[i] = Make("level" + (i + 1), card.gameObject);
        Host.Fill(card);
        card.textButton.text = "upgrade";
        MoveUnder(card.buttonUpgrade.gameObject, card.textButton);
        MoveUnder(card.funcPanelUpgrade, card.buttonUpgrade, card.textPrice);
        MoveUnder(card.funcPanelMaximum, card.textMaximum);
        MoveUnder(card.funcPanelEquip, card.buttonEquip, card.buttonUnequip);
        card.textMaximum.text = "max";
        return card;
    }

    /// <summary>
    /// Adds a star lock only to slots numbered 2 to last; slot 1 and any slot past last get none.
    /// Type and number are set before the lock is filled.
    /// </summary>
    static void StarLock(GameObject slot, ControllerLocsBombGuns.OPTIONS type, int number, int last)
    {
        if (number < 2 || number > last)
            return;
        var locks = slot.AddComponent<ControllerLocsBombGuns>();
        locks.Type = type;
        locks.number = number;
        Host.Fill(locks);
    }

    /// <summary>
    /// Builds one gadget card with its craft, in-process and ready panels, all sharing the given
    /// CraftSystem.
    /// </summary>
    static LabGadgetContainer GadgetCard(GameObject parent, string name, CraftSystem craftSystem, LabItemLocator_controller locator)
    {
        var card = Make(name, parent).AddComponent<LabGadgetContainer>();
        card.craftSystem = craftSystem;

        card.craftPanel = Make("craftPanel", card.gameObject).AddComponent<GadgetCraftPanel>();
        card.craftPanel.craftSystem = craftSystem;
        card.craftPanel.locator = locator;
        // Three material buttons, each with a count text, so materialButtons[i] and
        // materialTexts[i] belong to the same material.
        for (int i = 0; i < 3; i++)
        {
            var material = Make("material" + i, card.craftPanel.gameObject).AddComponent<Button>();
            card.craftPanel.materialButtons.Add(material);
            card.craftPanel.materialTexts.Add(Make("count", material.gameObject).AddComponent<Text>());
        }
        Host.Fill(card.craftPanel);

        // These two panels are filled first and only then given the craft system and their card.
        card.craftInProcessPanel = Host.Fill(Make("craftInProcessPanel", card.gameObject).AddComponent<GadgetCraftInProcessPanel>());
        card.craftInProcessPanel.craftSystem = craftSystem;
        card.craftInProcessPanel.container = card;

        card.craftReadyPanel = Host.Fill(Make("craftReadyPanel", card.gameObject).AddComponent<GadgetCraftReadyPanel>());
        card.craftReadyPanel.craftSystem = craftSystem;
        card.craftReadyPanel.container = card;

        // The card itself is filled last, after its three panels are set.
        Host.Fill(card);
        MoveUnder(card.gadgetAvailablePanel, card.buttonEquipGadget, card.buttonUnequipGadget);
        return card;
    }
}
