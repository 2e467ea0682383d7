/*
 * One gadget slot on a car's transporter: shown while the car's slot is bought, holding the
 * equipped gadget's view, and a clear button that offers to free the slot.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SlotContainer : MonoBehaviour
{
    public GameObject slot;
    public GameObject item;
    public Text textItem;
    public Button buttonClear;
    public Animation anim;

    public bool isBought;
    public string currentItemType = string.Empty;

    bool hiding;

    const string SHOW = "slot_show";
    const string HIDE = "slot_hide";

    public bool IsClearActive { get { return buttonClear.gameObject.activeSelf; } }

    /// <summary>Takes the saved slot's state; the slot stays hidden until Show.</summary>
    public void Init(bool hasItem, bool isBought)
    {
        this.isBought = isBought;
        item.SetActive(hasItem);
        slot.SetActive(false);
        buttonClear.gameObject.SetActive(false);
    }

    public void Show()
    {
        hiding = false;
        slot.SetActive(true);
        anim.Play(SHOW);
    }

    public void HideAnim()
    {
        hiding = true;
        anim.Play(HIDE);
        StartCoroutine(HideAfterAnim());
    }

    IEnumerator HideAfterAnim()
    {
        while (anim.isPlaying)
            yield return 0;

        if (hiding)
            slot.SetActive(false);
    }

    /// <summary>Removes the gadget from the slot's view.</summary>
    public void Hide()
    {
        SetType(string.Empty);
        buttonClear.gameObject.SetActive(false);
    }

    public void SetType(string type)
    {
        currentItemType = type;
        textItem.text = type;
        item.SetActive(!string.IsNullOrEmpty(type));
    }

    /// <summary>The clear button's press hands the slot's gadget to the callback.</summary>
    public void ShowClearSlotButton(bool enable, Action<string> callback = null)
    {
        buttonClear.gameObject.SetActive(enable);
        buttonClear.onClick.RemoveAllListeners();
        if (callback != null)
            buttonClear.onClick.AddListener(() => callback(currentItemType));
    }
}
