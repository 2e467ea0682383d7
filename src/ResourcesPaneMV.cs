/*
 * The coins and fuel panel. It refreshes on RubyAndFuelAct, and NotEnoughMoney shows or hides its
 * not-enough-coins notice, which its close button hides.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ResourcesPaneMV : MonoBehaviour
{
    public static Action RubyAndFuelAct = delegate { };
    /// <summary>
    /// Private, so only NotEnoughMoney raises it; the empty starting delegate makes raising it with
    /// no panel enabled do nothing.
    /// </summary>
    static Action<bool> NotEnoughMoneyAct = delegate { };

    public Text textCurrency;
    public Text textFuel;
    public GameObject notEnoughMoney;
    public Button buttonCloseNotice;

    void Awake()
    {
        // The close button is optional; without one the notice hides only through
        // NotEnoughMoney(false).
        if (buttonCloseNotice) buttonCloseNotice.onClick.AddListener(() => ShowNotice(false));
    }

    /// <summary>
    /// Subclasses override this without calling it, so they hear only their own RubyAndFuelAct,
    /// never NotEnoughMoneyAct.
    /// </summary>
    protected virtual void OnEnable()
    {
        RubyAndFuelAct += Refresh;
        NotEnoughMoneyAct += ShowNotice;
        // Refreshing at once catches changes raised while the panel was disabled.
        Refresh();
    }

    protected virtual void OnDisable()
    {
        RubyAndFuelAct -= Refresh;
        NotEnoughMoneyAct -= ShowNotice;
    }

    public static void NotEnoughMoney(bool show)
    {
        NotEnoughMoneyAct(show);
    }

    protected void Refresh()
    {
        textCurrency.text = Progress.shop.currency.ToString();
        textFuel.text = Progress.gameEnergy.fuel + "/" + Progress.gameEnergy.maxFuel;
    }

    void ShowNotice(bool show)
    {
        notEnoughMoney.SetActive(show);
    }
}
