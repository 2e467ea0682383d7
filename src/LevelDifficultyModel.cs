/*
 * The pre-level window's logic: the level's next mission (one per star, three a level), the
 * difficulty buttons, Play, the close button (back to the levels) and skipping the mission for a
 * video, which completes it as if it were played.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelDifficultyModel : MonoBehaviour
{
    public string levelName;
    /// <summary>The text of each of a level's three missions, by star index.</summary>
    public string[] missionTexts = new string[3];

    LevelDifficultyView view;

    public void Init(LevelDifficultyView view)
    {
        this.view = view;
    }

    Progress.LevelData Level()
    {
        var parts = levelName.Split('_');
        return Progress.levels.Pack(int.Parse(parts[0])).Level(int.Parse(parts[1]));
    }

    /// <summary>Shows the first mission not yet completed; with all three done, the completed state.</summary>
    public void Setup()
    {
        int stars = Level().stars;
        bool available = stars < 3;
        int index = available ? stars : 2;
        view.SetupMissionsView(index, available, available);
        view.SetupMissionInfo("Mission " + (index + 1) + "/3", available ? missionTexts[index] : string.Empty);
    }

    public void OnToggleClicked(Button button)
    {
        view.EnableTogglesExcept(button);
    }

    public void OnButtonSkipMissionClick()
    {
        AdvertWrapper.instance.ShowSpilVideo(true, "SkipMission", success =>
        {
            Audio.ResumeBackgroundMusic();
            Audio.Resume();
            if (!success) return;
            var level = Level();
            view.SetupMissionStatus(level.stars, true);
            level.stars++;
            Setup();
        }, () => { });
    }

    public void OnButtonPlayClick()
    {
        view.CloseWindow();
    }

    /// <summary>The close button leaves for the level map through the view's level-choice callback.</summary>
    public void OnButtonCloseClick()
    {
        view.callbackOnPlayClick();
    }
}
