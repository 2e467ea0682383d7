/*
 * Runs the pre-level window. Init reads the level's saved stars, number and booster stock.
 * OnEnable hands the model this view, wires the buttons to it and replays the stored difficulty
 * choice. Four Animation components move the window, top panel, buttons and boosters in and out
 * together. CloseWindow logs the choice, commits the active boosters to RaceLogic and the shop
 * stock, and then runs the hide animation, whose end fires the close callbacks and deactivates the
 * window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelDifficultyView : MonoBehaviour
{
    /// <summary>
    /// Clip names are looked up by name in the Animation components, and BUTTONS_SHOW and
    /// BUTTONS_HIDE serve both animButtons and animBoosters.
    /// </summary>
    private static string DIFFICULTY_SHOW = "dificulty_show";
    private static string DIFFICULTY_HIDE = "dificulty_hide";
    private static string TOP_PANEL_SHOW = "caption_show";
    private static string TOP_PANEL_HIDE = "caption_hide";
    private static string BUTTONS_SHOW = "4Btns_show";
    private static string BUTTONS_HIDE = "4Btns_hide";

    public LevelDifficultyModel model;
    /// <summary>
    /// Static so other code can test it; it is set true in Init and false at the start of
    /// CloseWindow, while the hide animation is still running.
    /// </summary>
    public static bool IsOpened = false;

    [Header("[Window]")] 
    public Animation animShowWindow;

    public GameObject window;

    public List<Button> buttonsDifficultyToggle;
    /// <summary>
    /// Parallel by index to buttonsDifficultyToggle: 0 is Easy, 1 is Hard and 2 is Hightmare, as
    /// EnableTogglesExcept and Setup assume.
    /// </summary>
    public Toggle[] togglesDifficulty;

    public Text[] textsDifficultyReward;
    
    [Header("[Top Panel]")] 
    public Animation animShowTopPanel;

    public Text textLevel;
    [SerializeField] public LevelDifficultyStar[] stars;
    
    [Header("[Missions]")]
    [SerializeField] public LevelDifficultyMissionStar missionStar;
    public GameObject missionUncomplete;
    public GameObject missionComplete;
    public Button btnSkipMission;
    public Text textBriefingTop;
    public Text textBriefingBottom;

    public Button btnPlay;
    public Button btnLevels;

    public Animation animButtons;
    public Animation animBoosters;

    public Animation fuelAnim;
    public Text textFuel;

    public Action callbackOnPlayClick;
    public Action callbackOnCloseClick;
    
    /// <summary>
    /// Index 0 is the hamster booster and index 1 the bomb booster; Init and CloseWindow both rely
    /// on this order.
    /// </summary>
    [Header("Boosters")]
    public List<BoosterButton> boosterButtons = new List<BoosterButton>(); 

    private LevelGalleryCanvasLogic galleryLogic;

    public void Init(int pack, int level, Action onButtonChooseLevelClick, Action onButtonCloseClick)
    {
        // The saved star count marks the first that many of the three stars as completed; a value
        // of 2 lights stars 0 and 1 and leaves star 2 open.
        int missionCompleted = Progress.levels.Pack(pack).Level(level).stars;
        for (int i = 0; i < 3; i++)
        {
            SetupMissionStatus(i, i < missionCompleted);
        }

        model.levelName = pack + "_" + level;
        // Numbers levels across packs; with L levels per pack, pack 2 level 3 is shown as L + 3.
        textLevel.text = ((pack - 1) * Game.LEVELS_IN_PACK + level).ToString();
        
        callbackOnPlayClick = onButtonChooseLevelClick;
        callbackOnCloseClick = onButtonCloseClick;
        // Runs after levelName is set, so the model sees the level this window was opened for.
        model.Setup();

        IsOpened = true;
        

        // Each booster button gets the current stock, which is only reduced later in CloseWindow.
        boosterButtons[1].Init(Progress.shop.bombs);
        boosterButtons[0].Init(Progress.shop.hamsters);
    }
    
    public void OnEnable()
    {
        // The model receives the view before any listener exists, so no click can reach it without
        // a view.
        model.Init(this);
        foreach (var button in buttonsDifficultyToggle)
        {
            // Each lambda captures its own button, so the model is told which difficulty button
            // was pressed.
            Button cachedButton = button;
            cachedButton.onClick.AddListener(() => model.OnToggleClicked(cachedButton));
        }

        btnSkipMission.onClick.AddListener(model.OnButtonSkipMissionClick);
        btnPlay.onClick.AddListener(model.OnButtonPlayClick);
        btnLevels.onClick.AddListener(model.OnButtonCloseClick);
        // Must run after the listeners are added, because Setup works by invoking a button's
        // onClick; invoked earlier, it would reach no listener.
        Setup();
        StartCoroutine(AnimationsOpen());
    }
    
    void OnDisable()
    {
        // Removing the listeners added in OnEnable keeps a re-enabled window from stacking
        // duplicate handlers on the same buttons.
        foreach (var button in buttonsDifficultyToggle)
        {
            button.onClick.RemoveAllListeners();
        }
        
        btnLevels.onClick.RemoveAllListeners();
        btnSkipMission.onClick.RemoveAllListeners();
        btnPlay.onClick.RemoveAllListeners();
    }
    
    /// <summary>
    /// Poses all four parts at the first frame of their show clips, then starts every clip at once;
    /// the coroutine ends at once and nothing waits for the clips.
    /// </summary>
    private IEnumerator AnimationsOpen()
    {
        // Prepare animations
        PrepareAnimation(animShowWindow, DIFFICULTY_SHOW);
        PrepareAnimation(animShowTopPanel, TOP_PANEL_SHOW);
        PrepareAnimation(animButtons, BUTTONS_SHOW);
        PrepareAnimation(animBoosters, BUTTONS_SHOW);

        // Start animations
        StartCoroutine(PlayAnimation(animShowWindow, DIFFICULTY_SHOW));
        StartCoroutine(PlayAnimation(animShowTopPanel, TOP_PANEL_SHOW));
        StartCoroutine(PlayAnimation(animButtons, BUTTONS_SHOW));
        StartCoroutine(PlayAnimation(animBoosters, BUTTONS_SHOW));
        yield break;
    }
    
    private IEnumerator AnimationsHide(Action callback = null)
    {
        // Start animations
        StartCoroutine(PlayAnimation(animBoosters, BUTTONS_HIDE));
        StartCoroutine(PlayAnimation(animButtons, BUTTONS_HIDE));
        StartCoroutine(PlayAnimation(animShowTopPanel, TOP_PANEL_HIDE));
        StartCoroutine(PlayAnimation(animShowWindow, DIFFICULTY_HIDE));

        // Wait animation completion
        while (animBoosters.isPlaying || animButtons.isPlaying || animShowTopPanel.isPlaying || animShowWindow.isPlaying)
        {
            // Waits one frame per pass until all four clips have stopped, so the callbacks and the
            // deactivation happen only after the hide animation is seen.
            yield return 0;
        }

        // Order is fixed: the close callback from Init, then the per-call callback, then the
        // window is switched off.
        if (callbackOnCloseClick != null)
        {
            callbackOnCloseClick();
        }
        if (callback != null)
        {
            callback();
        }
        
        window.SetActive(false);
    }

    /// <summary>
    /// Play, rewind to time 0, Sample and Stop apply the clip's first frame without running it, so
    /// each part starts from the clip's start pose.
    /// </summary>
    private void PrepareAnimation(Animation anim, string animName)
    {
        anim.Play(animName);
        anim[animName].time = 0;
        anim.Sample();
        anim.Stop();
    }

    /// <summary>
    /// Completes once the component stops playing; it is started here without waiting, and
    /// AnimationsHide polls isPlaying itself.
    /// </summary>
    private IEnumerator PlayAnimation(Animation anim, string animName)
    {
        anim.Play(animName);
        while (anim.isPlaying)
        {
            yield return 0;
        }
    }
    
    void Setup()
    {
        // Restart or not, the button matching LevelDifficultyManager's current difficulty is
        // clicked, which goes through model.OnToggleClicked; a value outside the three cases
        // clicks nothing.
        if (!RaceLogic.IsRestart)
        {
            switch (LevelDifficultyManager.instance.currentLevelDifficult)
            {
                case LevelDifficult.Easy:
                    buttonsDifficultyToggle[0].onClick.Invoke();
                    break;
                case LevelDifficult.Hard:
                    buttonsDifficultyToggle[1].onClick.Invoke();
                    break;
                case LevelDifficult.Hightmare:
                    buttonsDifficultyToggle[2].onClick.Invoke();
                    break;
            }
        }
        else
        {
            switch (LevelDifficultyManager.instance.currentLevelDifficult)
            {
                case LevelDifficult.Easy:
                    buttonsDifficultyToggle[0].onClick.Invoke();
                    break;
                case LevelDifficult.Hard:
                    buttonsDifficultyToggle[1].onClick.Invoke();
                    break;
                case LevelDifficult.Hightmare:
                    buttonsDifficultyToggle[2].onClick.Invoke();
                    break;
            }
        }

    }

    public void SetupMissionStatus(int index, bool completed)
    {
        stars[index].SetState(index, completed);
    }

    /// <summary>
    /// With canSkipMission true, the mission star shows, the skip button shows only if the mission
    /// is available, and both status objects hide; with it false, missionUncomplete or
    /// missionComplete shows depending on missionIsAvailable.
    /// </summary>
    public void SetupMissionsView(int index, bool missionIsAvailable, bool canSkipMission)
    {   
        this.missionStar.gameObject.SetActive(canSkipMission);
        this.missionStar.SetState(index, false);
        this.missionComplete.SetActive(!missionIsAvailable && !canSkipMission);
        this.missionUncomplete.SetActive(missionIsAvailable && !canSkipMission);
        this.btnSkipMission.gameObject.SetActive(missionIsAvailable && canSkipMission);
    }

    public void SetupMissionInfo(string topInfo, string bottomInfo)
    {
        textBriefingTop.text = topInfo;
        textBriefingBottom.text = bottomInfo;
    }

    public void CloseWindow(Action callback = null)
    {
        // Active packs 1 to 4 map to world1 to world4, and any other pack is logged as world1.
        EventAction pack = Progress.levels.active_pack == 1 
            ? EventAction.world1 
            : Progress.levels.active_pack == 2 
                ? EventAction.world2 
                : Progress.levels.active_pack == 3 
                    ? EventAction.world3 
                    : Progress.levels.active_pack == 4 
                        ? EventAction.world4 
                        : EventAction.world1;

        // Easy is logged as "easy", Hard as "medium" and Hightmare as "hard", with any other value
        // falling back to "easy".
        var difficulty = LevelDifficultyManager.instance.currentLevelDifficult == LevelDifficult.Easy
            ? "easy"
            : LevelDifficultyManager.instance.currentLevelDifficult == LevelDifficult.Hard
                ? "medium"
                : LevelDifficultyManager.instance.currentLevelDifficult == LevelDifficult.Hightmare ? "hard" : "easy";
        
        AnalyticsManager.LogEvent(EventCategory.level_difficulty, pack, difficulty);
        
        // The race flags are copied from the booster buttons before the stock is touched, so
        // RaceLogic sees exactly what was active when the window closed.
        RaceLogic.BombIsActive = boosterButtons[1].isActivated;
        RaceLogic.HamsterIsActive = boosterButtons[0].isActivated;

        if (RaceLogic.HamsterIsActive)
        {
            RaceLogic.instance.SetHamster();
        }

        // Each active booster costs one unit of stock here, at close, not when it was toggled.
        Progress.shop.bombs -= boosterButtons[1].isActivated ? 1 : 0;
        Progress.shop.hamsters -= boosterButtons[0].isActivated ? 1 : 0;

        // Each active booster counts once toward Prudent, so using both adds 2.
        if (RaceLogic.BombIsActive)
        {
            Progress.achievements.Prudent.IncreaseCounter(1);
        }
        
        if (RaceLogic.HamsterIsActive)
        {
            Progress.achievements.Prudent.IncreaseCounter(1);
        }
        
        StartCoroutine(AnimationsHide(callback));
        IsOpened = false;
    }

    /// <summary>
    /// Turns on only the toggle whose index matches the pressed button and stores the matching
    /// difficulty; a button not in the list gets index -1, which clears every toggle and matches no
    /// case.
    /// </summary>
    public void EnableTogglesExcept(Button button)
    {
        for (int i = 0; i < togglesDifficulty.Length; i++)
        {
            togglesDifficulty[i].isOn = (buttonsDifficultyToggle.IndexOf(button) == i);
        }

        switch(buttonsDifficultyToggle.IndexOf(button))
        {
                case 0:
                LevelDifficultyManager.instance.currentLevelDifficult = LevelDifficult.Easy;
                // Only the first reward text is written, whatever the difficulty.
                textsDifficultyReward[0].text = " + 10%";
                break;
                
                case 1:
                LevelDifficultyManager.instance.currentLevelDifficult = LevelDifficult.Hard;
                textsDifficultyReward[0].text = " + 50%";
                break;
                
                case 2:
                LevelDifficultyManager.instance.currentLevelDifficult = LevelDifficult.Hightmare;
                textsDifficultyReward[0].text = " + 50%";
                break;
        }

    }

    public void Update()
    {
    }
}
