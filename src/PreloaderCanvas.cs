/*
 * The loading screen. Before a level it shows the level's panel; MakeNotLevelPreload turns it
 * into the plain loading screen used by the other screens.
 */
using UnityEngine;

public class PreloaderCanvas : MonoBehaviour
{
    public GameObject levelPanel;
    public GameObject loadingPanel;

    public void MakeNotLevelPreload()
    {
        levelPanel.SetActive(false);
        loadingPanel.SetActive(true);
    }
}
