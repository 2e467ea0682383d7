/*
 * The slot machine's camera; IsOpened tells other screens (the garage's back key) that the slot
 * machine is showing.
 */
using UnityEngine;

public class SlotMachineCameraController : MonoBehaviour
{
    public static bool IsOpened;

    void OnEnable() { IsOpened = true; }

    void OnDisable() { IsOpened = false; }
}
