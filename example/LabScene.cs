// The garage scene ("Lab"), built as its engine scene holds it: the garage view with its model
// and preview-car logic, the five car transporters on the paging scroller, the four panes with
// their cards, the material locator and the resource panel.
using System;
using UnityEngine;
using UnityEngine.UI;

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
        Host.Fill(view);
        view.MoveCarDistance = 500f;
        foreach (var pane in new[] { view.paneUpgrades, view.paneBombs, view.paneGuns, view.paneGadgets })
            pane.SetActive(false);

        Host.Fill(Add<ResourcesPaneMV>(root, "resources")).notEnoughMoney.SetActive(false);
        view.tutorial = Host.Fill(Add<TutorialLab>(root, "tutorial"));
        view.parallax = Add<ShopParallax>(root, "parallax");
        view.parallax.cameraTransform = view.carCamera;
        view.bulletInShop = Host.Fill(Add<BulletInShop>(view.paneGuns, "bullet"));

        // The cars, at the places LabView gathers them to: car k at x = 500k - 750.
        var scroller = view.shopScroller = Host.Fill(Add<ShopCarScroller>(root, "scroller"));
        view.transporters = new LabTransporter[5];
        for (int k = 0; k < 5; k++)
            view.transporters[k] = Transporter(scroller.content.gameObject, "car" + (k + 1), 500f * k - 750f);

        // Upgrades pane: the three upgrade cards and the skin buttons.
        var upgrades = view.upgradesPanel = Add<SkinUpgradePanel>(view.paneUpgrades, "upgrades");
        upgrades.shopCarLogic = carLogic;
        upgrades.armor = Card(upgrades.gameObject, "armor");
        upgrades.engine = Card(upgrades.gameObject, "engine");
        upgrades.turbo = Card(upgrades.gameObject, "turbo");
        for (int i = 0; i < 5; i++)
        {
            int type = i;
            Add<Button>(view.paneUpgrades, "skin" + (i + 1)).onClick.AddListener(() => carLogic.SetCar(type));
        }

        // Bombs and guns panes: a slot per bomb and gun, locked by stars from slot 2 on.
        for (int n = 1; n <= 8; n++)
            StarLock(Child(view.paneBombs, "Bomb" + n), ControllerLocsBombGuns.OPTIONS.BOMBS, n, 7);
        for (int n = 1; n <= 5; n++)
        {
            int type = n - 1;
            var gun = Add<Button>(view.paneGuns, "Gun" + n);
            gun.onClick.AddListener(() => carLogic.SetGun(type));
            StarLock(gun.gameObject, ControllerLocsBombGuns.OPTIONS.GUNS, n, 4);
        }

        // Gadgets pane: a card per blueprint, and the material locator.
        var locator = Host.Fill(Add<LabItemLocator_controller>(root, "locator"));
        locator.Items = new System.Collections.Generic.List<GameObject>();
        foreach (var type in Enum.GetNames(typeof(CraftSystemSettings.ItemType)))
            locator.Items.Add(Child(locator.Obj, type));

        var window = view.gadgetCraftWindow = Add<GadgetCraftWindow>(view.paneGadgets, "gadgets");
        window.labView = view;
        window.craftSystem = window.gameObject.AddComponent<CraftSystem>();
        foreach (var blueprint in CraftSystemSettings.instance.blueprints)
            window.containers.Add(GadgetCard(window.gameObject, blueprint.name, window.craftSystem, locator));
    }

    static LabTransporter Transporter(GameObject parent, string name, float x)
    {
        var t = Add<LabTransporter>(parent, name);
        t.transform.localPosition = new Vector3(x, 0, 0);
        t.car = Add<CarHolder>(t.gameObject, "car");
        var car = t.car.gameObject;
        for (int i = 1; i <= 5; i++) Child(car, "car" + i);
        for (int i = 1; i <= 5; i++) Child(car, "Gun" + i).SetActive(i == 1);
        for (int i = 0; i <= 3; i++)
        {
            Child(car, "Engine" + i);
            Child(car, "Hull" + i);
            Child(car, "Turbo" + i).AddComponent<Animator>();
        }
        foreach (var blueprint in CraftSystemSettings.instance.blueprints)
            Child(car, blueprint.name).SetActive(false);

        for (int i = 0; i < 4; i++)
        {
            var slot = Add<SlotContainer>(t.gameObject, "slot" + i);
            slot.slot = Child(slot.gameObject, "slot");
            slot.anim = slot.slot.AddComponent<Animation>();
            Host.Fill(slot);
            Under(slot.slot, slot.item, slot.textItem.gameObject, slot.buttonClear.gameObject);
            t.containers.Add(slot);
        }

        Host.Fill(t);
        Under(t.lockedPane, t.textStarsCur.gameObject, t.textStarsMax.gameObject);
        Under(t.panelBuy, t.textPrice.gameObject, t.textPrice2.gameObject, t.buttonBuySlot.gameObject, t.buttonBuyTransporter.gameObject);
        Under(t.funcPane, t.panelBuy);
        return t;
    }

    static LabItemContainer Card(GameObject parent, string name)
    {
        var card = Add<LabItemContainer>(parent, name);
        card.upgradeLevelsObjects = new GameObject[LabItemContainer.MaxUpgradeLevel];
        for (int i = 0; i < card.upgradeLevelsObjects.Length; i++)
            card.upgradeLevelsObjects[i] = Child(parent: card.gameObject, name: "level" + (i + 1));
        Host.Fill(card);
        card.textButton.text = "upgrade";
        Under(card.buttonUpgrade.gameObject, card.textButton.gameObject);
        Under(card.funcPanelUpgrade, card.buttonUpgrade.gameObject, card.textPrice.gameObject);
        Under(card.funcPanelMaximum, card.textMaximum.gameObject);
        Under(card.funcPanelEquip, card.buttonEquip.gameObject, card.buttonUnequip.gameObject);
        card.textMaximum.text = "max";
        return card;
    }

    static void StarLock(GameObject slot, ControllerLocsBombGuns.OPTIONS type, int number, int last)
    {
        if (number < 2 || number > last)
            return;
        var locks = slot.AddComponent<ControllerLocsBombGuns>();
        locks.Type = type;
        locks.number = number;
        Host.Fill(locks);
    }

    static LabGadgetContainer GadgetCard(GameObject parent, string name, CraftSystem craftSystem, LabItemLocator_controller locator)
    {
        var card = Add<LabGadgetContainer>(parent, name);
        card.craftSystem = craftSystem;

        card.craftPanel = Add<GadgetCraftPanel>(card.gameObject, "craftPanel");
        card.craftPanel.craftSystem = craftSystem;
        card.craftPanel.locator = locator;
        for (int i = 0; i < 3; i++)
        {
            var material = Add<Button>(card.craftPanel.gameObject, "material" + i);
            card.craftPanel.materialButtons.Add(material);
            card.craftPanel.materialTexts.Add(Add<Text>(material.gameObject, "count"));
        }
        Host.Fill(card.craftPanel);

        card.craftInProcessPanel = Host.Fill(Add<GadgetCraftInProcessPanel>(card.gameObject, "craftInProcessPanel"));
        card.craftInProcessPanel.craftSystem = craftSystem;
        card.craftInProcessPanel.container = card;

        card.craftReadyPanel = Host.Fill(Add<GadgetCraftReadyPanel>(card.gameObject, "craftReadyPanel"));
        card.craftReadyPanel.craftSystem = craftSystem;
        card.craftReadyPanel.container = card;

        Host.Fill(card);
        Under(card.gadgetAvailablePanel, card.buttonEquipGadget.gameObject, card.buttonUnequipGadget.gameObject);
        return card;
    }

    static T Add<T>(GameObject parent, string name) where T : Component
    {
        return Child(parent, name).AddComponent<T>();
    }

    static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    static void Under(GameObject parent, params GameObject[] children)
    {
        foreach (var c in children)
            c.transform.SetParent(parent.transform, false);
    }
}
