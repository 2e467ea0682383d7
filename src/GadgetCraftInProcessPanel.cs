/*
 * A gadget card's crafting-in-progress panel: counts down the time left and, when it is up, turns
 * the card to its ready panel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GadgetCraftInProcessPanel : MonoBehaviour
{
    public CraftSystem craftSystem;
    public LabGadgetContainer container;
    public Text textTime;

    string type;
    bool completed;

    public void SetItem(string type)
    {
        this.type = type;
        completed = false;
    }

    void Update()
    {
        if (completed)
            return;

        int left = craftSystem.GetTimeLeft(type);
        textTime.text = TimeSpan.FromSeconds(left).ToString(@"mm\:ss");
        if (left == 0)
        {
            completed = true;
            container.OnCraftComplete();
        }
    }
}
