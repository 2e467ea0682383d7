/*
 * Runs the garage screen: it keeps a row of car transporters in step with the paging scroller,
 * opens and closes the side panes with animations and camera parallax, and drops the selected car
 * in by teleport once the preloader finishes. The selected car lives in
 * Progress.shop.carData.CurrentCar. The transporter array follows the same order as the car list,
 * so scroll ends, pane refreshes and slot toggles all reach the current transporter through that
 * shared index. OnEnable passes this view to LabModel through Init, wires buttons and events, and
 * defers the first layout by one frame. OnDisable unhooks those events and falls back to a bought
 * car.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class LabView : MonoBehaviour
{
	public static bool FromGame = false;
    /// <summary>
    /// These static hooks start as empty delegates, so they can be invoked before anything
    /// subscribes; OnEnable adds this view's handlers and OnDisable removes them.
    /// </summary>
    public static System.Action<bool> OnNotEnoughtMoneyAct = delegate { };
    public static System.Action RubyAndFuelAct = delegate { };
    public static System.Action OnClickAct = delegate { };
    public static System.Action OnCarBoughtAct = delegate { };

    public LabModel model;
    public TutorialLab tutorial;
    public GameObject panelBuyCar;
    public GadgetCraftWindow gadgetCraftWindow;
    public SkinUpgradePanel upgradesPanel;
    public ShopCarScroller shopScroller;
    public BulletInShop bulletInShop;
    public GameObject paneUpgrades;
    public GameObject paneBombs;
    public GameObject paneGuns;
    public GameObject paneGadgets;
    public Button buttonUpgrades;
    public Button buttonBombs;
    public Button buttonGuns;
    public Button buttonGadgets;
    public Button buttonBack;
    public ShopParallax parallax;
	public Transform carCamera;
	
    public Animation animLeftPane;
    public Animation animRightPane;
    public Animation animBottomPane;
    public Animation animButtonUpgrades;
    public Animation animButtonBombs;
    public Animation animButtonGuns;
    public Animation animButtonGadgets;
    public Animation animButtonBack;

    /// <summary>
    /// Clip names that the pane and button Animation components must contain, because Play looks
    /// clips up by these exact strings.
    /// </summary>
    private const string BOTTOM_SHOW = "bottomPane_show";
    private const string BOTTOM_HIDE = "bottomPane_hide";
    private const string LEFT_SHOW = "leftPane_show";
    private const string LEFT_HIDE = "leftPane_hide";
    private const string RIGHT_SHOW = "rightPane_show";
    private const string RIGHT_HIDE = "rightPane_hide";
    private const string BUTTON_PUSH = "button_push";
    private const string BUTTON_POP = "button_pushOff";

    /// <summary>
    /// True only while MoveCars runs; it feeds IsPlaying.
    /// </summary>
    private bool isCarsMoving;
    private bool isPlaying;
    /// <summary>
    /// These flags let ShowLeftPane and ShowRightPane ignore calls that would not change a pane's
    /// state.
    /// </summary>
    public bool isLeftPaneOpen = false;
    public bool isRightPaneOpen = false;

    /// <summary>
    /// Tab selection flags that SetupButtons and ClearAllButtons read to choose push or pop clips;
    /// nothing in this class assigns them.
    /// </summary>
    public bool IsGadgetsActive = false;
    public bool IsUpgradesActive = false;
    public bool IsBombsActive = false;
    public bool IsGunsActive = false;

    /// <summary>
    /// Reads as busy while anything on screen is still moving: the flag set by callers, a tab
    /// button clip, the side cars sliding, or the first-car teleport. The setter changes only the
    /// caller flag, so it cannot clear the other sources.
    /// </summary>
    public bool IsPlaying
    {
        get
        {
			return isPlaying || IsAnyAnimationPlaying() || isCarsMoving || teleportingFirstCar;
        }
        set
        {
            isPlaying = value;
        }
    }

    /// <summary>
    /// Index of the selected car in the car list. IndexOf returns -1 when the car is absent, so the
    /// selected car must be in the list for transporter to index the array.
    /// </summary>
    public int currentTransporter
    {
        get
        {
            return Progress.shop.carData.Cars.list.IndexOf(Progress.shop.carData.CurrentCar);
        }
    }

    /// <summary>
    /// Transporter of the selected car; transporters must be ordered exactly like the car list.
    /// </summary>
    public LabTransporter transporter
    {
        get
        {
            return transporters[currentTransporter];
        }
    }
    public LabTransporter[] transporters;
    /// <summary>
    /// Total distance the side cars are pushed apart when spreading, covered over TimeToMoveCars
    /// seconds.
    /// </summary>
    public float MoveCarDistance;

    /// <summary>
    /// Side cars sit at minScale and the centred car at maxScale; ScaleCars and WaitOneFrame move
    /// cars between these two values.
    /// </summary>
    public float minScale = 0.75f;
    public float maxScale = 1f;

    /// <summary>
    /// Starts true, and GatherCars acts only when the requested state differs from it.
    /// </summary>
    private bool carsGathered = true;
	
    public float TimeToMoveCars = 1f;
	
    
	/// <summary>
	/// True for the whole of TeleportFirstCar, which keeps IsPlaying true.
	/// </summary>
	public bool teleportingFirstCar = false;

    /// <summary>
    /// Called when the scroller settles on a page. The page's car becomes current first, because
    /// transporter is looked up through the current car; then both panels rebuild for that page and
    /// the new transporter shows its slots and light column. The second argument is ignored and
    /// only matches the scroller event.
    /// </summary>
    private void OnEndScrollAction(int page, int trash = 0)
    {
        Progress.shop.carData.CurrentCar = Progress.shop.carData.Cars.list[page];
		
        upgradesPanel.RefreshContainers(page);
        gadgetCraftWindow.RefreshContainers(page);
        transporter.ShowAllSlots(true);
        transporter.lightColumn.SetActive(true);
    }

	private bool quitPressed = false;

    /// <summary>
    /// Runs before the current car changes, so the slots and light column hidden here belong to the
    /// car being left; the scale tween targets pageTo.
    /// </summary>
    private void OnBeginScrollAction(int pageFrom, int pageTo)
    {
        transporter.ShowAllSlots(false);
        transporter.lightColumn.SetActive(false);
        StartCoroutine(ScaleCars(pageFrom, pageTo));
    }

    /// <summary>
    /// Grows the target car from minScale to maxScale and shrinks its direct neighbours the other
    /// way, using dt counting down from 1 to 0 as the blend.
    /// </summary>
    private IEnumerator ScaleCars(int pageFrom, int pageTo)
    {
        int currentcar = pageTo;
        int[] otherCars = new int[2];

        // Neighbour indices for pages 0 to 4, where -1 means none. For example, pageTo 2 gives 1
        // and 3, pageTo 0 gives only 1, pageTo 4 gives only 3, and any other page gives no
        // neighbours, so only the target is scaled.
        otherCars[0] = currentcar == 0 ? -1 : currentcar == 1 ? 0 : currentcar == 2 ? 1 : currentcar == 3 ? 2 : currentcar == 4 ? 3 : -1;
        otherCars[1] = currentcar == 0 ? 1 : currentcar == 1 ? 2 : currentcar == 2 ? 3 : currentcar == 3 ? 4 : -1;

        System.Collections.Generic.List<int> cars = new System.Collections.Generic.List<int>();

        if (otherCars[0] != -1)
            cars.Add(otherCars[0]);
        if (otherCars[1] != -1)
            cars.Add(otherCars[1]);

        float dt = 1;
        float newScrollSpeed = shopScroller.ScrollToPageSpeed;
        float startOriginal = minScale;
        float startSide = maxScale;

        float endOriginal = maxScale;
        float endSide = minScale;

        while (dt > 0)
        {
            foreach (int i in cars)
            {
                // At dt 1 the side cars are at maxScale and the target is at minScale; at dt 0.5,
                // with the default scales, all of them are at 0.875.
                float scale = Mathf.Lerp(startSide, endSide, 1 - dt);
                transporters[i].transform.localScale = new Vector3(scale, scale, 1f);
            }
            float scaleCar = Mathf.Lerp(startOriginal, endOriginal, 1 - dt);
            
            transporters[currentcar].transform.localScale = new Vector3(scaleCar, scaleCar, 1f);
            yield return null;


            // Speed grows by 10% per frame while dt is above 0.5 and drops to 83% per frame after
            // that, easing in and then out; unscaled time keeps the tween running even when
            // timeScale is 0.
            dt -= Time.unscaledDeltaTime * newScrollSpeed;
            if (dt > .5f)
                newScrollSpeed *= 1.1f;
            else
                newScrollSpeed *= 0.83f;

            // If the slowdown drags speed below 0.005, it is reset to the scroller speed so dt
            // still reaches 0 and the loop ends.
            if (newScrollSpeed < 0.005f)
                newScrollSpeed = shopScroller.ScrollToPageSpeed;
        }
    }

    private void Awake()
    {
        // The preloader chain ends in TeleportFirstCar, so the car drop is started here, once per
        // object lifetime.
        StartCoroutine(Prealoader());
        bulletInShop.StopAnim();
    }

    /// <summary>
    /// Moves the neighbours of the selected car only on a state change: true pulls them to fixed
    /// slots, and false pushes them outward by MoveCarDistance.
    /// </summary>
    public void GatherCars(bool enable)
    {
        // The first half returns when the cars are already gathered and gathering is asked again;
        // the second returns when they are already spread and spreading is asked again.
        if (carsGathered && enable != false || !carsGathered && !enable)
            return;
        carsGathered = enable;
        StartCoroutine(MoveCars(enable));
    }

    private IEnumerator MoveCars(bool enable)
    {
        isCarsMoving = true;

        int currentCar = Progress.shop.carData.Cars.list.IndexOf(Progress.shop.carData.CurrentCar);

        // Neighbours of the selected car: none on the left for index 0 and none on the right for
        // index 4.
        LabTransporter carLeft = currentCar == 0 ? null : transporters[currentCar - 1];
        LabTransporter carRight = currentCar == 4 ? null : transporters[currentCar + 1];

        Vector3 leftOriginalPos = carLeft == null ? Vector3.zero : carLeft.transform.localPosition;
        Vector3 rightOriginalPos = carRight == null ? Vector3.zero : carRight.transform.localPosition;
        // Fixed gather positions per index; for example, current car 2 puts its left neighbour at
        // x -250 and its right neighbour at x 750.
        Vector3 endPosLeft = new Vector3(currentCar == 1 ? -750 : currentCar == 2 ? -250 : currentCar == 3 ? 250 : currentCar == 4 ? 750 : 0, 0, 0);
        Vector3 endPosRight = new Vector3(currentCar == 0 ? -250 : currentCar == 1 ? 250 : currentCar == 2 ? 750 : currentCar == 3 ? 1250 : 0, 0, 0);
        float time = 0;
        // Speed in units per second: with MoveCarDistance 500 and TimeToMoveCars 1, each side
        // moves about 500 units over one second.
        float stepOriginal = MoveCarDistance / TimeToMoveCars;
        while (time < 1f)
        {
            time += Time.deltaTime / TimeToMoveCars;

            Vector3 step = new Vector3(stepOriginal * Time.deltaTime, 0f, 0f);
            // Spreading adds world-space steps to wherever the cars already are, moving the left
            // car toward -x and the right car toward +x.
            if(!enable)
            {
                if (carLeft != null)
                    carLeft.transform.position += step * (!enable ? -1 : 1);
                if (carRight != null)
                    carRight.transform.position += step * (!enable ? 1 : -1);
            }
            else
            {
                // Gathering lerps the local positions from where they started to the fixed slots,
                // arriving as time reaches 1.
                if (carLeft != null)
                    carLeft.transform.localPosition = Vector3.Lerp(leftOriginalPos, endPosLeft, time);
                if (carRight != null)
                    carRight.transform.localPosition = Vector3.Lerp(rightOriginalPos, endPosRight, time);
            }
            yield return 0;
        }

        isCarsMoving = false;
    }

    public void ShowBuyCarPanel()
    {
        panelBuyCar.SetActive(true);
    }

    public void ShowBottomPane(bool enable)
    {
        // Only chooses the hide or show clip; no state is kept, so repeated calls replay the clip.
        animBottomPane.Play(!enable ? BOTTOM_HIDE : BOTTOM_SHOW);
    }
	// control parallax movement after open/closing any pane on left side
    public void ShowLeftPane(bool enable, System.Action callback = null)
    {
        // Ignoring unchanged requests avoids replaying the clip and sound, since every right-side
        // open also asks the left pane to close.
        if (enable == isLeftPaneOpen)
            return;
		isLeftPaneOpen = enable;
        Audio.PlayAsync("gui_screen_on");
		
        if(enable)
        {
			// While a pane is open, the car scroller is locked so the car under the pane stays
			// put; the parallax gets +1 for the left pane and -1 for the right pane.
			shopScroller.MakeInteractable(false);
			parallax.Move(1f);
			
			animLeftPane.Play(!enable ? LEFT_HIDE : LEFT_SHOW);
        }
        else
        {
            shopScroller.MakeInteractable(true);
            // The gadgets pane is deactivated only after the hide clip ends, so its contents stay
            // visible while it slides out.
            StartCoroutine(HideFullPanelLeft());
        }
        		
    }

// control parallax movement after open/closing any pane on right side
    public void ShowRightPane(bool enable, System.Action callback = null)
    {
		// When a right pane is already open, this returns early, and the content swap is animated
		// by SwitchWindows instead.
		if (enable == isRightPaneOpen)
			return;
		isRightPaneOpen = enable;
        Audio.PlayAsync("gui_screen_on");
		
        if(enable)
		{
			shopScroller.MakeInteractable(false);
			parallax.Move(-1f);
			
			animRightPane.Play(!enable ? RIGHT_HIDE : RIGHT_SHOW);
		}
		else
		{   
			shopScroller.MakeInteractable(true);
			parallax.Move(0f);
			// After the hide clip, HideFullPanelRight deactivates the upgrades, bombs and guns
			// panes.
			StartCoroutine(HideFullPanelRight());
        }
    }

    private void PlayAnim(Animation anim, string clipName, System.Action callback)
    {
        StartCoroutine(PlayAnimCoroutine(anim, clipName, callback));
    }

    /// <summary>
    /// Polls isPlaying each frame and invokes the callback, if there is one, only after the clip
    /// stops.
    /// </summary>
    private IEnumerator PlayAnimCoroutine(Animation anim, string clipName, System.Action callback)
    {
        anim.Play(clipName);

        while (anim.isPlaying)
            yield return 0;

        if (callback != null)
            callback();
    }
	// upgrade panel ( right side pane ) show/hide
    public void ShowUpgradesPane(bool enable = true)
    {
        // With a right-side pane already showing, the swap runs through SwitchWindows. For
        // example, if bombs are open and upgrades is clicked: hide clip, bombs off, upgrades on,
        // show clip; ShowRightPane(true) then returns early because that pane is already open.
        if (enable && (paneUpgrades.activeSelf || paneBombs.activeSelf || paneGuns.activeSelf))
            StartCoroutine(SwitchWindows(() =>
            {
                ClearLeftPanels();
                paneUpgrades.SetActive(enable);
            }));
        else
        {
            // Closing does not deactivate anything here; HideFullPanelRight does that after the
            // hide clip.
            if (enable)
                paneUpgrades.SetActive(enable);
        }

        // Only one side can be open, so the left pane is always asked to close.
        ShowLeftPane(false);
        ShowRightPane(enable);
    }

    /// <summary>
    /// Same flow as ShowUpgradesPane, applied to the bombs pane.
    /// </summary>
    public void ShowBombsPane(bool enable = true)
    {
        if (enable && (paneUpgrades.activeSelf || paneBombs.activeSelf || paneGuns.activeSelf))
            StartCoroutine(SwitchWindows(() =>
            {
                ClearLeftPanels();
                paneBombs.SetActive(enable);
            }));
        else
        {
            if (enable)
                paneBombs.SetActive(enable);
        }

        ShowLeftPane(false);
        ShowRightPane(enable);
    }

    /// <summary>
    /// Same flow as ShowUpgradesPane, applied to the guns pane.
    /// </summary>
    public void ShowGunsPane(bool enable = true)
    {
        if (enable && (paneUpgrades.activeSelf || paneBombs.activeSelf || paneGuns.activeSelf))
            StartCoroutine(SwitchWindows(() =>
            {
                ClearLeftPanels();
                paneGuns.SetActive(enable);
            }));
        else
        {
            if (enable)
                paneGuns.SetActive(enable);
        }

        ShowLeftPane(false);
        ShowRightPane(enable);
    }

    /// <summary>
    /// Gadgets live on the left pane, so the right pane is closed first and then the left pane
    /// opens or closes.
    /// </summary>
    public void ShowGadgetsPane(bool enable = true)
    {
		if (!enable && paneGadgets.activeSelf) { // close pane
			parallax.Move(0f); // move camera back to shop's state
		}
        ShowRightPane(false);
		if (enable) { // open pane
			paneGadgets.SetActive(enable);
		}
        ShowLeftPane(enable);
    }

    /// <summary>
    /// Deactivates the three right-side content panes and stops the bullet animation.
    /// </summary>
    private void ClearLeftPanels()
    {
        bulletInShop.StopAnim();
        paneGuns.SetActive(false);
        paneBombs.SetActive(false);
        paneUpgrades.SetActive(false);
    }

    /// <summary>
    /// Plays the sound itself, because ShowRightPane returns before its own sound when the pane is
    /// already open; action runs between the hide and show clips.
    /// </summary>
    private IEnumerator SwitchWindows(System.Action action)
    {
		Audio.PlayAsync("gui_screen_on");
        animRightPane.Play(RIGHT_HIDE);

        while (animRightPane.isPlaying)
            yield return 0;

        action();

        animRightPane.Play(RIGHT_SHOW);
    }

    /// <summary>
    /// Waits for the hide clip, so the content is cleared only once it is off screen.
    /// </summary>
    private IEnumerator HideFullPanelRight()
    {
        animRightPane.Play(RIGHT_HIDE);

        while (animRightPane.isPlaying)
            yield return 0;

        ClearLeftPanels();
    }

    private IEnumerator HideFullPanelLeft()
    {
        animLeftPane.Play(LEFT_HIDE);

        while (animLeftPane.isPlaying)
            yield return 0;

        paneGadgets.SetActive(false);
    }

    private void ClearRightPanels()
    {
    }

    public void ClearAllPanels()
    {
    }

    /// <summary>
    /// enable true plays the push clip, and false plays the pop clip.
    /// </summary>
    private void PlayButtonAnim(Animation anim, bool enable)
    {
        anim.Play(!enable ? BUTTON_POP : BUTTON_PUSH);
    }

    /// <summary>
    /// Only the four tab buttons count here; pane and back button clips do not affect IsPlaying.
    /// </summary>
    public bool IsAnyAnimationPlaying()
    {
         return animButtonGadgets.isPlaying || animButtonUpgrades.isPlaying || animButtonBombs.isPlaying || animButtonGuns.isPlaying;
    }
    
	/// <summary>
	/// Pops every tab button whose flag is set. The argument is always false inside each if, so
	/// only the pop clip plays, and the flags are left unchanged.
	/// </summary>
	public void ClearAllButtons()
    {
        if (IsGadgetsActive)
            PlayButtonAnim(animButtonGadgets, !IsGadgetsActive);

        if (IsUpgradesActive)
            PlayButtonAnim(animButtonUpgrades, !IsUpgradesActive);

        if (IsBombsActive)
            PlayButtonAnim(animButtonBombs, !IsBombsActive);

        if (IsGunsActive)
            PlayButtonAnim(animButtonGuns, !IsGunsActive);
    }

    /// <summary>
    /// For each selected button, plays push if its flag is set and pop otherwise, so the flags must
    /// already hold the new state.
    /// </summary>
    public void SetupButtons(bool gadgets, bool upgrades, bool bombs, bool guns)
    {
        if (gadgets)
            PlayButtonAnim(animButtonGadgets, IsGadgetsActive);

        if (upgrades)
            PlayButtonAnim(animButtonUpgrades, IsUpgradesActive);

        if (bombs)
            PlayButtonAnim(animButtonBombs, IsBombsActive);

        if (guns)
            PlayButtonAnim(animButtonGuns, IsGunsActive);
    }
    /// <summary>
    /// Loads the preloader scene additively and waits one frame so its object exists for
    /// GameObject.Find; it then keeps the preloader up for about three seconds before the teleport
    /// starts and the preloader is hidden.
    /// </summary>
    private IEnumerator Prealoader()
	{
        // chekPreloader is false while the scene loads and becomes true once the preloader has
        // been found.
        Progress.shop.chekPreloader = false;
        Game.LoadLevelAdditive("Preloader");
		yield return 0;
        PreloaderCanvas preloader = GameObject.Find("Preloader").GetComponent<PreloaderCanvas>();
        preloader.MakeNotLevelPreload();
        Progress.shop.chekPreloader = true;
		float timeNeeded = 3f;
		float time = 0f;
		// time gains deltaTime/3 per frame, so this loop lasts about 3 seconds of scaled time.
		while (time < 1f)
		{
			time += Time.deltaTime/ timeNeeded;
			
			yield return 0;
		}
		yield return 0;
        StartCoroutine(TeleportFirstCar());
        preloader.gameObject.SetActive(false);
	}
    private void OnEnable()
    {
		Input.multiTouchEnabled = false;
		Game.currentState = Game.gameState.Shop;
        model.Init(this);
        AttachEvents();
		// Panes restart from their sampled first frames on every enable, so the open flags are
		// reset to match.
		isLeftPaneOpen = false;
		isRightPaneOpen = false;
        IsPlaying = false;
        LabView.OnNotEnoughtMoneyAct += OnNotEnoughtMoney;
		LabView.RubyAndFuelAct += RubyAndFuel;
		LabView.OnClickAct += OnClick;
        RubyAndFuel();
        OnCarBoughtAct += OnCarBought;
		QuitGame.OnQuitAction += OnQuit;
        // Poses the panes and the back button at the first frame of these clips without playing
        // them.
        SampleAnim(animLeftPane, LEFT_SHOW);
        SampleAnim(animRightPane, RIGHT_SHOW);
        SampleAnim(animButtonBack, BUTTON_PUSH);
        
        shopScroller.OnBeginScroll += OnBeginScrollAction;
        shopScroller.OnEndScroll += OnEndScrollAction;
		quitPressed = false;
        StartCoroutine(WaitOneFrame());
    }

    void OnCarBought()
    {
        gadgetCraftWindow.RefreshContainers();
    }

    /// <summary>
    /// After a frame, snaps the scroller to the selected car and calls OnEndScrollAction directly,
    /// so the slots, light column and panels match that car.
    /// </summary>
    private IEnumerator WaitOneFrame()
    {
        yield return 0;
		
        shopScroller.ForceScrollToPage(Progress.shop.carData.Cars.list.IndexOf(Progress.shop.carData.CurrentCar));
        OnEndScrollAction(Progress.shop.carData.Cars.list.IndexOf(Progress.shop.carData.CurrentCar), 0);
        panelBuyCar.SetActive(false);
        // All cars start at minScale and the selected car at maxScale, which is where ScaleCars
        // leaves them.
        System.Array.ForEach(transporters, t => t.transform.localScale = new Vector3(minScale, minScale, 0f));
        transporter.transform.localScale = new Vector3(maxScale, maxScale, 0f);
    }

    /// <summary>
    /// Lifts the selected car 5 units, shows the teleport effect, then lowers the car back over one
    /// second; the scroller is disabled meanwhile so the selected car cannot change mid-drop.
    /// </summary>
    private IEnumerator TeleportFirstCar()
    {
		teleportingFirstCar = true;
        shopScroller.enabled = false;

        var car = transporter.car;
        var endPosition = car.transform.position;
        car.transform.position += Vector3.up * 5f;
        var startPosition = car.transform.position;

        yield return new WaitForSeconds(0.1f);

        transporter.teleport.SetActive(true);
        Audio.PlayAsync("portal-finish");

        yield return new WaitForSeconds(0.5f);

        float timeNeeded = 1f;
        float time = 0f;
        while (time < 1f)
        {
            time += Time.deltaTime / timeNeeded;
            car.transform.position = Vector3.Lerp(startPosition, endPosition, time);

            yield return 0;
        }
        shopScroller.enabled = true;
		teleportingFirstCar = false;
        // When the tutorial flag is set, the tutorial starts and a tutorial-complete event is sent
        // to both Spil and Adjust.
        if (Progress.shop.tutorialLab)
        {
            tutorial.startTutorials();
            SpilGames.Unity.Spil.Instance.TrackTutorialCompleteEvent();
            AdjustSpilWrapper.TrackTutorialComplete();
        }
    }

    /// <summary>
    /// Play selects the clip, setting time to 0 and calling Sample applies its first frame, and
    /// Stop halts it, leaving the object posed without animating.
    /// </summary>
    private void SampleAnim(Animation anim, string name)
    {
        anim.Play(name);
        anim[name].time = 0;
        anim.Sample();
        anim.Stop();
    }

    private void RubyAndFuel()
    {
        ResourcesPaneMV.RubyAndFuelAct();
    }

    private void OnNotEnoughtMoney(bool money = true)
    {
        ResourcesPaneMV.NotEnoughMoney(money);
    }

    /// <summary>
    /// A quit request acts like pressing the back button, unless the shop window or the slot
    /// machine is open.
    /// </summary>
    private void OnQuit()
    {
		if (!ShopWindowView.IsOpened && ! SlotMachineCameraController.IsOpened)
		{
			quitPressed = true;
			buttonBack.onClick.Invoke();
		}
    }

    /// <summary>
    /// Any OnClickAct invocation hides the current transporter's clear slots if they are showing.
    /// </summary>
    private void OnClick()
    {
        if (transporter.IsClearSlotActive)
            transporter.HideClearSlots();
    }

    /// <summary>
    /// Leaving with an unbought car selected switches to the last bought car in list order and
    /// saves; Last throws if no car is bought, so at least one must be.
    /// </summary>
    private void OnDisable()
    {
		Input.multiTouchEnabled = true;
        if (!Progress.shop.carData.CurrentCar.IsBought)
        {
            Progress.shop.carData.CurrentCar = Progress.shop.carData.Cars.list.Last(c => c.IsBought);
            Progress.Save();
        }

        // Every static and scroller subscription made in OnEnable is removed here.
        RemoveEvents();
		QuitGame.OnQuitAction -= OnQuit;
		LabView.OnClickAct -= OnClick;
        LabView.OnNotEnoughtMoneyAct -= OnNotEnoughtMoney;
        LabView.RubyAndFuelAct -= RubyAndFuel;
        OnCarBoughtAct -= OnCarBought;
        shopScroller.OnBeginScroll -= OnBeginScrollAction;
        shopScroller.OnEndScroll -= OnEndScrollAction;

        
    }

    /// <summary>
    /// The back button goes straight to the model, while the tab buttons go through wrappers that
    /// also notify the tutorial.
    /// </summary>
    void AttachEvents()
    {
        buttonUpgrades.onClick.AddListener(OnButtonUpgradesClick);
        buttonGadgets.onClick.AddListener(OnButtonGadgetsClick);
        buttonBombs.onClick.AddListener(OnButtonBombsClick);
        buttonGuns.onClick.AddListener(OnButtonGunsClick);
        buttonBack.onClick.AddListener(model.OnButtonBackClick);
    }

    void OnButtonUpgradesClick()
    {
        model.OnButtonUpgradesClick();
        tutorial.PlayUpg();
    }
    void OnButtonGadgetsClick()
    {
        model.OnButtonGadgetsClick();
        tutorial.PlayGadget();
    }
    void OnButtonBombsClick()
    {
        model.OnButtonBombsClick();
        tutorial.PlayBomb();
    }
    void OnButtonGunsClick()
    {
        model.OnButtonGunsClick();
        tutorial.PlayGuns();
    }

    void RemoveEvents()
    {
        buttonUpgrades.onClick.RemoveAllListeners();
        buttonGadgets.onClick.RemoveAllListeners();
        buttonBombs.onClick.RemoveAllListeners();
        buttonGuns.onClick.RemoveAllListeners();
        buttonBack.onClick.RemoveAllListeners();
    }

    IEnumerator PlayAnimation(Animation anim, string clipName)
    {
        anim.Play(clipName);
        while (anim.isPlaying)
            yield return 0;
    }
    
    /// <summary>
    /// Forwards to the transporter of the currently selected car.
    /// </summary>
    public void OnGadgetEquiped(string gadgetName, bool enable)
    {
        transporter.OnGadgetEquiped(gadgetName, enable);
    }

    /// <summary>
    /// Closes each open pane through the same model handler its tab button uses, then waits 0.1
    /// seconds.
    /// </summary>
    public IEnumerator HideAllPanelsBeforeClose()
    {
		if(paneGuns.activeSelf)
            model.OnButtonGunsClick();
		if (paneBombs.activeSelf)
            model.OnButtonBombsClick();
		if (paneUpgrades.activeSelf)
            model.OnButtonUpgradesClick();
		if (paneGadgets.activeSelf)
            model.OnButtonGadgetsClick();
        
        yield return new WaitForSeconds(0.1f);
    }

    /// <summary>
    /// Used when leaving the screen: the panes close, the back button push clip plays to its end,
    /// and then the callback runs, so callback must not be null.
    /// </summary>
    public IEnumerator CloseCoroutine(System.Action callback)
    {
        yield return StartCoroutine(HideAllPanelsBeforeClose());

        yield return StartCoroutine(PlayAnimation(animButtonBack, BUTTON_PUSH));
        callback();
    }
}
