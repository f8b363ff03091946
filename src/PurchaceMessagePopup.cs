/*
 * Shows text in a popup panel and clears the panel's close listeners each time it opens. showAD
 * shows an interstitial ad unless the flag a is set.
 */
using UnityEngine;
using UnityEngine.UI;
using AMEvents;

public class PurchaceMessagePopup : MonoBehaviour
{
    public Text message;
    public PopupPanel panel;

    public bool a = false;

    private void Awake()
    {
        panel.onOpenPanel.AddListener(panel.onPanelClosed.RemoveAllListeners);
    }

    public void ShowMessage(string message)
    {
        this.message.text = message;
        panel.OpenPanel();
    }

    public void showAD()
    {
        if (!a)
            AMEvents.Ad.Interstitial.ShowInterstitial();
    }

}
