/*
 * A booster of the pre-level window: shows the stock and, while there is stock, toggles the booster
 * on and off. Nothing is spent here; the window spends it when it closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoosterButton : MonoBehaviour
{
    public Button button;
    public Text textCount;
    public GameObject activeMark;

    public bool isActivated;
    int count;

    public void Init(int count)
    {
        this.count = count;
        isActivated = false;
        Refresh();
    }

    void OnEnable()
    {
        button.onClick.AddListener(OnClick);
    }

    void OnDisable()
    {
        button.onClick.RemoveAllListeners();
    }

    void OnClick()
    {
        if (count <= 0) return;
        isActivated = !isActivated;
        Refresh();
    }

    void Refresh()
    {
        textCount.text = count.ToString();
        activeMark.SetActive(isActivated);
    }
}
