/*
 * A gadget card's ready panel: taking the gadget makes it owned and equips it in the first free
 * bought slot of the shown car, or, with no free slot, reports that.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GadgetCraftReadyPanel : MonoBehaviour
{
    public CraftSystem craftSystem;
    public LabGadgetContainer container;
    public Button buttonTake;

    string type;
    Action<string, bool> onEquipAction;
    Action<string> onNoSlotAction;

    public void SetItemType(string type, Action<string, bool> onEquipAction, Action<string> onNoSlotAction)
    {
        this.type = type;
        this.onEquipAction = onEquipAction;
        this.onNoSlotAction = onNoSlotAction;

        buttonTake.onClick.RemoveAllListeners();
        buttonTake.onClick.AddListener(OnButtonTakeClick);
    }

    void OnButtonTakeClick()
    {
        Audio.PlayAsync("gui_button_02_sn");
        craftSystem.Take(type);
        container.OnGadgetTaken();

        var slot = Progress.shop.carData.Slots.FirstOrDefault(s => s.IsBought && string.IsNullOrEmpty(s.GadgetName));
        if (slot != null)
        {
            slot.GadgetName = type;
            onEquipAction(type, true);
        }
        else
        {
            onNoSlotAction(type);
        }
    }
}
