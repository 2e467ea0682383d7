/*
 * Runs a purchase panel that sells either the current world or all levels. Show stores the pack
 * and a callback and activates the panel; OnEnable then wires the buttons, the quit hook and the
 * IsOpened flag, and Hide reverses this through OnDisable. With cheats enabled each button opens a
 * debug modal that unlocks directly, while otherwise InAppManager runs the store purchase and
 * unlocks on success. Every unlock path marks the levels open, calls the stored callback, closes
 * the panel and sets the review purchase flag.
 */
using System;
using Lorvizo;
using Lorvizo.DebugModule;
using Lorvizo.InAppPurchases;
using UnityEngine;
using UnityEngine.UI;

public class BuyLevelPanel : MonoBehaviour
{
    /// <summary>
    /// Follows the panel's active state: true in OnEnable, false in OnDisable.
    /// </summary>
    public static bool IsOpened;

    public GameObject buyLevelsWindow;
    public Button btnBuyPack;
    public Button btnBuyClose;
    public Text txtBuyNextPrice;
    
    public Text txtBuyNextPriceForOneLocations;
    public Button btnBuyPackForOneLocations;

    /// <summary>
    /// Set by Show and read by OpenNextLevel to pick the pack to unlock.
    /// </summary>
    private int activePack;

    private Action onBuyLevelAct;

    private void OnEnable()
    {
        btnBuyPack.onClick.AddListener(OnButtonBuyPackClick);
        btnBuyClose.onClick.AddListener(OnButtonBuyCloseClick);

        // A quit request hides the panel; the handler is removed again in OnDisable so a hidden
        // panel does not respond.
        QuitGame.OnQuitAction += OnQuit;
        
        IsOpened = true;
    }

    private void OnDisable()
    {
        btnBuyPack.onClick.RemoveAllListeners();
        btnBuyClose.onClick.RemoveAllListeners();

        QuitGame.OnQuitAction -= OnQuit;
        
        IsOpened = false;
    }

    private void OnQuit()
    {
        Hide();
    }

    /// <summary>
    /// The callback and pack are stored before the panel is activated, so handlers wired in
    /// OnEnable already see them.
    /// </summary>
    public void Show(int pack, Action onBuyLevelCallback)
    {
        onBuyLevelAct = onBuyLevelCallback;
        activePack = pack;

        gameObject.SetActive(true);

        if (btnBuyPackForOneLocations)
        {
            // The single-world listener is added on every Show and removed in Hide, so each Show
            // needs a matching Hide.
            btnBuyPackForOneLocations.onClick.AddListener(() => OnButtonBuyPackClick(pack));
        }

        // An empty store price falls back to the configured default price text.
        txtBuyNextPrice.text = InAppManager.instance.GetPrice(Purchase.AllLevels);
        
        if (string.IsNullOrEmpty(txtBuyNextPrice.text))
        {
            txtBuyNextPrice.text = PriceConfig.instance.levelsGallery.unlockNextLevelDefaultPrice;
        }

        // Only packs 1 to 4 set the single-world price; for any other pack the text keeps its
        // previous value.
        switch (pack)
        {
            case 1:
                txtBuyNextPriceForOneLocations.text = InAppManager.instance.GetPrice(Purchase.world1);
                
                if (string.IsNullOrEmpty(txtBuyNextPriceForOneLocations.text))
                {
                    txtBuyNextPriceForOneLocations.text = PriceConfig.instance.levelsGallery.unlockNextLevelDefaultPrice;
                }
                break;
                
            case 2:
                txtBuyNextPriceForOneLocations.text = InAppManager.instance.GetPrice(Purchase.world2);
                
                if (string.IsNullOrEmpty(txtBuyNextPriceForOneLocations.text))
                {
                    txtBuyNextPriceForOneLocations.text = PriceConfig.instance.levelsGallery.unlockNextLevelDefaultPrice;
                }
                break;
                
            case 3:
                txtBuyNextPriceForOneLocations.text = InAppManager.instance.GetPrice(Purchase.world3);
                
                if (string.IsNullOrEmpty(txtBuyNextPriceForOneLocations.text))
                {
                    txtBuyNextPriceForOneLocations.text = PriceConfig.instance.levelsGallery.unlockNextLevelDefaultPrice;
                }
                break;
                
            
            case 4:
                txtBuyNextPriceForOneLocations.text = InAppManager.instance.GetPrice(Purchase.world4);
                
                if (string.IsNullOrEmpty(txtBuyNextPriceForOneLocations.text))
                {
                    txtBuyNextPriceForOneLocations.text = PriceConfig.instance.levelsGallery.unlockNextLevelDefaultPrice;
                }
                break;
        }
            
    }

    public void Hide()
    {
        if (btnBuyPackForOneLocations)
        {
            btnBuyPackForOneLocations.onClick.RemoveAllListeners();
        }

        gameObject.SetActive(false);
    }

    private void OnButtonBuyCloseClick()
    {
        Hide();
    }

    private void OnButtonBuyNextClick()
    {
        // Does nothing unless cheats are enabled, in which case a modal offers to unlock the next
        // level directly.
        if (DebugFacade.CheatsEnabled)
        {
			ModalWindow.instance.Show("Debug buy next level", new ButtonInfo("Buy", OpenNextLevel));
        }
    }

