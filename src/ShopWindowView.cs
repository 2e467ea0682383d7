/*
 * The premium shop window; IsOpened tells other screens (the garage's back key) that it is open.
 */
using UnityEngine;

public class ShopWindowView : MonoBehaviour
{
    public static bool IsOpened;

    void OnEnable() { IsOpened = true; }

    void OnDisable() { IsOpened = false; }
}
