/*
 * A gadget card's craft panel: the blueprint's materials, each as needed against owned, and the
 * craft button. Crafting takes the materials and reports the start; pressing a material that is
 * missing opens the locator on it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GadgetCraftPanel : MonoBehaviour
{
    public CraftSystem craftSystem;
    public LabItemLocator_controller locator;
    public List<Button> materialButtons = new List<Button>();
    public List<Text> materialTexts = new List<Text>();
    public Button buttonCraft;
    public Text textTime;

    string type;
    Action onCraftStarted;

    public void Setup(string type, CraftSystemSettings.BluePrint blueprint, Action onCraftStarted)
    {
        this.type = type;
        this.onCraftStarted = onCraftStarted;

        for (int i = 0; i < materialButtons.Count; i++)
        {
            bool used = i < blueprint.materials.Count;
            materialButtons[i].gameObject.SetActive(used);
            materialButtons[i].onClick.RemoveAllListeners();
            if (!used)
                continue;

            var material = blueprint.materials[i];
            int owned = craftSystem.GetMaterialCount(material.type);
            materialTexts[i].text = material.type + " " + owned + "/" + material.count;
            if (owned < material.count)
                materialButtons[i].onClick.AddListener(() => locator.Show(material.type));
        }

        textTime.text = TimeSpan.FromSeconds(blueprint.craftTime).ToString(@"mm\:ss");
        buttonCraft.onClick.RemoveAllListeners();
        buttonCraft.onClick.AddListener(OnButtonCraftClick);
    }

    void OnButtonCraftClick()
    {
        if (!craftSystem.CanCraft(type))
            return;

        Audio.PlayAsync("gui_button_02_sn");
        craftSystem.StartCraft(type);
        onCraftStarted();
    }
}
