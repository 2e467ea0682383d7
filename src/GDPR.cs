/*
 * Shows the consent panel Go on enable only when the ShowGDPR flag is still false and tutorial is
 * false. The button sets the flag and hides the panel, and two public methods open the terms and
 * privacy pages in the browser.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
public class GDPR : MonoBehaviour {
    public GameObject Go;
    public Button Clics;
    void OnEnable()
    {
        if(Progress.shop.ShowGDPR == false)
        {
            if(Progress.shop.tutorial==false)
            {
            Go.SetActive(true);
            }
            else
            {
                Go.SetActive(false);
            }
        }
        else
        {
            Go.SetActive(false);
        }
        // A listener is added on every enable, whether or not the panel is shown.
        Clics.onClick.AddListener(Clic);
    }
    void OnDisable()
    {
        Clics.onClick.RemoveAllListeners();
    }
    void Clic()
    {
        Progress.shop.ShowGDPR = true;
        Go.SetActive(false);
    }
    public void Terms_of_use()
    {
        Application.OpenURL("https://studio.example/terms-of-service/");
    }
    public void PrivacyPolicy()
    {
        Application.OpenURL("https://studio.example/privacy-policy");
    }
}
