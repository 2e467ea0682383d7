/*
 * Drives one gadget card in the lab: it shows whichever of the craft, crafting-in-progress, ready
 * or available panel fits the gadget's state and equips or unequips the gadget in the car's bought
 * slots. Init sets the starting panels and hands the callbacks to the child panels, and SetType
 * picks the decorative objects. Later state changes (OnCraftStarted, OnCraftComplete,
 * OnGadgetTaken) go through SwitchWindows, which swaps panels only while the pane is hidden by its
 * animation. Equip and unequip write GadgetName on Progress.shop.carData.Slots, then report
 * through OnEquipAction or OnNoSlotAction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class LabGadgetContainer : MonoBehaviour
{
    public CraftSystem craftSystem;
    public GadgetCraftPanel craftPanel;
    public GadgetCraftInProcessPanel craftInProcessPanel;
    public GadgetCraftReadyPanel craftReadyPanel;
    public GameObject gadgetAvailablePanel;

    public Button buttonEquipGadget;
    public Button buttonUnequipGadget;

    public GameObject gadgetEquipedObj;

    public Text textName;

    public Animation animFuncPane;

    /// <summary>
    /// Stored by Init; equip and unequip clicks invoke them, and a null callback is skipped.
    /// </summary>
    Action<string, bool> OnEquipAction;
    Action<string> OnNoSlotAction;

    [System.Serializable]
    public class ItemType
    {
        public string name;
        public GameObject[] objects;
    }
    [Header("[Optional]")]
    public List<ItemType> types = new List<ItemType>();
    public string currentItemType;

    static string HIDE_PANEL = "gadgetFunc_hide";
    static string SHOW_PANEL = "gadgetFunc_show";

    /// <summary>
    /// Set by the first Init or SetType call, so only that call writes textName and later calls
    /// keep the first label.
    /// </summary>
    bool IsNamed;

    void OnEnable()
    {
        buttonEquipGadget.onClick.AddListener(OnButtonEquipClick);
        buttonUnequipGadget.onClick.AddListener(OnButtonUnequipClick);
    }

    /// <summary>
    /// RemoveAllListeners also drops listeners added from other code, and re-adding on enable keeps
    /// one listener per button after each enable cycle.
    /// </summary>
    void OnDisable()
    {
        buttonEquipGadget.onClick.RemoveAllListeners();
        buttonUnequipGadget.onClick.RemoveAllListeners();
    }

    public void OnButtonEquipClick()
    {
        Audio.PlayAsync("gui_button_02_sn");
        Audio.PlayAsync("actor_gadget_shield_sn");

        // The first bought slot that has a null Gadget or an empty GadgetName gets
        // currentItemType; for example, with slots [bought and filled, bought and empty, bought
        // and empty], only index 1 is written.
        bool gadgetSet = false;

        for (int i = 0; i < Progress.shop.carData.Slots.Length; i++)
        {
            if (Progress.shop.carData.Slots[i].IsBought)
            {
                if (Progress.shop.carData.Slots[i].Gadget == null || String.IsNullOrEmpty(Progress.shop.carData.Slots[i].GadgetName))
                {
                    gadgetSet = true;
                    Progress.shop.carData.Slots[i].GadgetName = currentItemType;
                    break;
                }
            }
        }

        // OnNoSlotAction fires only when bought slots exist and all of them are filled; with no
        // bought slot at all, neither callback runs.
        if (!gadgetSet)
        {
            if (Progress.shop.carData.Slots.Any(s => s.IsBought))
            {
                if (OnNoSlotAction != null)
                    OnNoSlotAction(currentItemType);
            }
        }

        if (gadgetSet)
        {
            if (OnEquipAction != null)
                OnEquipAction(currentItemType, true);
        }
    }

    public void OnButtonUnequipClick()
    {
        Audio.PlayAsync("gui_button_02_sn");
        Audio.PlayAsync("actor_gadget_shield_sn");
        LabView.OnClickAct();

        // Clears only the first slot holding this gadget name, and OnEquipAction(false) runs even
        // when no slot matched.
        for (int i = 0; i < Progress.shop.carData.Slots.Length; i++)
        {
            if (Progress.shop.carData.Slots[i].GadgetName == currentItemType)
            {
                Progress.shop.carData.Slots[i].GadgetName = string.Empty;
                break;
            }
        }

        if (OnEquipAction != null)
            OnEquipAction(currentItemType, false);
    }

    public void Show(bool enable)
    {
        animFuncPane.Play(enable ? SHOW_PANEL : HIDE_PANEL);
    }

    public void Init(string type, bool isReady, bool isTaken, bool isCrafting, bool isEquiped,
        Action<string, bool> onEquipAction = null, Action<string> onNoSlotAction = null)
    {
        if (!IsNamed)
        {
            textName.text = type;
        }

        IsNamed = true;

        OnEquipAction = onEquipAction;
		OnNoSlotAction = onNoSlotAction;
        
        // The available and in-progress panels follow their flags alone, the craft panel shows
        // only when all three flags are false, and the ready panel shows only before the gadget is
        // taken; for example, isReady=true and isTaken=false leaves just the ready panel on unless
        // isCrafting is also true.
        gadgetAvailablePanel.SetActive(isTaken);
        craftInProcessPanel.gameObject.SetActive(isCrafting);

        craftPanel.gameObject.SetActive(!isTaken && !isReady && !isCrafting);
        craftReadyPanel.gameObject.SetActive(isReady && !isTaken);

        buttonEquipGadget.gameObject.SetActive(isTaken && !isEquiped);
        buttonUnequipGadget.gameObject.SetActive(isTaken && isEquiped);

        gadgetEquipedObj.gameObject.SetActive(false);

        // When the craft panel reports that crafting has started, the card animates to the
        // in-progress panel.
        craftPanel.Setup(type, craftSystem.GetBluePrint(type), () =>
        {
            OnCraftStarted();
        });

        
        craftInProcessPanel.SetItem(type);
        craftReadyPanel.SetItemType(type, onEquipAction, onNoSlotAction);
    }

    public void SetType(string type, bool isAvailableForSale = true)
    {
        if (!IsNamed)
        {
            textName.text = type;
        }

        IsNamed = true;

        currentItemType = type;

        // Every object of every type is hidden first, so only objects in entries whose name equals
        // type can stay visible, and all such entries show when isAvailableForSale is true.
        foreach (var t in types)
            foreach (var o in t.objects)
                o.SetActive(false);

        foreach (var t in types)
        {
            if (t.name != type)
                continue;

            foreach (var o in t.objects)
                o.SetActive(isAvailableForSale);
        }
    }

    public bool IsPlaying
    {
        get { return animFuncPane.isPlaying; }
    }

    public void OnCraftStarted()
    {
        StartCoroutine(SwitchWindows(() =>
        {
            craftPanel.gameObject.SetActive(false);
            craftInProcessPanel.gameObject.SetActive(true);
        }
        ));
    }

    public void OnCraftComplete()
    {
        StartCoroutine(SwitchWindows(() =>
        {
            craftInProcessPanel.gameObject.SetActive(false); 
            craftReadyPanel.gameObject.SetActive(true);
        }
        ));
    }

    bool FindEmptySlot()
    {
        // True when any bought slot is free (null Gadget or empty GadgetName) or already holds
        // currentItemType.
        return Progress.shop.carData.Slots.Any(slot =>
        {
            return slot.IsBought && (slot.Gadget == null || String.IsNullOrEmpty(slot.GadgetName) || slot.GadgetName == currentItemType);
        });
    }

    public void OnGadgetTaken()
    {
        StartCoroutine(SwitchWindows(() =>
        {
            craftReadyPanel.gameObject.SetActive(false);
            gadgetAvailablePanel.SetActive(true);

            bool equipped = FindEmptySlot();

            buttonEquipGadget.gameObject.SetActive(!equipped);
            buttonUnequipGadget.gameObject.SetActive(equipped);

            gadgetEquipedObj.gameObject.SetActive(false);
        }
        ));
    }

    /// <summary>
    /// The action runs only after the hide animation ends, so panels change while the pane is off
    /// screen; the loops poll isPlaying once per frame.
    /// </summary>
    IEnumerator SwitchWindows(Action action)
    {
        animFuncPane.Play(HIDE_PANEL);

        while (animFuncPane.isPlaying)
            yield return 0;

        action();

        animFuncPane.Play(SHOW_PANEL);

        while (animFuncPane.isPlaying)
            yield return 0;
    }

    /// <summary>
    /// enable=true shows only the unequip button and false shows only the equip button.
    /// </summary>
    public void OnGadgetEquip(bool enable)
    {
        buttonEquipGadget.gameObject.SetActive(!enable);
        buttonUnequipGadget.gameObject.SetActive(enable);
    }
}
