/*
 * Shows a panel with two rewarded-video buttons, one for fuel and one for coins, each hidden
 * behind a countdown while its cooldown runs. Cooldown start times are kept as strings in
 * Progress.shop. Fuel is locked for RestorVideoTimeFuel minutes after every video, and coins are
 * locked for an hour after every third video. OnEnable rebuilds labels, buttons and timers from
 * that saved state, OnDisable stops the timers and listeners, and a successful video grants the
 * reward and refreshes the three resource panels.
 */
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class LevelsVideoNew : MonoBehaviour {

    public int FuelPrize = 5;
    public Button FuelBtn;
    public Button CoinsBtn;
    public Text FuelButText;
    public Text CoinsButText;
    public Text FuelTimerText;
    public Text CoinsTimerText;

    /// <summary>
    /// Time of the last accepted press; -1 lets the first press through the 0.2-second debounce.
    /// </summary>
    float lastPressTime = -1;
    
    private Coroutine _fuelTimer;
    private Coroutine _coinsTimer;

    const string timeFormat = "mm:ss";

    void OnEnable()
    {
        //Reset advert time state if new save
        if (Progress.shop.freeFuelAdvertTime == string.Empty)
        {
            // A missing timestamp is replaced with DateTime.MinValue so DateTime.Parse in the
            // timer methods always gets a parseable string. Times are kept in the invariant
            // culture, so a save still reads after the device's language or region changes.
            Progress.shop.freeFuelAdvertTime = DateTime.MinValue.ToString(CultureInfo.InvariantCulture);
        }
        if (Progress.shop.freeCoinsAdvertTime == string.Empty)
        {
            Progress.shop.freeCoinsAdvertTime = DateTime.MinValue.ToString(CultureInfo.InvariantCulture);
        }

        // The inspector value of FuelPrize holds only until this line; each enable reloads it from
        // PriceConfig.
        FuelPrize = PriceConfig.instance.energy.fuelPack1;
        
        FuelBtn.onClick.AddListener(PressFuel);
        CoinsBtn.onClick.AddListener(PressCoins);

        FuelButText.text = "+" + FuelPrize.ToString();
        CoinsButText.text = "+" + PriceConfig.instance.currency.coinsPack1.ToString();

        // Positive remaining seconds mean the cooldown is still running, so the button hides and a
        // countdown starts that shows it again at zero.
        if (GetTimeFuel() > 0)
        {
            FuelBtn.gameObject.SetActive(false);
            _fuelTimer = StartCoroutine(TimerFuelCorutine());
        }
        else
        {
            FuelBtn.gameObject.SetActive(true);
        }

        if (GetTimeCoins() > 0)
        {
            CoinsBtn.gameObject.SetActive(false);
            _coinsTimer = StartCoroutine(TimerCoinsCorutine());
        }
        else
        {
            CoinsBtn.gameObject.SetActive(true);
        }
        
        // When the coin counter is a multiple of 3, including 0, the coin button also hides and a
        // countdown runs, unless one already does; that coroutine shows it again once GetTimeCoins
        // reaches zero.
        if (Progress.shop.freeCoinsAdvertCounter % 3 == 0 && _coinsTimer == null)
        {
            CoinsBtn.gameObject.SetActive(false);
            _coinsTimer = StartCoroutine(TimerCoinsCorutine());
        }
        if (Progress.shop.freeFuelAdvertCounter % 3 == 0 && _fuelTimer == null)
        {
            FuelBtn.gameObject.SetActive(false);
            _fuelTimer = StartCoroutine(TimerFuelCorutine());
        }

        

        FuelButText.text = "+" + PriceConfig.instance.energy.fuelPack1;

        // The coin label follows the highest pack whose first level is open, the same rule
        // VideoAdsIsWatched uses to grant coins.
        if (Progress.levels.Pack(4).Level(1).isOpen)
        {
            CoinsButText.text = "+" + PriceConfig.instance.currency.loc4;
        }
        else if (Progress.levels.Pack(3).Level(1).isOpen)
        {
            CoinsButText.text = "+" + PriceConfig.instance.currency.loc3;
        }
        else if (Progress.levels.Pack(2).Level(1).isOpen)
        {
            CoinsButText.text = "+" + PriceConfig.instance.currency.loc2;
        }
        else
        {
            CoinsButText.text = "+" + PriceConfig.instance.currency.loc1;
        }

    }

    /// <summary>
    /// Re-runs the panel setup; calling OnDisable first stops both timers and removes the
    /// listeners, so OnEnable does not add duplicates.
    /// </summary>
    public void CheckState()
    {
        OnDisable();
        OnEnable();
    }

    void Update()
    {
        if (GameEnergyLogic.isEnergyFull || Progress.gameEnergy.isInfinite )
        {
            // The whole fuel group, the button's parent, hides while energy is full or infinite,
            // and this is checked every frame.
            FuelBtn.gameObject.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            FuelBtn.gameObject.transform.parent.gameObject.SetActive(true);
        }
    }

    IEnumerator TimerFuelCorutine()
    {
        while (true)
        {
            if (GetTimeFuel() <= 0)
            {
                FuelBtn.gameObject.SetActive(true);
                break;
            }

            // One tick is 100 ns, so seconds × 10,000,000 becomes a DateTime at that many seconds
            // past midnight; 199 seconds is shown as "03:19".
            FuelTimerText.text = new DateTime(GetTimeFuel()*TimeSpan.TicksPerSecond).ToString(timeFormat);

            // Waits about one second of scaled game time before recomputing, so the label
            // refreshes once per second.
            float t = 1f;
            while (t > 0)
            {
                t -= Time.deltaTime;
                yield return null;
            }
        }
    }

    private int GetTimeFuel()
    {
       // Remaining seconds are the cooldown minutes × 60, minus elapsed seconds, minus 1; with 5
       // minutes and 100 s elapsed this gives 300 - 100 - 1 = 199.
       return PriceConfig.instance.energy.RestorVideoTimeFuel*60 - (int)(DateTime.Now - DateTime.Parse(Progress.shop.freeFuelAdvertTime, CultureInfo.InvariantCulture)).TotalSeconds - 1;
    }

    IEnumerator TimerCoinsCorutine()
    {
        while (true)
        {
            if (GetTimeCoins() <= 0)
            {
                CoinsBtn.gameObject.SetActive(true);
                break;
            }
            
            CoinsTimerText.text = new DateTime(GetTimeCoins()*TimeSpan.TicksPerSecond).ToString(timeFormat);

            float t = 1f;
            while (t > 0)
            {
                t -= Time.deltaTime;
                yield return null;
            }
        }
    }

    private int GetTimeCoins()
    {
        // The coin cooldown is a fixed hour, so right after it starts the value is 3600 - 0 - 1 =
        // 3599, shown as "59:59".
        return 3600 - (int)(DateTime.Now - DateTime.Parse(Progress.shop.freeCoinsAdvertTime, CultureInfo.InvariantCulture)).TotalSeconds - 1;
    }

    void PressFuel()
    {
        ShowVideo(false);
    }

    void PressCoins()
    {
        ShowVideo(true);
    }

    void ShowVideo(bool isCoins)
    {
        // Presses less than 0.2 s of real time apart are dropped, so a double tap cannot request
        // two videos.
        if ((Time.realtimeSinceStartup - lastPressTime) < 0.2f)
        {
            return;
        }
        lastPressTime = Time.realtimeSinceStartup;
        // Only a successful view grants a reward; the second callback does nothing.
        AdvertWrapper.instance.ShowSpilVideo(true, "GetCoinsAndFuel", (success =>
        {
            if (success)
            {
                VideoAdsIsWatched(isCoins);    
            }
        }), () => { });
    }

    void VideoAdsIsWatched(bool isCoins)
    {
        Audio.ResumeBackgroundMusic();
        Audio.Resume();
        
        // The reward sound plays one frame later, on a coroutine run by Game.instance rather than
        // by this panel.
        Game.instance.StartCoroutine(IWaitAndPlay(isCoins));
        
        if (isCoins)
        {
            Progress.shop.freeCoinsAdvertCounter++;
            
            // Only every third coin video stamps the cooldown time and locks the button; the first
            // two return the button at once.
            if (Progress.shop.freeCoinsAdvertCounter % 3 == 0)
            {
                Progress.shop.freeCoinsAdvertTime = DateTime.Now.ToString(CultureInfo.InvariantCulture);
                CoinsBtn.gameObject.SetActive(false);
                _coinsTimer = StartCoroutine(TimerCoinsCorutine());
            }
            
            // Coins are granted for the highest pack whose first level is open: loc4, then loc3,
            // then loc2, otherwise loc1.
            if (Progress.levels.Pack(4).Level(1).isOpen)
            {
                Progress.shop.currency += PriceConfig.instance.currency.loc4;
            }
            else if (Progress.levels.Pack(3).Level(1).isOpen)
            {
                Progress.shop.currency += PriceConfig.instance.currency.loc3;
            }
            else if (Progress.levels.Pack(2).Level(1).isOpen)
            {
                Progress.shop.currency += PriceConfig.instance.currency.loc2;
            }
            else
            {
                Progress.shop.currency += PriceConfig.instance.currency.loc1;
            }
            
            SpilGames.Unity.Spil.OnWalletUpdate(PriceConfig.instance.currency.coinsPack1, "purchase_coins_pack_1");
        }
        else
        {
            // Every fuel video grants FuelPrize and restarts the cooldown from now.
            GameEnergyLogic.AddFuel(FuelPrize, "video");
            FuelBtn.gameObject.SetActive(false);
            Progress.shop.freeFuelAdvertTime = DateTime.Now.ToString(CultureInfo.InvariantCulture);
            _fuelTimer = StartCoroutine(TimerFuelCorutine());
        }

        // All three resource panels are refreshed so coin and fuel counts update wherever they are
        // shown.
        ResourcesPaneMV.RubyAndFuelAct.Invoke();
        ResourcesPanelMVForShop.RubyAndFuelAct.Invoke();
        ResourcesPanelMVForotherPanel.RubyAndFuelAct.Invoke();
    }
    
    
    private IEnumerator IWaitAndPlay(bool isCoins)
    {
        yield return null;
        
        if (isCoins)
        {
            Audio.PlayAsync("gui_shop_purchase_01_sn");
        }
        else
        {
            Audio.PlayAsync("fuel");
        }
    }

    void OnDisable()
    {
        // Stopping the stored coroutines keeps a disabled panel from running countdowns and
        // turning buttons back on.
        if (_fuelTimer != null)
        {
            StopCoroutine(_fuelTimer);
            _fuelTimer = null;
        }

        if (_coinsTimer != null)
        {
            StopCoroutine(_coinsTimer);
            _coinsTimer = null;
        }
        
        FuelBtn.onClick.RemoveAllListeners();
        CoinsBtn.onClick.RemoveAllListeners();
    }
}
