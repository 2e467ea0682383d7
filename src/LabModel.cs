/*
 * The garage's button handlers. A tab opens its pane (upgrades, bombs and guns on the right,
 * gadgets on the left), pushing its button and popping the one that was pushed, and spreads the
 * side cars while a pane is open; pressing the open tab again closes its pane. Back closes the
 * panes and leaves for the level map.
 */
using UnityEngine;

public class LabModel : MonoBehaviour
{
    LabView view;

    public void Init(LabView view)
    {
        this.view = view;
    }

    public void OnButtonUpgradesClick()
    {
        bool enable = !view.IsUpgradesActive;
        SelectTab(false, enable, false, false);
        view.ShowUpgradesPane(enable);
        AfterTab(enable);
    }

    public void OnButtonBombsClick()
    {
        bool enable = !view.IsBombsActive;
        SelectTab(false, false, enable, false);
        view.ShowBombsPane(enable);
        AfterTab(enable);
    }

    public void OnButtonGunsClick()
    {
        bool enable = !view.IsGunsActive;
        SelectTab(false, false, false, enable);
        view.ShowGunsPane(enable);
        AfterTab(enable);
    }

    public void OnButtonGadgetsClick()
    {
        bool enable = !view.IsGadgetsActive;
        SelectTab(enable, false, false, false);
        view.ShowGadgetsPane(enable);
        AfterTab(enable);
    }

    public void OnButtonBackClick()
    {
        if (view.IsPlaying)
            return;

        view.IsPlaying = true;
        Audio.PlayAsync("gui_button_02_sn");
        view.StartCoroutine(view.CloseCoroutine(() => Game.LoadLevel("Levels", false)));
    }

    /// <summary>Pops the pushed tab button, then pushes the new one if a pane opens.</summary>
    void SelectTab(bool gadgets, bool upgrades, bool bombs, bool guns)
    {
        view.ClearAllButtons();
        view.IsGadgetsActive = gadgets;
        view.IsUpgradesActive = upgrades;
        view.IsBombsActive = bombs;
        view.IsGunsActive = guns;
        view.SetupButtons(gadgets, upgrades, bombs, guns);
    }

    /// <summary>The side cars move apart while a pane is open, and back when all are closed.</summary>
    void AfterTab(bool enable)
    {
        view.GatherCars(!enable);
    }
}
