/*
 * Drives the mission panel. It shows the player's current mission and, when none is stored, picks
 * a new one from the config group that matches their furthest played level. Progress, mission
 * type, indices and the last-reward timestamp all live in Progress.shop, so the panel rebuilds its
 * state from there each time Show runs. A cooldown in minutes from MissionConfigNew starts when a
 * reward is claimed. TimerCorutine counts it down and then switches the panel to the active
 * mission. Rewarded videos either replace the current mission or end the cooldown early.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class MissionsViewNew : MonoBehaviour
{
    /// <summary>
    /// Popup shown when the player taps the panel before it unlocks.
    /// </summary>
    [Header("Locked")]
    public GameObject LockedObj;
    public Animation LockedAnim;
    public Button LockedCloseBut;

    [Header("Map buts")]
    public GameObject MarkerNew;
    public Button ShowActiveBtn;
    public Button InActiveBtn;

    [Header("For Results")]
    public bool ResultWindow;
    public Button SkipVideoNotWin;
    public Button LevelsNotWin;
    public Button LevelsWin;
    public Text RubyText;
    public GameObject RubyObj;
    [Header("Mission window")]

    public GameObject ObjGlob;
    public Animation ShowAnim;
    public List<GameObject> Icos;
    public Button CloceBtn;
    public Button PlayBtn;
    public Button SkipForVideoBtn;
    public Button NextForVideoBtn;
    public Button TakeRewardBtn;
    public GameObject TakeRewardBtnObj;

    public Text PrizeText;
    public Text MissionText;
    public Animator MissionTextCheckAnimator;

    public GameObject NextMissionTextObj;
    public Slider ProgressSlider;
    public Text ProgressText;
    public Text TimerText;


    public Animator RewardAnimator;
    public Animator RewardTextAnimator;
    public Animator IconAnimator;
    /// <summary>
    /// Animator parameter hashes are computed once so SetBool and SetInteger skip string lookups on
    /// every call.
    /// </summary>
    private int reward_ON = Animator.StringToHash("reward_ON");
    private int reward_taken = Animator.StringToHash("reward_taken");
    private int is_missionON = Animator.StringToHash("is_missionON");
    private int is_checked = Animator.StringToHash("is_checked");
    private int reward_count = Animator.StringToHash("reward_count");
    private int is_ON = Animator.StringToHash("is_ON");

    private Coroutine _timer;
    private const string timeFormat = "mm:ss";

    /// <summary>
    /// Cooldown in minutes; OnEnable overwrites it from the config, and GetTime multiplies it by
    /// 60.
    /// </summary>
    private int TimeBetwinMissions = 2;
    void OnEnable()
    {
        TimeBetwinMissions = MissionConfigNew.instance.TimeIntoMissions;
        // An empty timestamp would make DateTime.Parse in GetTime fail, so a first run stores
        // DateTime.MinValue instead.
        if (Progress.shop.MissionAdvertTime == string.Empty) Progress.shop.MissionAdvertTime = DateTime.MinValue.ToString(CultureInfo.InvariantCulture);
        ObjGlob.SetActive(false);
        if (MarkerNew) MarkerNew.SetActive(false);
        // While a cooldown is running, the countdown restarts on each enable; otherwise the "new"
        // marker is shown straight away.
        if (GetTime() > 0) _timer = StartCoroutine(TimerCorutine());
        else if (MarkerNew) MarkerNew.SetActive(true);

        LockedObj.SetActive(false);

        if (ShowActiveBtn) ShowActiveBtn.gameObject.SetActive(false);
        if (InActiveBtn) InActiveBtn.gameObject.SetActive(false);

        // The mission feature unlocks with level 5 of pack 1. Until then only the locked button is
        // shown.
        if (!Progress.levels.Pack(1).Level(5).isOpen)
        {
            if (InActiveBtn) InActiveBtn.gameObject.SetActive(true);
        }
        else
        {
            if (ShowActiveBtn) ShowActiveBtn.gameObject.SetActive(true);
            // The panel opens by itself once, the first time the player reaches it unlocked.
            if (!Progress.shop.MissionFirstOpen)
            {
                Show(true);
                Progress.shop.MissionFirstOpen = true;
            }
        }

        // Listeners added here are all removed in OnDisable, so re-enabling the object does not
        // register handlers twice.
        if (ShowActiveBtn) ShowActiveBtn.onClick.AddListener(ShowPress);
        if (InActiveBtn) InActiveBtn.onClick.AddListener(LockedShowPress);
        LockedCloseBut.onClick.AddListener(LockedHidePress);

        CloceBtn.onClick.AddListener(ClosePress);
        PlayBtn.onClick.AddListener(StartPress);
        SkipForVideoBtn.onClick.AddListener(SkipForVideoPress);
        NextForVideoBtn.onClick.AddListener(NextForVideoPress);
        TakeRewardBtn.onClick.AddListener(TakeRewardPress);

        if (SkipVideoNotWin) SkipVideoNotWin.onClick.AddListener(SkipForVideoPress);
        if (LevelsNotWin) LevelsNotWin.onClick.AddListener(LevelsPress);
        if (LevelsWin) LevelsWin.onClick.AddListener(LevelsPress);


    }

    private void LevelsPress()
    {
        Game.LoadLevel("Levels", false);
    }

    void ShowPress()
    {
        AnalyticsManager.LogEvent(EventCategory.missions, EventAction.open, "Open");
        Progress.shop.MissionsNewMarker = false;
        Show(true);
    }

    void LockedShowPress()
    {
        Audio.PlayAsync("btn_denied");
        LockedObj.SetActive(true);
        LockedAnim.Play("show");
    }
    void LockedHidePress()
    {
        LockedAnim.Play("hide");
        StartCoroutine(DelayLockedHide());
    }
    IEnumerator DelayLockedHide()
    {
        yield return new WaitForSeconds(0.5f);
        LockedObj.SetActive(false);
    }

    /// <summary>
    /// Hides every widget and clears the animator flags, then turns on only the set that fits the
    /// layout, the cooldown state and completion. A mission is generated first when none is stored,
    /// so SetMissionInfo always has one to describe.
    /// </summary>
    public void Show(bool anim = false)
    {
        if (MarkerNew) MarkerNew.SetActive(false);
        ObjGlob.SetActive(true);
        MissionText.gameObject.SetActive(false);
        NextMissionTextObj.SetActive(false);
        ProgressSlider.gameObject.SetActive(false);
        TimerText.gameObject.SetActive(false);
        PlayBtn.gameObject.SetActive(false);
        SkipForVideoBtn.gameObject.SetActive(false);
        NextForVideoBtn.gameObject.SetActive(false);
        TakeRewardBtnObj.SetActive(false);
        CloceBtn.gameObject.SetActive(false);
        if (SkipVideoNotWin) SkipVideoNotWin.gameObject.SetActive(false);
        if (LevelsNotWin) LevelsNotWin.gameObject.SetActive(false);
        if (LevelsWin) LevelsWin.gameObject.SetActive(false);
        RubyObj.SetActive(false);

        MissionTextCheckAnimator.SetBool(is_checked, false);
        RewardTextAnimator.SetBool(is_missionON, false);
        IconAnimator.SetBool(is_missionON, false);
        RewardAnimator.SetBool(reward_ON, false);
        RewardAnimator.SetBool(reward_taken, false);

        if (Progress.shop.MissionTupe == MissionConfigNew.MissionType.none)
        {
            GnrNewMission();
        }

        SetMissionInfo();


        if (ResultWindow)
        {
            RubyObj.SetActive(true);

            // Cooldown still running: show the countdown and the button to end it with a video.
            if (GetTime() > 0)
            {
                NextMissionTextObj.SetActive(true);
                LevelsWin.gameObject.SetActive(true);
                NextForVideoBtn.gameObject.SetActive(true);
                TimerText.gameObject.SetActive(true);
            }
            else
            {
                MissionText.gameObject.SetActive(true);
                RewardTextAnimator.SetBool(is_missionON, true);
                IconAnimator.SetBool(is_missionON, true);
                ProgressSlider.gameObject.SetActive(true);

                float fProgress = Progress.shop.MissionCurrentProgress / MissionConfigNew.instance.GetCurrentMisInfo().CountToWin;
                // The mission is complete, so only the claim button shows, with the check and
                // reward animations.
                if (fProgress >= 1)
                {
                    TakeRewardBtnObj.SetActive(true);
                    MissionTextCheckAnimator.SetBool(is_checked, true);
                    RewardAnimator.SetBool(reward_ON, true);
                }
                else
                {
                    SkipVideoNotWin.gameObject.SetActive(true);
                    LevelsNotWin.gameObject.SetActive(true);
                    PlayBtn.gameObject.SetActive(true);


                }
            }
        }
        else
        {
            CloceBtn.gameObject.SetActive(true);

            if (GetTime() > 0)
            {
                NextMissionTextObj.SetActive(true);
                NextForVideoBtn.gameObject.SetActive(true);
                TimerText.gameObject.SetActive(true);
            }
            else
            {
                MissionText.gameObject.SetActive(true);
                RewardTextAnimator.SetBool(is_missionON, true);
                IconAnimator.SetBool(is_missionON, true);
                ProgressSlider.gameObject.SetActive(true);

                float fProgress = Progress.shop.MissionCurrentProgress / MissionConfigNew.instance.GetCurrentMisInfo().CountToWin;
                if (fProgress >= 1)
                {
                    TakeRewardBtnObj.SetActive(true);
                    MissionTextCheckAnimator.SetBool(is_checked, true);
                    RewardAnimator.SetBool(reward_ON, true);
                }
                else
                {
                    PlayBtn.gameObject.SetActive(true);
                    SkipForVideoBtn.gameObject.SetActive(true);
                }
            }
        }




        // Only the sound and slide-in animation depend on anim. The content is rebuilt either way.
        if (anim)
        {
            Audio.PlayAsync("gui_screen_on");
            ShowAnim.Play("show");
        }
    }

    /// <summary>
    /// Refreshes the countdown text about once per second by summing frame times. When the cooldown
    /// ends, it switches the widgets to the active-mission layout and stops.
    /// </summary>
    IEnumerator TimerCorutine()
    {
        while (true)
        {
            if (GetTime() <= 0)
            {
                // The results window rebuilds its own layout.
                if (ResultWindow)
                {
                    Show();
                    yield break;
                }
                MissionText.gameObject.SetActive(true);
                NextMissionTextObj.SetActive(false);
                ProgressSlider.gameObject.SetActive(true);
                TimerText.gameObject.SetActive(false);
                PlayBtn.gameObject.SetActive(true);
                SkipForVideoBtn.gameObject.SetActive(true);
                NextForVideoBtn.gameObject.SetActive(false);

                IconAnimator.SetBool(is_missionON, true);
                RewardTextAnimator.SetBool(is_missionON, true);

                if (MarkerNew) MarkerNew.SetActive(true);
                yield break;
            }
            // Remaining seconds become ticks on a zero DateTime so the "mm:ss" format can show
            // them, e.g. 89 gives "01:29".
            TimerText.text = new DateTime(GetTime() * TimeSpan.TicksPerSecond).ToString(timeFormat);

            float length = 1f;
            while (length > 0)
            {
                length -= Time.deltaTime;
                yield return null;
            }
        }
    }

    /// <summary>
    /// Seconds left in the cooldown, counted from the stored timestamp. With a 2-minute cooldown
    /// and 30 s elapsed: 120 - 30 - 1 = 89. Zero or less means a mission is available.
    /// </summary>
    int GetTime()
    {
        return TimeBetwinMissions * 60 - (int)(DateTime.Now - DateTime.Parse(Progress.shop.MissionAdvertTime, CultureInfo.InvariantCulture)).TotalSeconds - 1;
    }

    /// <summary>
    /// Fills the text, reward, progress bar and type icon from the current mission in
    /// MissionConfigNew.
    /// </summary>
    void SetMissionInfo()
    {
        Dictionary<string, string> data = LocalizationManager.instance.currentlyLanguageDatabase;
        string text = MissionConfigNew.instance.GetCurrentMisDescription();
        // On a missing key TryGetValue sets text to null, so the next line falls back to the
        // untranslated description.
        data.TryGetValue(text, out text);
        if (text == null) text = MissionConfigNew.instance.GetCurrentMisDescription();

        // "*" in the description is the placeholder for the target count.
        text = text.Replace("*", MissionConfigNew.instance.GetCurrentMisInfo().CountToWin.ToString());

        MissionText.text = text;
        PrizeText.text = MissionConfigNew.instance.GetCurrentMisInfo().Reward.ToString();

        RewardAnimator.SetInteger(reward_count, MissionConfigNew.instance.GetCurrentMisInfo().Reward);
        RewardAnimator.SetBool(is_ON, true);

        // Progress is capped at 100%, e.g. 7 of 10 gives a value of 0.7 and "70%".
        float fProgress = (float)Progress.shop.MissionCurrentProgress / (float)MissionConfigNew.instance.GetCurrentMisInfo().CountToWin;
        if (fProgress > 1) fProgress = 1;
        int pr = (int)(fProgress * 100);
        ProgressSlider.value = fProgress;
        ProgressText.text = pr.ToString() + "%";
        RubyText.text = Progress.shop.currency.ToString();


        // Icos is indexed by mission type: kill, destroy, distance, rubies. A type of none leaves
        // every icon hidden.
        for (int i = 0, iMax = Icos.Count; i < iMax; i++) Icos[i].SetActive(false);
        switch (Progress.shop.MissionTupe)
        {
            case MissionConfigNew.MissionType.KillEnemy:
                Icos[0].SetActive(true);
                break;

            case MissionConfigNew.MissionType.DestroyObj:
                Icos[1].SetActive(true);
                break;

            case MissionConfigNew.MissionType.ReachMeters:
                Icos[2].SetActive(true);
                break;

            case MissionConfigNew.MissionType.CollectRuby:
                Icos[3].SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Starts the reward animation at once and hides the claim button, so the reward is paid once.
    /// Currency is paid one second later in DelayRewardet.
    /// </summary>
    void TakeRewardPress()
    {
        TakeRewardBtnObj.SetActive(false);
        Progress.shop.MissionsNewMarker = true;
        RewardAnimator.SetBool(reward_taken, true);
        RewardAnimator.SetBool(is_ON, false);
        StartCoroutine(DelayRewardet());
    }

    /// <summary>
    /// Pays the reward, refreshes the three resource panels and stamps the time that starts the
    /// next cooldown. It then clears the mission so the following Show generates a fresh one while
    /// the timer runs.
    /// </summary>
    IEnumerator DelayRewardet()
    {
        yield return new WaitForSeconds(1f);
        Audio.PlayAsync("gui_scoring");
        Progress.shop.currency += MissionConfigNew.instance.GetCurrentMisInfo().Reward;
        ResourcesPaneMV.RubyAndFuelAct();
        ResourcesPanelMVForShop.RubyAndFuelAct();
        ResourcesPanelMVForotherPanel.RubyAndFuelAct();
        Progress.shop.MissionAdvertTime = DateTime.Now.ToString(CultureInfo.InvariantCulture);
        Progress.shop.MissionTupe = MissionConfigNew.MissionType.none;
        Progress.shop.MissionCurrentProgress = 0;

        _timer = StartCoroutine(TimerCorutine());
        Show();
    }

    void SkipForVideoPress()
    {
        ShowVideo(true);
    }
    void NextForVideoPress()
    {
        ShowVideo(false);
    }

    /// <summary>
    /// Time of the last video request; the -1 start value lets the first tap through.
    /// </summary>
    float lastPressTime = -1;
    void ShowVideo(bool skip)
    {
        // Taps closer than 0.2 s apart are ignored, so a double tap cannot ask for two videos.
        if (Time.realtimeSinceStartup - lastPressTime < 0.2f) return;
        lastPressTime = Time.realtimeSinceStartup;
		AdvertWrapper.instance.ShowSpilVideo (true, "GetCoinsAndFuel", (bool success) =>
			{
				if(success)
				{
					AnalyticsManager.LogEvent(EventCategory.video, EventAction.ads_watched, "refresh_mission");
					VideoAdsIsWatched(skip);
				}
			},
			() =>
			{
				return;
			});
    }

    /// <summary>
    /// Runs only after a successful video. skip drops the current mission and its progress so Show
    /// picks a new one; otherwise the timestamp is reset to DateTime.MinValue, which GetTime
    /// measures from.
    /// </summary>
    void VideoAdsIsWatched(bool skip)
    {

        Audio.ResumeBackgroundMusic();
        Audio.Resume();
        // The purchase sound waits one frame. It runs on Game.instance's object rather than this
        // one.
        Game.instance.StartCoroutine(IWaitAndPlay());

        if (skip)
        {
            Progress.shop.MissionTupe = MissionConfigNew.MissionType.none;
            Progress.shop.MissionCurrentProgress = 0;
        }
        else
        {
            Progress.shop.MissionAdvertTime = DateTime.MinValue.ToString(CultureInfo.InvariantCulture);
            Progress.shop.MissionsNewMarker = false;
        }

        Show();

    }

    IEnumerator IWaitAndPlay()
    {
        yield return null;
        Audio.PlayAsync("gui_shop_purchase_01_sn");
    }

    /// <summary>
    /// Loads a random level the player has already reached. Levels are numbered from 1 with 9 per
    /// pack.
    /// </summary>
    void StartPress()
    {
        AnalyticsManager.LogEvent(EventCategory.missions, EventAction.start, "Start");
        Progress.shop.forward = true;
        Progress.shop.MissionPlayedNow = true;
        Progress.shop.MissionPlayedNowPreloader = true;
        // Unity's integer Random.Range excludes the upper bound.
        int id = UnityEngine.Random.Range(1, Progress.levels.monstro_max_level_played);

        // Splits the number into pack and level, e.g. 13 gives pack 2, level 4, and 18 gives pack
        // 2, level 9.
        int pack = (id - 1) / Game.LEVELS_IN_PACK;
        int level = id - pack * Game.LEVELS_IN_PACK;
        pack++;
        if(level == 0)
        {
            if(!Progress.levels.Pack(pack).Level(Game.LEVELS_IN_PACK).isOpen)
            {
                level = 1;
            }
            else
            {
                level = Game.LEVELS_IN_PACK;
            }
        }

        Progress.levels.active_pack = (byte)pack;
        Progress.levels.active_level = (byte)level;

        // The Race scene loads first, then the level scene named "pack_level", e.g. "2_4", is
        // added to it.
        Application.LoadLevel("Race");
        Progress.levels.curPack = Progress.levels.active_pack;
        Game.LoadLevelAdditive(Progress.levels.active_pack + "_" + Progress.levels.active_level);
    }
    void ClosePress()
    {
        Audio.PlayAsync("gui_screen_on");
        ShowAnim.Play("hide");
        StartCoroutine(DelayHide());
    }
    /// <summary>
    /// Waits for the hide animation before deactivating the panel.
    /// </summary>
    IEnumerator DelayHide()
    {
        yield return new WaitForSeconds(1f);
        ObjGlob.SetActive(false);
    }

    /// <summary>
    /// Each pack has two config groups, one for levels 0–5 and one for 6–8. A furthest level of 13
    /// gives pack 1, level 4, index 2; 16 gives index 3. Index 8 is lowered to 7.
    /// </summary>
    void GnrNewMission()
    {
        int maxPlayedLevel = Progress.levels.monstro_max_level_played;
        int index = -1;

        int pack = maxPlayedLevel / Game.LEVELS_IN_PACK;
        int level = maxPlayedLevel - pack * Game.LEVELS_IN_PACK;
        if (level <= 5)
        {
            index = pack * 2;
        }
        else
        {
            index = pack * 2 + 1;
        }
        if (index == 8) index = 7;


        Progress.shop.MissionConfigIndex = index;
        var conf = MissionConfigNew.instance.config[index];
        // pack is reused here to hold the randomly picked mission within the group.
        pack = UnityEngine.Random.Range(0, conf.MissionsList.Count);
        Progress.shop.MissionCurrentIndex = pack;
        Progress.shop.MissionTupe = conf.MissionsList[pack].Type;

    }

    void OnDisable()
    {
        LockedCloseBut.onClick.RemoveAllListeners();

        if (InActiveBtn) InActiveBtn.onClick.RemoveAllListeners();
        if (ShowActiveBtn) ShowActiveBtn.onClick.RemoveAllListeners();

        CloceBtn.onClick.RemoveAllListeners();
        PlayBtn.onClick.RemoveAllListeners();
        SkipForVideoBtn.onClick.RemoveAllListeners();
        NextForVideoBtn.onClick.RemoveAllListeners();
        TakeRewardBtn.onClick.RemoveAllListeners();

        if(SkipVideoNotWin)SkipVideoNotWin.onClick.RemoveAllListeners();
        if(LevelsNotWin)LevelsNotWin.onClick.RemoveAllListeners();
        if(LevelsWin)LevelsWin.onClick.RemoveAllListeners();

    }
}
