/*
 * The garage tutorial: a hint points at the upgrades tab, then gadgets, bombs and guns in turn;
 * pressing the tab it points at moves it on, and after the last one the tutorial is over and
 * the save's tutorialLab flag is cleared.
 */
using UnityEngine;

public class TutorialLab : MonoBehaviour
{
    public GameObject hintUpgrades;
    public GameObject hintGadgets;
    public GameObject hintBombs;
    public GameObject hintGuns;

    GameObject[] steps;
    int step = -1;

    void Awake()
    {
        steps = new[] { hintUpgrades, hintGadgets, hintBombs, hintGuns };
        foreach (var s in steps)
            s.SetActive(false);
    }

    public void startTutorials()
    {
        step = 0;
        steps[0].SetActive(true);
    }

    public void PlayUpg() { Next(0); }

    public void PlayGadget() { Next(1); }

    public void PlayBomb() { Next(2); }

    public void PlayGuns() { Next(3); }

    void Next(int pressed)
    {
        if (step != pressed)
            return;

        steps[step].SetActive(false);
        step++;
        if (step < steps.Length)
        {
            steps[step].SetActive(true);
        }
        else
        {
            step = -1;
            Progress.shop.tutorialLab = false;
            Progress.Save();
        }
    }
}
