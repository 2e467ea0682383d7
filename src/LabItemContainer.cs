/*
 * Drives one shop item card in the lab: a buy or upgrade button, an equip button, upgrade level
 * markers and one of three function panels (upgrade, maximum, equip). Init sets the state and
 * stores the buy and equip callbacks with optional PremiumData. When PremiumData is present, a buy
 * or upgrade click goes to a debug modal or an in-app purchase instead of the buy callback. The
 * After methods change panels through SwitchWindows, which swaps them behind a hide/show
 * animation, and the isUpgradesOrMax and isEquip flags skip a swap when the card already shows
 * that group.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Lorvizo.InAppPurchases;
using Lorvizo.DebugModule;

public class LabItemContainer : MonoBehaviour
{
    [System.Serializable]
    public class ItemType
    {
        public string name;
        public GameObject[] objects;
    }

    [System.Serializable]
    public class PremiumData
    {
        public string price;
        /// <summary>
        /// Run by the debug modal's Buy button or handed to InAppManager.Purchase.
        /// </summary>
        public System.Action callback;
        public Purchase purchase;
    }

    [Header("[Needed")]
    public GameObject[] upgradeLevelsObjects;
    public GameObject funcPanelUpgrade;
    public GameObject funcPanelMaximum;
    public GameObject funcPanelEquip;

    public Button buttonBuy;
    public Button buttonEquip;
    public Button buttonUnequip;
    public Text textPrice;
    public Button buttonUpgrade;
    public Text textMaximum;

    public Text textName;
    public Text textButton;

    public Animation animFuncPane;

    Action onBuyAction;
    Action onEquipAction;

    [Header("[Optional]")]
    public List<ItemType> types = new List<ItemType>();

    public string currentItemType;

    static string HIDE_PANEL = "hide_funcPane";
    static string SHOW_PANEL = "funcPane_show";

    /// <summary>
    /// Static, so every card compares against the same value.
    /// </summary>
    public static int MaxUpgradeLevel = 3;

    /// <summary>
    /// Record which panel group Init or the After methods last showed; SetMaxState leaves them
    /// unchanged.
    /// </summary>
    bool isUpgradesOrMax;
    bool isEquip;

    PremiumData premiumData;
    bool IsNamed;

    public bool IsPlaying
    {
        get { return animFuncPane.isPlaying; }
    }

    void OnEnable()
    {
        // buttonBuy may be unassigned, while buttonUpgrade and buttonEquip are always used; buy
        // and upgrade share one handler.
        if (buttonBuy != null)
        {
            buttonBuy.onClick.AddListener(OnButtonClick);
        }

        buttonUpgrade.onClick.AddListener(OnButtonClick);
        buttonEquip.onClick.AddListener(OnButtonEquipClick);
    }

    void OnDisable()
    {
        if (buttonBuy != null)
        {
            buttonBuy.onClick.RemoveAllListeners();
        }
        
        buttonUpgrade.onClick.RemoveAllListeners();
        buttonEquip.onClick.RemoveAllListeners();
    }

    void OnButtonEquipClick()
    {
        LabView.OnClickAct();

        if (onEquipAction != null)
        {
            onEquipAction();
        }
    }

    void OnButtonClick()
    {
        LabView.OnClickAct();

        // PremiumData takes precedence, so with it set onBuyAction is never called from this
        // handler.
        if (premiumData != null)
        {
            OnPremiumClick();
            return;
        }

        if (onBuyAction != null)
        {
            onBuyAction();
        }
    }

    public void Show(bool enable)
    {
        animFuncPane.Play(enable ? SHOW_PANEL : HIDE_PANEL);
    }

    public void OnPremiumClick()
    {
        // A debug build or enabled cheats opens a modal whose Buy button runs the callback
        // directly, without InAppManager.
        bool enableDebugBuy = DebugFacade.isDebug;

        if (DebugFacade.CheatsEnabled)
        {
            enableDebugBuy = true;
        }

        if(enableDebugBuy)
        {
            ModalWindow.instance.Show("Debug buy", new ButtonInfo[] { new ButtonInfo("Buy", () =>
             { premiumData.callback(); }, -1) });
        }
        else
        {
            Purchase p = premiumData.purchase;
            InAppManager.instance.Purchase(p, () => { premiumData.callback(); });
        }
    }

    public void Init(bool isBought, bool isActive, int price, int levelOfUpgrade, bool changeMaxPanels, Action onBuyCallback = null, Action onEquipCallback = null, PremiumData premiumData = null)
    {
        SetState(isBought);

        this.premiumData = premiumData;

        onBuyAction = onBuyCallback;
        onEquipAction = onEquipCallback;

        // The premium price string is shown only for an unbought item that has PremiumData;
        // otherwise the integer price is shown.
        textPrice.text = (isBought || premiumData == null) ? price.ToString() : premiumData.price;

        if (changeMaxPanels)
        {
            // Examples: bought, active, level 3 shows only the maximum panel; bought and inactive
            // shows only the equip panel; unbought at level 1 shows only the upgrade panel;
            // unbought at level 3 shows none of the three.
            bool maximumLevel = (levelOfUpgrade == MaxUpgradeLevel);

            funcPanelUpgrade.SetActive((!isBought || isActive) && !maximumLevel);
            funcPanelMaximum.SetActive(isActive && maximumLevel);
            funcPanelEquip.SetActive(isBought && !isActive);

            isUpgradesOrMax = funcPanelUpgrade.activeSelf || funcPanelMaximum.activeSelf;
            isEquip = funcPanelEquip.activeSelf;
        }

        // The first levelOfUpgrade markers are shown, so level 2 with three markers turns on
        // indices 0 and 1, and a level of 0 or below hides all of them.
        for (int i = 0; i < upgradeLevelsObjects.Length; i++)
        {
            upgradeLevelsObjects[i].SetActive(i < levelOfUpgrade);
        }
    }

    /// <summary>
    /// Sets only the upgrade and maximum panels; the equip panel and the state flags are left as
    /// they are.
    /// </summary>
    public void SetMaxState(int levelOfUpgrade)
    {
        bool maximumLevel = levelOfUpgrade == MaxUpgradeLevel;

        funcPanelUpgrade.SetActive(!maximumLevel);
        funcPanelMaximum.SetActive(maximumLevel);
    }

    public void SetMaxStateAfterBuy()
    {
        StartCoroutine(SwitchWindows(() =>
        {
            SetMaxState(MaxUpgradeLevel);
        }
       ));
    }

    public void SetUpgradesAfterEquip(int levelOfUpgrade)
    {
        // Returns at once if the upgrade or maximum group is already showing, so the pane does not
        // replay its animation.
        if (isUpgradesOrMax)
            return;

        StartCoroutine(SwitchWindows(() =>
        {
            bool maximumLevel = (levelOfUpgrade == MaxUpgradeLevel);

            funcPanelUpgrade.SetActive(!maximumLevel);
            funcPanelMaximum.SetActive(maximumLevel);
            funcPanelEquip.SetActive(false);

            isUpgradesOrMax = true;
            isEquip = false;
        }
        ));
    }

    public void SetEquipAfterBuy()
    {
        if (isEquip)
            return;

        StartCoroutine(SwitchWindows(() =>
        {
            funcPanelUpgrade.SetActive(false);
            funcPanelMaximum.SetActive(false);
            funcPanelEquip.SetActive(true);

            isUpgradesOrMax = false;
            isEquip = true;
        }
        ));
    }

    /// <summary>
    /// Waits frame by frame for the hide animation, swaps panels while hidden, then plays and waits
    /// for the show animation.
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
    /// Every object of every type is hidden first; objects of entries named type show only when
    /// isAvailableForSale is true.
    /// </summary>
    public void SetType(string type, bool isAvailableForSale = true)
    {
        if (!IsNamed)
        {
            textName.text = type;
        }

        IsNamed = true;

        currentItemType = type;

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

    public void SetState(bool isBought)
    {
        if (!isBought)
        {
            if (buttonBuy != null)
            {
                buttonBuy.gameObject.SetActive(true);
            }

            buttonUpgrade.gameObject.SetActive(false);
        }

        else
        {
            if (buttonBuy != null)
            {
                buttonBuy.gameObject.SetActive(false);
            }

            buttonUpgrade.gameObject.SetActive(true);
        }

        // textButton's current text, upper-cased, is looked up as a key in the current
        // SmartLocalization database, and the text is replaced only when the key exists; a later
        // call looks up the already-translated text.
        var db = SmartLocalization.LocalizationManager.instance.currentlyLanguageDatabase;
        string result = string.Empty;

        if (db.TryGetValue(textButton.text.ToUpper(), out result))
        {
            textButton.text = result;
        }

    }
}
