/*
 * Runs the special-offer popup, which shows whichever of two bundles Progress.shop.OffersNum
 * selects, along with its store price or a configured fallback. A buy goes through the in-app
 * manager, or through a debug modal when cheats are on. Both routes end in BuyOffers, which grants
 * the bundle, sets shared Progress flags and switches OffersNum to the other offer. Closing and
 * buying both finish in Hide, which deactivates the root after the hide animation.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Lorvizo.DebugModule;

public class SpecialOffersView : MonoBehaviour {

	public Animation ShowerAnim;
	public GameObject ObjGlob;
	public Text BuyPrice;
	public Button BuyBtn;
	public Button CloseBtn;
	public GameObject Icon1;
	public GameObject Icon2;
	public GameObject Caption1;
	public GameObject Caption2;

	/// <summary>
	/// Listeners added here are removed in OnDisable; without that, each re-enable would add
	/// another handler and one click would start several purchases.
	/// </summary>
	void OnEnable() {
		BuyBtn.onClick.AddListener (BuyPress);
		CloseBtn.onClick.AddListener (ClosePress);
		Show ();
	}

	/// <summary>
	/// All icons and captions are hidden first so only the current offer's pair stays visible; any
	/// OffersNum other than 1 shows offer 2.
	/// </summary>
	public void Show() {
		ObjGlob.SetActive(true);
		Icon1.SetActive(false);
		Icon2.SetActive(false);
		Caption1.SetActive(false);
		Caption2.SetActive(false);
		if (Progress.shop.OffersNum == 1)
		{
			Icon1.SetActive(true);
			Caption1.SetActive(true);
			BuyPrice.text = Lorvizo.InAppPurchases.InAppManager.instance.GetPrice(Lorvizo.InAppPurchases.Purchase.Offers1);
			// An empty store price falls back to the configured text for this offer.
			if (string.IsNullOrEmpty(BuyPrice.text)) BuyPrice.text = PriceConfig.instance.offers.Offer1;		
		} else
		{
			Icon2.SetActive(true);
			Caption2.SetActive(true);
			BuyPrice.text = Lorvizo.InAppPurchases.InAppManager.instance.GetPrice(Lorvizo.InAppPurchases.Purchase.Offers2);
			if (string.IsNullOrEmpty(BuyPrice.text)) BuyPrice.text = PriceConfig.instance.offers.Offer2;		
		}
		ShowerAnim.Play("shop_show");
		Audio.PlayAsync ("gui_screen_on");
	}
	
	/// <summary>
	/// With cheats on, confirming the modal grants the bundle with no store purchase; otherwise
	/// BuyOffers is passed to the in-app manager as the purchase callback.
	/// </summary>
	void BuyPress() {
		if (DebugFacade.CheatsEnabled) {
			ModalWindow.instance.Show ("Debug buy location",
				new ButtonInfo ("Buy", () => {
					BuyOffers ();
			}));
		} else {
			// Only OffersNum 2 maps to Offers2 and any other value buys Offers1, whereas Show
			// displays offer 2 for anything but 1.
			Lorvizo.InAppPurchases.Purchase p = Lorvizo.InAppPurchases.Purchase.Offers1;
			if (Progress.shop.OffersNum == 2)
			{
				p = Lorvizo.InAppPurchases.Purchase.Offers2;
			}
			Lorvizo.InAppPurchases.InAppManager.instance.Purchase(p, BuyOffers);
		}
	}

	/// <summary>
	/// Reads OffersNum again rather than taking it from the buy press, so the value must not change
	/// between the press and this callback.
	/// </summary>
	private void BuyOffers()
	{
		Audio.PlayAsync ("shop_purchase");
		// Offer 1 sets Gun5 and Bomb8 to upgrade level 3, gives infinite energy and coinsPack5
		// coins, reports the wallet change and refreshes the resource panel and shop marker.
		if (Progress.shop.OffersNum == 1 )
		{
			Progress.shop.carData.Guns["Gun5"].IsBought = true;
			Progress.shop.carData.Guns["Gun5"].LevelOfUpgrade = 3;
			Progress.shop.carData.Bombs["Bomb8"].IsBought = true;
			Progress.shop.carData.Bombs["Bomb8"].LevelOfUpgrade = 3;
			Progress.gameEnergy.isInfinite = true;
			Progress.shop.currency += PriceConfig.instance.currency.coinsPack5;
            SpilGames.Unity.Spil.OnWalletUpdate(PriceConfig.instance.currency.coinsPack5, "purchase_coins_pack_5", 0);
            ResourcesPaneMV.RubyAndFuelAct.Invoke();
			ShopButton.RefreshMarkerAct.Invoke();
			Progress.shop.Offers1Buyed = true;
            AnalyticsManager.LogEvent(EventCategory.premium_shop, EventAction.so1, Progress.levels.LastAvailableString);
        } else
		{

			// Offer 2 indexes cars 3 and 4 directly, so the car list needs at least five entries,
			// each with four slots.
			Progress.shop.carData.Cars.list[3].IsBought = true;
			Progress.shop.carData.Cars.list[3].maximumSlots = 4;
			Progress.shop.carData.Cars.list[3].armorLevel = 3;
			Progress.shop.carData.Cars.list[3].turboLevel = 3;
			Progress.shop.carData.Cars.list[3].engineLevel = 3;
			Progress.shop.carData.Cars.list[3].Slots[0].IsBought = true;
			Progress.shop.carData.Cars.list[3].Slots[1].IsBought = true;
			Progress.shop.carData.Cars.list[3].Slots[2].IsBought = true;
			Progress.shop.carData.Cars.list[3].Slots[3].IsBought = true;

			Progress.shop.carData.Cars.list[4].IsBought = true;
			Progress.shop.carData.Cars.list[4].maximumSlots = 4;
			Progress.shop.carData.Cars.list[4].armorLevel = 3;
			Progress.shop.carData.Cars.list[4].turboLevel = 3;
			Progress.shop.carData.Cars.list[4].engineLevel = 3;
			Progress.shop.carData.Cars.list[4].Slots[0].IsBought = true;
			Progress.shop.carData.Cars.list[4].Slots[1].IsBought = true;
			Progress.shop.carData.Cars.list[4].Slots[2].IsBought = true;
			Progress.shop.carData.Cars.list[4].Slots[3].IsBought = true;

			Progress.gameEnergy.isInfinite = true;
			AnalyticsManager.LogEvent(EventCategory.premium_shop, EventAction.so2, Progress.levels.LastAvailableString);
            Progress.shop.Offers2Buyed = true;
		}
		Progress.review.atLeastOnePurchase = true;
		// Once both offers are bought the popup just closes; otherwise the advert switches to the
		// other offer and records the time of the switch.
		if (Progress.shop.Offers1Buyed && Progress.shop.Offers2Buyed)
		{
			Hide();
		}
		else
		{
			if (Progress.shop.OffersNum == 1)
			{
				Progress.shop.OffersNum = 2;
				// Stored as local-time text from DateTime.ToString, so whatever parses it must use
				// the same culture format.
				Progress.shop.OffersAdvertTime = System.DateTime.Now.ToString();
			} else
			{
				Progress.shop.OffersNum = 1;
				Progress.shop.OffersAdvertTime = System.DateTime.Now.ToString();
			}
			Hide ();
		}
	}

	void ClosePress() {
		Hide ();
	}

	/// <summary>
	/// Also runs after a purchase; the root stays active for one second so the hide animation can
	/// play.
	/// </summary>
	void Hide() {
		Audio.PlayAsync ("gui_screen_on");
		ShowerAnim.Play ("shop_hide");
		StartCoroutine (DelayHide ());
	}

	IEnumerator DelayHide() {
		yield return new WaitForSeconds(1.0f);
		ObjGlob.SetActive (false);
	}

	/// <summary>
	/// RemoveAllListeners also clears any other handlers that were added to these buttons at
	/// runtime.
	/// </summary>
	void OnDisable() {
		BuyBtn.onClick.RemoveAllListeners ();
		CloseBtn.onClick.RemoveAllListeners ();
	}

}
