/*
 * One of the three level stars of the pre-level window: lit when that mission is completed.
 */
using UnityEngine;

public class LevelDifficultyStar : MonoBehaviour
{
    public GameObject starOn;
    public GameObject starOff;

    public void SetState(int index, bool completed)
    {
        starOn.SetActive(completed);
        starOff.SetActive(!completed);
    }
}