    private void OnButtonBuyPackClick(int pack)
    {
        if (DebugFacade.CheatsEnabled)
        {
            ModalWindow.instance.Show("Debug buy location " + pack, new ButtonInfo("Buy", () => OpenLocation(pack)));
        }
        else
        {
            // Packs 1 to 4 map to world1 to world4, and any other pack buys world1.
            Purchase purchase = Purchase.world1;

            

            switch (pack)
            {
                case 1:
                    purchase = Purchase.world1;
                break;
                    
                case 2:
                    purchase = Purchase.world2;
                break;
                
                case 3:
                    purchase = Purchase.world3;
                break;
                
                case 4:
                    purchase = Purchase.world4;
                break;
            }
            
            
            // The location unlocks only when InAppManager invokes this success callback.
            InAppManager.instance.Purchase(purchase, () =>
            {
                OpenLocation(pack);
            });
        }
    }
    
    private void OnButtonBuyPackClick()
    {
        
        if (DebugFacade.CheatsEnabled)
        {
            // Cheats skip the store entirely and unlock every pack from the modal.
            ModalWindow.instance.Show("Debug buy all location", new ButtonInfo("Buy", OpenLocation));
        }
        else
        {
            Purchase purchase = Purchase.AllLevels;
            
            InAppManager.instance.Purchase(purchase, () =>
            {
                OpenLocation();
            });
        }
    }

    private void OpenNextLevel()
    {
        // The last open level is the count of consecutive open levels from level 1; with levels 1
        // to 3 open and 4 closed this gives 3, so level 4 is opened.
        int packLastOpenLevel = GetLastAvailableLevelInPack(activePack);

        int nextLevel = packLastOpenLevel + 1;

        // If the pack's first level is still closed, level 1 is opened and its lgChainDropped flag
        // is set instead of the next level.
        if (Progress.levels.Pack(activePack).Level(1).isOpen)
        {
            Progress.levels.Pack(activePack).Level(nextLevel).isOpen = true;
        }
        else
        {
            Progress.levels.Pack(activePack).Level(1).isOpen = true;
            Progress.levels.Pack(activePack).Level(1).lgChainDropped = true;
        }

        AdjustSpilWrapper.instance.OnInAppPurchace(0);

        Audio.PlayAsync("shop_purchase");
        
        
        
        onBuyLevelAct();
        OnButtonBuyCloseClick();

        Progress.review.atLeastOnePurchase = true;
    }

    private int GetLastAvailableLevelInPack(int pack)
    {
        const int maxLevelCount = Game.LEVELS_IN_PACK;

        // Returns one less than the first closed level, or the full level count when every level
        // in the pack is open.
        for (byte level = 1; level <= maxLevelCount; level++)
        {
            if (Progress.levels.Pack(pack).Level(level).isOpen == false)
            {
                return level - 1;
            }
        }

        return maxLevelCount;
    }

    /// <summary>
    /// Opens the pack and every level in it; levels that are already open are left as they are.
    /// </summary>
    private void OpenLocation(int pack)
    {
        Progress.levels.Pack(pack).isOpen = true;

        for (int level = 1; level <= Game.LEVELS_IN_PACK; level++)
        {
            if (Progress.levels.Pack(pack).Level(level).isOpen == false)
            {
                Progress.levels.Pack(pack).Level(level).isOpen = true;
            }
        }
	
		switch (pack)
		{
			case 1:
				AnalyticsManager.LogEvent(EventCategory.premium_shop, EventAction.world1, Progress.levels.LastAvailableString);
			break;
				
			case 2:
				AnalyticsManager.LogEvent(EventCategory.premium_shop, EventAction.world2, Progress.levels.LastAvailableString);
			break;
			
			case 3:
				AnalyticsManager.LogEvent(EventCategory.premium_shop, EventAction.world3, Progress.levels.LastAvailableString);
			break;
			
			case 4:
				AnalyticsManager.LogEvent(EventCategory.premium_shop, EventAction.world4, Progress.levels.LastAvailableString);
			break;
		}		

        // The callback runs before the panel hides, so it fires while the panel is still active.
        onBuyLevelAct();
        OnButtonBuyCloseClick();

        Progress.review.atLeastOnePurchase = true;
    }
    
     private void OpenLocation()
    {
        AnalyticsManager.LogEvent(EventCategory.premium_shop, EventAction.unlock_all_levels, Progress.levels.LastAvailableString);
		
        // Packs 0 through 4 are all opened, along with each of their levels.
        for (int pack = 0; pack <= 4; pack++)
        {
	        Progress.levels.Pack(pack).isOpen = true;
	
	        for (int level = 1; level <= Game.LEVELS_IN_PACK; level++)
	        {
	            if (Progress.levels.Pack(pack).Level(level).isOpen == false)
	            {
	                Progress.levels.Pack(pack).Level(level).isOpen = true;
	            }
	        }
		}
        
        
        Audio.PlayAsync("shop_purchase");
        AdjustSpilWrapper.instance.OnInAppPurchace(0);
        onBuyLevelAct();
        OnButtonBuyCloseClick();

        Progress.review.atLeastOnePurchase = true;
    }
}
