/*
 * The star of the level's next mission in the pre-level window: its number (1-3) and whether it is
 * completed.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelDifficultyMissionStar : MonoBehaviour
{
    public Text textNumber;
    public GameObject starOn;
    public GameObject starOff;

    public void SetState(int index, bool completed)
    {
        textNumber.text = (index + 1).ToString();
        starOn.SetActive(completed);
        starOff.SetActive(!completed);
    }
}
