/*
 * The gadgets pane: one card per blueprint of the crafting settings, filled for the shown car
 * (crafting state, and whether the car has the gadget in a slot). Equipping and unequipping go to
 * the car's transporter and the preview car; with no free slot, the car's slots are offered to
 * clear, and the gadget goes into the cleared one.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GadgetCraftWindow : MonoBehaviour
{
    public LabView labView;
    public CraftSystem craftSystem;
    public List<LabGadgetContainer> containers = new List<LabGadgetContainer>();

    public void RefreshContainers()
    {
        RefreshContainers(Progress.shop.carData.Cars.list.IndexOf(Progress.shop.carData.CurrentCar));
    }

    public void RefreshContainers(int page)
    {
        var car = Progress.shop.carData.Cars.list[page];
        var blueprints = CraftSystemSettings.instance.blueprints;

        for (int i = 0; i < containers.Count; i++)
        {
            string type = blueprints[i].name;
            bool isEquiped = car.Slots.Any(s => s.GadgetName == type);

            containers[i].SetType(type);
            containers[i].Init(type, craftSystem.IsReady(type), craftSystem.IsTaken(type), craftSystem.IsCrafting(type),
                isEquiped, OnGadgetEquiped, OnNoSlot);
        }
    }

    void OnGadgetEquiped(string type, bool enable)
    {
        labView.OnGadgetEquiped(type, enable);
        containers.Find(c => c.currentItemType == type).OnGadgetEquip(enable);
    }

    /// <summary>The cleared slot's gadget is unequipped, then this one takes the freed slot.</summary>
    void OnNoSlot(string type)
    {
        labView.transporter.ShowClearSlots(cleared =>
        {
            containers.Find(c => c.currentItemType == cleared).OnButtonUnequipClick();
            containers.Find(c => c.currentItemType == type).OnButtonEquipClick();
        });
    }
}
