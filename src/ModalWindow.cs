/*
 * A modal window with a title and a row of buttons. It hides itself at start; Show opens it with
 * one button for each ButtonInfo, and a press closes it and runs that button's action.
 */
using UnityEngine;
using UnityEngine.UI;

public class ModalWindow : MonoBehaviour
{
    public static ModalWindow instance;

    public Text textTitle;
    public Transform buttons;

    void Awake()
    {
        instance = this;
        gameObject.SetActive(false);
    }

    public void Show(string title, params ButtonInfo[] infos)
    {
        for (int i = buttons.childCount - 1; i >= 0; i--)
            Destroy(buttons.GetChild(i).gameObject);

        textTitle.text = title;

        foreach (var info in infos)
        {
            var go = new GameObject(info.text);
            go.transform.SetParent(buttons);
            go.AddComponent<Text>().text = info.text;
            go.AddComponent<Button>().onClick.AddListener(() =>
            {
                gameObject.SetActive(false);
                info.action();
            });
        }

        gameObject.SetActive(true);
    }
}
