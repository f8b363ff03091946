using UnityEngine;

/// <summary>
/// The main menu.
/// </summary>
public class StickmanMain : MonoBehaviour
{
    private static StickmanMain _instance;
    public static StickmanMain instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<StickmanMain>();
            return _instance;
        }
    }

    /// <summary>
    /// Opens the shop on the tab of that item type.
    /// </summary>
    public void OpenShop(ItemType itemType)
    {
        StickmanShopPopup.instance.OpenItemTab(itemType);
    }
}
