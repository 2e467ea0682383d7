/*
 * Raises OnQuitAction when the device's back key is pressed; the open screen handles it.
 */
using System;
using UnityEngine;

public class QuitGame : MonoBehaviour
{
    public static Action OnQuitAction = delegate { };

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnQuitAction();
        }
    }
}
